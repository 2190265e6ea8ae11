/*
 * Registers with EscapeEventStack while it is enabled. When it is the most recently enabled entry
 * and Escape is pressed, InvokeOnEsc runs its event, can deactivate its object, and can click a
 * Button on the same object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Albevo
{
    public class EscapeEvent : MonoBehaviour
    {
        [SerializeField]
        private bool clickButtonOnEsc = true;
        [SerializeField]
        private bool disableSelfOnEsc = false;
        [SerializeField]
        private UnityEvent onEsc;

        public void InvokeOnEsc()
        {
            onEsc.Invoke();

            // Deactivating runs OnDisable, which removes this entry from the stack. The button
            // click below still runs afterwards.
            if (disableSelfOnEsc)
            {
                this.gameObject.SetActive(false);
            }

            if (clickButtonOnEsc)
            {
                Button btn = GetComponent<Button>();
                if (btn != null && btn.onClick != null)
                {
                    btn.onClick.Invoke();
                }
            }
        }

        private void OnEnable()
        {
            EscapeEventStack.Add(this);
        }

        private void OnDisable()
        {
            EscapeEventStack.Remove(this);
        }
    }
}
