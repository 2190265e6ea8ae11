/*
 * Makes objects that share the same groupTag object mutually exclusive. Each controller registers
 * with ActiveControllerGroup in Awake. Whenever one is enabled with isDisableOther set, the group
 * calls OnOtherEnable on the others, and those with isDisableSelf set deactivate themselves.
 */
using UnityEngine;
using UnityEngine.UI;

// 互斥的物体
namespace Memo
{
    public class ActiveController : MonoBehaviour
    {
        [SerializeField]
        private GameObject groupTag;
        [SerializeField, Tooltip("当自己enable时是否让同组的其他物体disable")]
        private bool isDisableOther = true;
        [SerializeField, Tooltip("当同组的其他物体enable时是否让自己disable")]
        private bool isDisableSelf = true;

        public GameObject GroupTag
        {
            get { return groupTag; }
        }

        /// <summary>
        /// Awake runs just before the first OnEnable, so a controller is in its group before it
        /// first notifies the group. It is never unregistered, and destroyed entries are pruned by
        /// the group.
        /// </summary>
        private void Awake()
        {
            ActiveControllerGroup.AddController(this);
        }

        private void OnEnable()
        {
            if (isDisableOther)
            {
                ActiveControllerGroup.SetOtherDisable(this);
            }
        }

        public void OnOtherEnable()
        {
            if (isDisableSelf)
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
