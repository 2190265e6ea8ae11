/*
 * Creates a hexagonal grid of backpoint prefab instances under backpointsRoot in Awake, centred on
 * the middle cell. While ScenesData.curBigIndex is at least 4, each frame shows the root according
 * to the open flag and shows the teacher object; below 4 it hides both.
 */
using UnityEngine;

namespace Albevo
{
    public class Backpoints : MonoBehaviour
    {
        [SerializeField]
        private GameObject backpointPrefab;
        [SerializeField]
        private Transform backpointsRoot;
        [SerializeField]
        private int rLen = 7;
        [SerializeField]
        private int cLen = 4;
        [SerializeField]
        private float rDis = 88;
        [SerializeField]
        private float cDis = 88;
        [SerializeField]
        private bool open = true;
        [SerializeField]
        private GameObject teacher;

        /// <summary>
        /// Written only in Awake. Update sets the root's state directly.
        /// </summary>
        private bool preBool;

        private void Awake()
        {
            // With rLen 7 and cLen 4: halfRLen is 3, cLen grows to 7 and halfCLen is 3. The rows
            // then hold 4, 5, 6, 7, 6, 5 and 4 cells.
            int halfRLen = rLen / 2;
            cLen += halfRLen;
            int halfCLen = cLen / 2;

            // Offset of the middle cell (r = halfRLen, c = halfCLen), so subtracting it places
            // that cell near the root origin.
            Vector3 centerOffset = new Vector3(cDis * halfCLen - rDis * halfRLen * 0.5f, rDis * halfRLen * 0.865f);

            for (int r = 0; r < rLen; r++)
            {
                int tmpR = r - halfRLen;
                // Rows above the middle lose cells at the end and rows below lose cells at the
                // start. For example, r = 0 covers c 0 to 3 and r = 6 covers c 3 to 6.
                int endC = tmpR < 0 ? cLen + tmpR : cLen;
                int c0 = tmpR > 0 ? tmpR : 0;

                for (int c = c0; c < endC; c++)
                {
                    var tmpObj = Instantiate(backpointPrefab, backpointsRoot);
                    // Each row is shifted back by half of rDis per row index, which staggers the
                    // rows.
                    tmpObj.transform.localPosition = new Vector3(c * cDis - r * rDis * 0.5f, r * rDis * 0.866f) - centerOffset;
                }

            }
            preBool = open && ScenesData.curBigIndex >= 4;
            backpointsRoot.gameObject.SetActive(preBool);
        }

        private void Update()
        {
            // This runs every frame and overrides Awake. A toggle from OpenClose shows up on the
            // next frame, and only while curBigIndex is at least 4.
            if(ScenesData.curBigIndex >= 4)
            {
                backpointsRoot.gameObject.SetActive(open);
                teacher.SetActive(true);
            }
            if (ScenesData.curBigIndex < 4)
            {
                backpointsRoot.gameObject.SetActive(false);
                teacher.SetActive(false);
            }
        }

        public void OpenClose()
        {
            open = !open;
        }
    }
}
