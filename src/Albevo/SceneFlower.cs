/*
 * Drives one flower button on the level-select screen. SetSceneIndex sets its big and small level
 * numbers, writes a Roman-numeral label and hooks up the click. The click plays a sound and passes
 * the level to ScondSelectScene. On enable, the button image is a random variant chosen by the
 * level's star count. GetIndexFromText works the other way, parsing the label back into the level
 * numbers and the combined index.
 */
using UnityEngine;
using UnityEngine.UI;
using Albevo.Net;

/// <summary>
/// 此脚本将花朵选择的界面尽量分离出来，进行调用并适应于安卓版本
/// </summary>
namespace Albevo
{
    public class SceneFlower : MonoBehaviour
    {
        public const string ImagePathFormat = @"NewImage/{0}{1}";

        int bigIndex;
        int smallIndex;

        private Text indexText;

        private int sceneIndex
        {
            get { return bigIndex * ScenesData.BigSceneRate + smallIndex; }
        }

        /// <summary>
        /// 返回某关卡获得的星星数目
        /// </summary>
        private int sceneStar
        {
            get { return GameDataManager.Data.GetLevelStar(bigIndex, smallIndex); }
        }

        private Sprite sceneSprite
        {
            // Integer Random.Range excludes the upper bound, so the first number is 0, 1 or 2. The
            // second is the star count, giving paths such as NewImage/12.
            get { return Resources.Load<Sprite>(string.Format(ImagePathFormat, Random.Range(0, 3), sceneStar)); }
        }

        public void SetSceneIndex(int big, int small)
        {
            bigIndex = big;
            smallIndex = small;
            indexText = GetComponentInChildren<Text>();
            // The leading spaces only pad the label; GetIndexFromText strips all spaces before
            // splitting on '-'.
            indexText.text = string.Format("   {0}-{1}", MyMathf.ToRomanNumerals(big), small);
            // 添加点击函数
            GetComponent<Button>().onClick.AddListener(OnButtonClick);
        }

        private void OnEnable()
        {
            GetComponent<Image>().sprite = sceneSprite;
        }

        /// <summary>
        /// 点击花朵，选择对应关卡
        /// </summary>
        public void OnButtonClick()
        {
            // 播放音频
            AudioData.playAudio("RotateSwitch");
            ScondSelectScene.Instance.OnFlowerClicked(bigIndex, smallIndex);
        }

        public int GetIndexFromText()
        {
            indexText = GetComponentInChildren<Text>();
            // For example, "   III-4" becomes "III-4" and then splits into "III" and "4".
            string[] split = indexText.text.Replace(" ", string.Empty).Split('-');
            bigIndex = MyMathf.GetRomanValue(split[0]);
            smallIndex = int.Parse(split[1]);
            return (bigIndex * ScenesData.BigSceneRate + smallIndex);
        }
    }
}
