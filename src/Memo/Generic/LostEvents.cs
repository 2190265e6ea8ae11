/*
 * A set of small public methods for wiring in the inspector, all acting on this object or on the
 * objects passed in: destroy, move, rotate, copy a pose, instantiate a prefab, and set Animator
 * bools. The nested events are concrete subclasses of UnityEvent so that Unity can serialize them
 * as fields.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Memo.Generic
{
    public class LostEvents : MonoBehaviour
    {
        [System.Serializable]
        public class IntEvent : UnityEvent<int>
        {
        }

        [System.Serializable]
        public class FloatEvent : UnityEvent<float>
        {
        }

        [System.Serializable]
        public class BoolEvent : UnityEvent<bool>
        {
        }

        [System.Serializable]
        public class StringEvent : UnityEvent<string>
        {
        }

        public void DestroyComponent(Component component)
        {
            // Destroy takes effect at the end of the current frame, not at once.
            Destroy(component);
        }

        public void DestroyGameObject(GameObject obj)
        {
            Destroy(obj);
        }

        public void MoveTo(Vector3 targetPos)
        {
            // Both MoveTo overloads set the world position. The rotation is left unchanged.
            transform.position = targetPos;
        }

        public void MoveTo(Transform targetTran)
        {
            transform.position = targetTran.position;
        }

        public void RotateAs(Transform targetRotation)
        {
            transform.rotation = targetRotation.rotation;
        }

        public void InstGameObject(GameObject prefab)
        {
            // The copy uses the prefab's own position and rotation and has no parent.
            Instantiate(prefab);
        }

        /// <summary>
        /// Does nothing when there is no Animator on this object. AnimatorSetFalse does the same.
        /// </summary>
        public void AnimatorSetTrue(string boolName)
        {
            Animator anim = GetComponent<Animator>();
            if (anim != null)
            {
                anim.SetBool(boolName, true);
            }
        }

        public void AnimatorSetFalse(string boolName)
        {
            Animator anim = GetComponent<Animator>();
            if (anim != null)
            {
                anim.SetBool(boolName, false);
            }
        }

        /// <summary>
        /// Copies the world position and rotation only. The scale is left unchanged.
        /// </summary>
        public void SetTransfromAs(Transform targetTran)
        {
            transform.position = targetTran.position;
            transform.rotation = targetTran.rotation;
        }
    }
}
