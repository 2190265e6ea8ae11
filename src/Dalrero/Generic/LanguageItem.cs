/*
 * Base for per-language UI pieces, each of which applies the current language on Awake.
 */
using UnityEngine;

namespace Dalrero.Generic
{
    public abstract class LanguageItem : MonoBehaviour
    {
        public abstract void InitTarget();
        protected virtual void Awake()
        {
            InitTarget();
        }
    }
}
