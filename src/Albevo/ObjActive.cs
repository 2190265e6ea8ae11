/*
 * Switches two inspector-set groups of GameObjects on or off, each group as a whole. The combined
 * methods set A first and B second, so an object listed in both groups ends up in the state given
 * to B.
 */
using UnityEngine;

namespace Albevo
{
    public class ObjActive : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] objsA;
        [SerializeField]
        private GameObject[] objsB;

        public void SetATrue()
        {
            foreach (GameObject obj in objsA)
            {
                obj.SetActive(true);
            }
        }
        public void SetAFalse()
        {
            foreach (GameObject obj in objsA)
            {
                obj.SetActive(false);
            }
        }
        public void SetBTrue()
        {
            foreach (GameObject obj in objsB)
            {
                obj.SetActive(true);
            }
        }
        public void SetBFalse()
        {
            foreach (GameObject obj in objsB)
            {
                obj.SetActive(false);
            }
        }
        public void SetATrue_SetBFalse()
        {
            SetATrue();
            SetBFalse();
        }
        public void SetAFalse_SetBTrue()
        {
            SetAFalse();
            SetBTrue();
        }
    }
}
