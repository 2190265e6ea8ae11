/*
 * Shows progress toward the next achievement reward as a grid of maxNum icons. Icons for
 * achievements earned since the last reward use trueSprite and the rest use falseSprite.
 * FillSprite compares the saved achievement count with lastAchievement. When a multiple of maxNum
 * is crossed, it opens the DoubleTipCards popup, lights every icon and starts FlyToTarget. That
 * coroutine waits for the popup to close, sends the icons one by one toward flyTarget and destroys
 * each on arrival. After the last one is gone it rebuilds and refills the grid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Albevo.AI
{
    public class AchievementModItem : MonoBehaviour
    {
        [SerializeField] Image prefab;
        [SerializeField] Sprite trueSprite;
        [SerializeField] Sprite falseSprite;
        [SerializeField] GameObject plusOneObj;

        [SerializeField] ParticleSystem particleOnDestroy;

        /// <summary>
        /// Icons per reward. It is read once from AchievementRewardRate while still zero or less,
        /// and it is the divisor for every reward and remainder calculation below.
        /// </summary>
        int maxNum;
        [SerializeField] Transform flyTarget;
        [SerializeField] DoubleTipCards doubleTipCards;

        [SerializeField] int rowNum = 3;
        [SerializeField] float dis = 30f;
        [SerializeField] float destroyDis = 0.1f;
        [SerializeField] float divTime = 0.5f;
        [SerializeField] float flySpeed = 2;

        int lastAchievement;

        [SerializeField] List<Image> achImages = new List<Image>();

        [ContextMenu("Init")]
        public void Init()
        {
            if (maxNum <= 0)
            {
                maxNum = TipsCardController.Instance.AchievementRewardRate;
            }
            lastAchievement = GameDataManager.Data.GetUserAchievement();

            DestroyAll();

            for (int i = 0; i < maxNum; i++)
            {
                // Icons per row are maxNum / rowNum in integer division. For example, maxNum 9 and
                // rowNum 3 give 3 per row, and icon 4 sits at column 1, row -1 (-4 / 3 truncates
                // to -1), so rows grow downward.
                float x = dis * (i % (maxNum / rowNum));
                float y = dis * (-i / (maxNum / rowNum));
                Image img = Instantiate<Image>(prefab, transform.position + new Vector3(x, y),
                    Quaternion.identity);
                img.transform.SetParent(transform);
                achImages.Add(img);

                img.gameObject.SetActive(true);
            }
        }

        [ContextMenu("Destroy All")]
        void DestroyAll()
        {
            for (int i = 0; i < achImages.Count; i++)
            {
                if (achImages[i] != null)
                {
                    // DestroyImmediate removes the old icons at once rather than at frame end, and
                    // it also works when called from the edit-mode context menu.
                    DestroyImmediate(achImages[i].gameObject);
                }
            }
            achImages.Clear();
        }

        public void FillSprite()
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return;
            }
            int nowAch = GameDataManager.Data.GetUserAchievement();
            if (lastAchievement == nowAch)
            {
                return;
            }

            // Reward counts are whole multiples of maxNum. For example, maxNum 5, last 4 and now 6
            // give 0 then 1 rewards, so the popup opens and the flight later leaves 6 % 5 = 1 icon
            // lit.
            int nowRewards = nowAch / maxNum;
            int lastRewards = lastAchievement / maxNum;
            lastAchievement = nowAch;

            if (lastRewards < nowRewards)
            {
                doubleTipCards.OpenMenu();

                FillSprite(maxNum);
                StartCoroutine(FlyToTarget(nowAch % maxNum));
            }
            else
            {
                FillSprite(nowAch % maxNum);
            }
        }

        private void FillSprite(int modNum)
        {
            for (int i = 0; i < maxNum; i++)
            {
                // Icons that have flown to the target and been destroyed are rebuilt after the
                // flight.
                if (achImages[i] == null)
                {
                    continue;
                }
                if (i < modNum)
                {
                    achImages[i].sprite = trueSprite;
                }
                else
                {
                    achImages[i].sprite = falseSprite;
                }
            }
        }

        [ContextMenu("test fly")]
        void TestFly()
        {
            StartCoroutine(FlyToTarget(0));
        }

        IEnumerator FlyToTarget(int modNum)
        {
            // The flight starts only once the popup object has been deactivated.
            yield return new WaitUntil(() => { return doubleTipCards.isActiveAndEnabled == false; });
            yield return new WaitForSeconds(0.2f);
            float timer = 0;
            // Number of icons currently flying. One more joins every divTime seconds, which
            // staggers the departures.
            int maxIndex = 1;

            while (true)
            {
                ForeachForImage(maxIndex, item =>
                {
                    // Each frame covers a fraction of the remaining distance, capped at 20%, so
                    // icons ease in and never land exactly; that is why arrival is tested by
                    // distance.
                    item.transform.position =
                           Vector3.Lerp(item.transform.position, flyTarget.position,
                           Mathf.Min(Time.deltaTime * flySpeed, 0.2f));
                });

                ForeachForImage(maxIndex, CheckEnter);

                yield return null;
                timer += Time.deltaTime;
                if (timer >= divTime && maxIndex < maxNum)
                {
                    maxIndex += 1;
                    timer = 0;
                }

                if (!plusOneObj.activeInHierarchy && maxIndex == maxNum)
                {
                    // The +1 marker appears when the last icon is within destroyDis times the
                    // square root of 2, just before CheckEnter removes it at destroyDis.
                    if ((achImages[maxIndex - 1].transform.position - flyTarget.position).sqrMagnitude <=
                                 destroyDis * destroyDis * 2)
                    {
                        plusOneObj.SetActive(true);
                    }
                }

                // Destroyed Unity objects compare equal to null, so the loop ends once the last
                // icon has arrived.
                if (achImages[maxNum - 1] == null)
                {
                    break;
                }
            }

            // Rebuilding restores the destroyed icons at their grid positions before the remainder
            // is shown.
            Init();
            FillSprite(modNum);

            yield return new WaitForSeconds(0.75f);
            plusOneObj.SetActive(false);
        }

        void ForeachForImage(int maxIndex, System.Action<Image> action)
        {
            for (int i = 0; i < maxIndex; i++)
            {
                Image item = achImages[i];
                if (item != null)
                {
                    action.Invoke(item);
                }
            }
        }

        void CheckEnter(Image img)
        {
            if ((img.transform.position - flyTarget.position).sqrMagnitude < destroyDis * destroyDis)
            {
                // Squared distances avoid a square root. The particle is offset by Vector3.back
                // and removed after one second.
                ParticleSystem particle = Instantiate<ParticleSystem>(particleOnDestroy,
                    img.transform.position + Vector3.back, particleOnDestroy.transform.rotation);
                Destroy(particle.gameObject, 1);

                // Destroy takes effect at frame end; after that the slot reads as null and
                // ForeachForImage skips it.
                Destroy(img.gameObject);

                MinStepTeacher.Instance.FastFlash();
            }
        }

        void OnEnable()
        {
            // Init re-reads the achievement count, so the grid opens on the current remainder
            // without any flight.
            Init();
            FillSprite(lastAchievement % maxNum);
            plusOneObj.SetActive(false);
        }
    }
}
