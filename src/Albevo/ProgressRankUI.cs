/*
 * Shows one rank number in a Text: on each enable it waits for a login, then asks AlbevoPacker for
 * the overall progress rank or for the step rank of the scene selected in ScenesData.
 */
using UnityEngine;
using System.Collections;
using Albevo.Data;
using UnityEngine.UI;

namespace Albevo
{
    public class ProgressRankUI : RankUI
    {
        [SerializeField]
        Text text;
        [SerializeField]
        RankType rankType = RankType.PROGRESS_RANK;

        void OnEnable()
        {
            switch (rankType)
            {
                case RankType.PROGRESS_RANK:
                    StartCoroutine(GetProgressRank());
                    break;
                case RankType.SCENE_STEP_RANK:
                    StartCoroutine(GetSceneStepRank());
                    break;
                default:
                    break;
            }
        }

        IEnumerator GetProgressRank()
        {
            // Polls once per frame, showing the not-logged-in text until IsLogin turns true.
            while (!Packer.IsLogin)
            {
                text.text = "未登陆";
                yield return null;
            }

            yield return Packer.GetProgressRank();
            text.text = Packer.playerRank.ToString();
        }

        IEnumerator GetSceneStepRank()
        {
            while (!Packer.IsLogin)
            {
                text.text = "未登陆";
                yield return null;
            }

            int big = ScenesData.curBigIndex;
            int small = ScenesData.curSmallIndex;

            // A scene beyond the player's reached progress has no rank, e.g. selected 3-2 (302)
            // with progress 2-9 (209) shows the unranked text and sends no request.
            if (big*100 + small > (GameProgress.BigScene*100 + GameProgress.SmallScene))
            {
                text.text = "未排名";
                yield break;
            }

            yield return Packer.GetSceneStepRank(big * 100 + small, GameProgress.GetSceneStep(big, small));
            // Shows -1 when the request failed.
            text.text = Packer.sceneRank.ToString();
        }
    }
}
