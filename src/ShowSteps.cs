/*
 * Shows the layout's current step count in a Text, using the Text's original content as the format
 * string, e.g. "Steps: {0}".
 */
using UnityEngine;
using UnityEngine.UI;
using Albevo;

/// <summary>
/// 显示层步数
/// </summary>
public class ShowSteps : MonoBehaviour
{
    [SerializeField]
    private Sixangles curLayout;

    private Text text;
    private int curSteps;
    // 原始文本格式
    private string format;
	// Use this for initialization
	void Start ()
	{
	    text = GetComponent<Text>();
	    format = text.text;
        text.text = string.Format(format, 0); 
	}

    void Update()
    {
        // Reformats only when the count changes; curSteps starts at 0 to match the text written in
        // Start.
        if (curSteps != curLayout.StepsNum)
        {
            curSteps = curLayout.StepsNum;
            text.text = string.Format(format, curSteps);
        }
    }
}
