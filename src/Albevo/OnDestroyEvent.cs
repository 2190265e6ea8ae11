using UnityEngine;

namespace Albevo
{
    public class OnDestroyEvent : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.Events.UnityEvent onDestroy;

        private void OnDestroy()
        {
            // Also fires on scene unload and quit, not just on explicit Destroy.
            onDestroy.Invoke();
        }
    }
}
