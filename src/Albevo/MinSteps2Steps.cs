/*
 * Turns each non-empty "a-b-n-..." line of the minSteps text into "a-b-n-x-y-z", where x = n +
 * n/2, y = 2n and z = 3n + 5, and passes it to DataSaver.String2Txt with stepsPath. A line with n
 * = 4 becomes "a-b-4-6-8-17".
 */
using UnityEngine;

namespace Albevo
{
    public class MinSteps2Steps : MonoBehaviour
    {
        [SerializeField]
        private string minStepsPath = "Steps/MinSteps";
        [SerializeField]
        private string stepsPath = "Assets/Resources/Steps/Steps.txt";

        // Use this for initialization
        void Start()
        {
            TextAsset ta = Resources.Load<TextAsset>(minStepsPath);
            string[] strs = ta.text.Split('\n'), curStr;
            int steps;
            string content;
            foreach (var strOn in strs)
            {
                if (strOn == string.Empty) continue;
                curStr = strOn.Split('-');
                steps = int.Parse(curStr[2]);
                content = curStr[0] + "-" + curStr[1] + "-" + curStr[2] + "-" + (steps + steps/2)
                    + "-" + steps*2 + "-" + (steps*3 + 5);
                DataSaver.String2Txt(content, stepsPath);
            }
        }
    }
}
