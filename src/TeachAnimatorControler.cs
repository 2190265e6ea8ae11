/*
 * Runs a scripted tutorial on one configured level. Update waits until the current level matches
 * big and small, then shows the tutorial and moves the pointer onto the first step's button. Each
 * NextButton call clicks the current step's button for the player, advances, and moves the pointer
 * to the next step, hiding the tutorial after the last one. A step names either a rotate button or
 * a hex cell by row and column, and GetClickButton resolves it to a Button.
 */
using UnityEngine;
using UnityEngine.UI;
using Albevo;
using System;

/// <summary>
/// 开始教学动画，按下一步之后，会按照ClickPos参数里面的来执行
/// </summary>
public class TeachAnimatorControler : MonoBehaviour
{
    /// <summary>
    /// 一些需要点击的步骤。给小白演示如何进行操作。
    /// </summary>
    [Serializable]
    public class ClickPos
    {
        /// <summary>
        /// Cell coordinates in the Sixangles layout, read only when rotateButton is NOTHING.
        /// </summary>
        public int row;
        public int col;
        /// <summary>
        /// rotateButton是按键，`NOTHING`代表点击方块，且因为方块大小不同，指引精灵要指向颜色变换的地方。
        /// </summary>
        public Sixangles.RotateStyle rotateButton = Sixangles.RotateStyle.NOTHING;
    }

    [SerializeField]
    private Sixangles six;

    [SerializeField]
    private GameObject HideImage;

    [SerializeField]
    private Button LeftButton;
    [SerializeField]
    private Button OppositeButton;
    [SerializeField]
    private Button RightButton;

    [SerializeField]
    private GameObject TeachObj;

    [SerializeField]
    private Transform TeachButton;

    /// <summary>
    /// 教导点击步骤列表
    /// </summary>
    [SerializeField]
    private ClickPos[] clickPos;

    private bool isStart = false;

    /// <summary>
    /// 当前执行第几个操作
    /// </summary>
    private int curButton;

    [SerializeField]
    private int big = 1;
    [SerializeField]
    private int small = 1;

    // Update is called once per frame
    void Update()
    {
        if (isStart)
        {
            // Once started, the tutorial is never set up again by Update.
            return;
        }
        if (ScenesData.curBigIndex == big && ScenesData.curSmallIndex == small)
        {
            TeachObj.SetActive(true);
            isStart = true;
            if (clickPos.Length > 0)
            {
                // curButton is still 0 here, so the pointer goes to the first step.
                Button clickButton = GetClickButton(clickPos[curButton]);
                TeachButton.position = clickButton.transform.position;
            }
        }
        else
        {
            isStart = false;
        }
    }

    /// <summary>
    /// 获取点击的按钮是哪一个
    /// </summary>
    private Button GetClickButton(ClickPos cp)
    {
        switch (cp.rotateButton)
        {
            case Sixangles.RotateStyle.LEFT:
                return LeftButton;
            case Sixangles.RotateStyle.OPPOSITE:
                return OppositeButton;
            case Sixangles.RotateStyle.RIGHT:
                return RightButton;
            case Sixangles.RotateStyle.NOTHING:
                // 如果点击了方块，则对方块进行点击操作
                return six[cp.row][cp.col].obj.GetComponent<Button>();
        }
        // Reached only for a style not listed above; the caller then gets null.
        Debug.LogError("No Button");
        return null;
    }

    public void NextButton()
    {
        // onClick.Invoke runs the same listeners as a real press, so the game advances exactly as
        // if the player had clicked.
        Button clickButton = GetClickButton(clickPos[curButton]);
        // 执行点击
        clickButton.onClick.Invoke();

        ++curButton;
        if (curButton < clickPos.Length)
        {
            // 设置点击值
            clickButton = GetClickButton(clickPos[curButton]);
            TeachButton.position = clickButton.transform.position;
            // 设置遮盖的位置和显示
            if (clickPos[curButton].rotateButton == Sixangles.RotateStyle.NOTHING)
            {

                // The overlay is hidden once a cell step is reached, and nothing here shows it
                // again for later steps.
                HideImage.SetActive(false);
            }
        }
        else
        {
            // Runs after the last step has been clicked.
            TeachObj.SetActive(false);
        }
    }
}
