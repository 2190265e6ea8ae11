/*
 * Raises the onDisable event set in the inspector each time this component is disabled.
 */
using UnityEngine;

namespace Memo
{
    public class OnDisableEvent : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.Events.UnityEvent onDisable;

        private void OnDisable()
        {
            onDisable.Invoke();
        }
    }
}
