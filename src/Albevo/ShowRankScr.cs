/*
 * Builds a scrollable leaderboard of one of four kinds: overall top, players around the current
 * player, a scene's step top, or players around the player in that scene. After waiting for a
 * login, each Show coroutine fetches its list through AlbevoPacker and sorts it. SetItems then
 * creates rows under content, a header row under viewport and a copy of the player's own row.
 * Update pins that copy to the top or bottom of the viewport while the real row is scrolled out of
 * view. Refresh destroys the rows and rebuilds them for the chosen scene.
 */
using UnityEngine;
using System.Collections;
using Albevo.Data;

namespace Albevo
{
    public class ShowRankScr : RankUI
    {
        public readonly string ProgressRankItemPath = "Prefabs/RankUI/ProgressRankItem";
        public readonly string SceneRankItemPath = "Prefabs/RankUI/SceneStepRankItem";
        /// <summary>
        /// Loaded from Resources in Awake; progress lists and scene step lists use different row
        /// prefabs.
        /// </summary>
        GameObject progressRankItemPrefab;
        GameObject sceneRankItemPrefab;
        RankData[] rankData;
        RankArroundData rankArroundData;

        /// <summary>
        /// Row height in content's local units; SetItems multiplies it by the content's world
        /// scale.
        /// </summary>
        [SerializeField]
        float oneItemHeight = 72;
        [SerializeField]
        RankType rankType;
        [SerializeField]
        RectTransform viewport;
        [SerializeField]
        RectTransform content;
        [SerializeField]
        Color[] colors;

        /// <summary>
        /// The player's row in content and its copy under viewport; Update moves and shows the
        /// copy.
        /// </summary>
        Transform selfItemTran;
        Transform selfColonTran;
        /// <summary>
        /// World y limits for the player's row, set by SetItems; above topY or below buttonY the
        /// copy is shown.
        /// </summary>
        float topY;
        float buttonY;
        /// <summary>
        /// Scene shown by the scene lists, starting at 1-1 and changed by OnToggleEnable and the
        /// next/previous handlers.
        /// </summary>
        int bigScene = 1;
        int smallScene = 1;
        
        /// <summary>
        /// Rows created by SetItems: list rows first, then the header row, then the player's copy
        /// if there is one.
        /// </summary>
        GameObject[] objList;
        [SerializeField]
        UnityEngine.UI.Text SceneNameText;

        void Awake()
        {
            progressRankItemPrefab = Resources.Load<GameObject>(ProgressRankItemPath);
            sceneRankItemPrefab = Resources.Load<GameObject>(SceneRankItemPath);
            // Builds the list at once for scene 1-1; the coroutine waits until a login exists.
            NewRankList();
        }

        public void OnToggleEnable()
        {
            // Rebuilds only when the selection in ScenesData differs from the scene shown.
            if (bigScene != ScenesData.curBigIndex || smallScene != ScenesData.curSmallIndex)
            {
                bigScene = ScenesData.curBigIndex;
                smallScene = ScenesData.curSmallIndex;
                Refresh();
            }
        }

        public void ShowNextScene()
        {
            // ScenesData updates both fields through ref before the rebuild.
            ScenesData.GetNextScene(ref bigScene, ref smallScene);
            Refresh();
        }

        public void ShowPreScene()
        {
            ScenesData.GetPreScene(ref bigScene, ref smallScene);
            Refresh();
        }

        /// <summary>
        /// Stopping earlier coroutines keeps a late reply to an older request from adding rows to
        /// the new list.
        /// </summary>
        void NewRankList()
        {
            StopAllCoroutines();
            if (SceneNameText != null)
                SceneNameText.text = bigScene.ToString() + "-" + smallScene.ToString();
            switch (rankType)
            {
                case RankType.PROGRESS_TOP:
                    StartCoroutine(ShowProgressTop());
                    break;
                case RankType.PROGRESS_ARROUND:
                    StartCoroutine(ShowProgressArround());
                    break;
                case RankType.SCENE_STEP_TOP:
                    StartCoroutine(ShowSceneTop(bigScene, smallScene));
                    break;
                case RankType.SCENE_STEP_ARROUND:
                    // Sends the player's own step count for that scene along with the packed scene
                    // id.
                    StartCoroutine(ShowSceneArround(bigScene, smallScene, GameProgress.GetSceneStep(bigScene, smallScene)));
                    break;
                default:
                    break;
            }
        }

        void DestroyAllItems()
        {
            if (objList != null && objList.Length > 0)
            {
                int len = objList.Length;
                for (int i = 0; i < len; i++)
                {
                    if (objList[i] != null)
                        Destroy(objList[i]);
                }
                // Reset to null so a second call destroys nothing.
                objList = null;
            }
        }

        public void Refresh()
        {
            // StartCoroutine cannot run on an inactive object, so the rebuild waits for
            // OnToggleEnable or a later Refresh.
            if (!gameObject.activeSelf)
                return;
            DestroyAllItems();
            NewRankList();
        }

        void Update()
        {
            // Unity's == treats a destroyed transform as null, so after DestroyAllItems this stops
            // until SetItems finds the player again.
            if (selfItemTran != null)
            {
                // Positions are in world space; the copy snaps to the limit the real row crossed
                // and is shown, and it is hidden while the real row is inside the limits.
                if (selfItemTran.position.y > topY)
                {
                    selfColonTran.position += new Vector3(0, topY - selfColonTran.position.y);
                    selfColonTran.gameObject.SetActive(true);
                }
                else if (selfItemTran.position.y < buttonY)
                {
                    selfColonTran.position += new Vector3(0, buttonY - selfColonTran.position.y);
                    selfColonTran.gameObject.SetActive(true);
                }
                else
                {
                    selfColonTran.gameObject.SetActive(false);
                }
            }
        }

        
        IEnumerator ShowProgressTop()
        {
            while (!Packer.IsLogin)
            {
                yield return null;
            }
            yield return Packer.GetProgressTop();
            rankData = Packer.progressTopUser;
            // CompareProgress puts the highest progress first.
            System.Array.Sort(rankData, new RankData().CompareProgress);
            SetItems(rankData, progressRankItemPrefab);
        }

        IEnumerator ShowProgressArround()
        {
            print("ShowProgressArround");
            while (!Packer.IsLogin)
            {
                yield return null;
            }
            yield return Packer.GetProgressArround();
            rankData = Packer.progressArroundUser.checkpoints;
            System.Array.Sort(rankData, new RankData().CompareProgress);
            // The offset makes the row at index show the server rank: e.g. rank 50 and index 3
            // give offset 46, and row i = 3 shows 3 + 1 + 46 = 50.
            SetItems(rankData, progressRankItemPrefab, Packer.progressArroundUser.rank - Packer.progressArroundUser.index - 1);
        }

        IEnumerator ShowSceneTop(int big, int small)
        {
            while (!Packer.IsLogin)
            {
                yield return null;
            }
            yield return Packer.GetSceneStepTop(big * 100 + small);
            rankData = Packer.sceneTopUser;
            // CompareStep puts the fewest steps first.
            System.Array.Sort(rankData, new RankData().CompareStep);
            SetItems(rankData, sceneRankItemPrefab);
        }

        IEnumerator ShowSceneArround(int big, int small, int step)
        {
            while (!Packer.IsLogin)
            {
                yield return null;
            }
            yield return Packer.GetSceneStepArround(big * 100 + small, step);
            rankData = Packer.sceneArroundUser.checkpoints;
            System.Array.Sort(rankData, new RankData().CompareStep);
            SetItems(rankData, sceneRankItemPrefab, Packer.sceneArroundUser.rank - Packer.sceneArroundUser.index - 1);
        }

        void SetItems(RankData[] rds, GameObject itemPrefab, int rankOffset = 0)
        {
            // len counts the list rows plus the header, and objList has one more slot for the
            // player's copy; e.g. 10 entries give len 11 and 12 slots: rows 0–9, header 10, copy
            // 11.
            int len = rds.Length + 1;
            objList = new GameObject[len + 1];

            float scaleY = content.lossyScale.y;
            float h = oneItemHeight * scaleY;
            float contentHeight = h * len;
            float viewHeight = viewport.rect.height * scaleY;

            // topY lies 1.5 rows below the viewport's position and buttonY lies the view height
            // minus two rows below topY; together they bound where the player's row counts as
            // visible.
            topY = viewport.position.y - h * 1.5f;
            buttonY = topY - (viewHeight - h * 2);

            // Content is sized to the part of its height that exceeds the view and is shifted down
            // by half of that amount.
            content.sizeDelta = new Vector2(0, (contentHeight - viewHeight));
            content.position = viewport.position - new Vector3(0, (contentHeight - viewHeight) / 2);
            
            // Rows start half a row below content's position, offset right by half its world
            // width, and each row moves one row further down.
            Vector3 curPos = content.position + new Vector3(content.rect.width * content.lossyScale.x / 2, -h / 2);
            Vector3 downVector = new Vector3(0, h);
            // The last color is kept for the player's row and the other rows cycle through the
            // rest; e.g. with 3 colors, rows alternate colors 0 and 1 and the player's row uses 2.
            int colorLen = colors.Length - 1;

            // The header is placed above topY under viewport, so it does not scroll; it gets no
            // SetText call.
            GameObject obj0 = Instantiate(itemPrefab, viewport) as GameObject;
            obj0.transform.position = new Vector3(curPos.x, topY + h);
            objList[len - 1] = obj0;

            for (int i = 0; i < len - 1; i++)
            {
                curPos -= downVector;

                GameObject obj = Instantiate(itemPrefab, content) as GameObject;
                obj.transform.position = curPos;
                RankItem item = obj.GetComponent<RankItem>();
                RankData rd = rds[i];
                int rank = i + 1 + rankOffset;
                objList[i] = obj;
                // The player's row is found by display name; it gets the reserved color and a copy
                // under viewport for Update to pin.
                if (rd.username == Packer.Username)
                {
                    item.SetText(rank, rd.username, rd.progress, rd.step, colors[colorLen]);
                    selfItemTran = obj.transform;
                    // The copy is cloned after SetText, so it shows the same texts.
                    selfColonTran = Instantiate(obj, viewport).transform;
                    objList[len] = selfColonTran.gameObject;
                }
                else
                {
                    item.SetText(rank, rd.username, rd.progress, rd.step, colors[i % colorLen]);
                }

            }
        }
    }
}
