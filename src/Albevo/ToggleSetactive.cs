/*
 * Keeps a set of GameObjects active exactly while the Toggle on the same object is on. Awake
 * subscribes SetAllActive to the toggle's value changes and applies the current state once;
 * without a Toggle nothing is wired. SetAllDisable and SetAllEnable force the whole set off or on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Albevo
{
    public class ToggleSetactive : MonoBehaviour
    {
        private Toggle toggle;
        [SerializeField]
        private GameObject[] linkObjs;

        void Awake()
        {
            toggle = GetComponent<Toggle>();

            if (toggle != null)
            {
                toggle.onValueChanged.AddListener(SetAllActive);
                SetAllActive(toggle.isOn);
            }

        }

        public void SetAllActive(bool isOn)
        {
            foreach (GameObject obj in linkObjs)
            {
                obj.SetActive(isOn);
            }
        }
        public void SetAllDisable()
        {
            foreach (GameObject obj in linkObjs)
            {
                obj.SetActive(false);
            }
        }
        public void SetAllEnable()
        {
            foreach (GameObject obj in linkObjs)
            {
                obj.SetActive(true);
            }
        }

    }
}
