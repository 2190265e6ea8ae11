/*
 * Raises the onEnable event set in the inspector each time this component becomes enabled.
 */
using UnityEngine;

namespace Albevo
{
    public class DoSthOnEnable : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.Events.UnityEvent onEnable;

        private void OnEnable()
        {
            onEnable.Invoke();
        }
    }
}
