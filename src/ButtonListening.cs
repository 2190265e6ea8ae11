/*
 * Attaches click handling to the ball buttons of a Sixangles grid and holds the selected rotation
 * style. Each setData helper adds a ButtonListening component to the target and records its row,
 * column and owning Sixangles. It then registers rotateSA or changeColor on the Button's onClick.
 * The static rotateStyle is shared by every instance and is also read or written by ButtonImage
 * and CheckFinshed. Setting it to NOTHING makes rotateSA do nothing, which is how CheckFinshed
 * freezes play after a win.
 */
using Albevo;
using UnityEngine;
using UnityEngine.UI;

public class ButtonListening : MonoBehaviour
{
    public int row, col;
    public Sixangles sa;

    /// <summary>
    /// CheckFinshed.reset sets this back to LEFT whenever a board is loaded.
    /// </summary>
    public static Sixangles.RotateStyle rotateStyle = Sixangles.RotateStyle.LEFT;
	public enum ListenEvent{
    	ROTATE,CHANGE_COLOR,NOTHING
    }

    public void rotateSA(){
        if(rotateStyle == Sixangles.RotateStyle.NOTHING){
			return;
		}
		AudioData.playAudio("ClickBall");
        sa.rotateSA(gameObject, rotateStyle);
    }

    public void changeColor()
    {
        // Replaces the ball at (row, col) with the next color among the first sa.colorList.Count
        // styles. ColorList.nextColor wraps back to NORMAL.
        sa[row][col].ColorObj = ColorList.nextColor(sa[row][col].color,sa.colorList.Count);

    }
    //为小球添加旋转和信息
    public static void setData(GameObject target, Sixangles source,int i,int j)
    {
        Button targetButton = target.GetComponent<Button>();
        if(targetButton == null)
        {
            Debug.LogError("It isn't a button");
            return;
        }

        ButtonListening btnlisten = target.AddComponent<ButtonListening>();
        btnlisten.row = i;
        btnlisten.col = j;
        btnlisten.sa = source;
        targetButton.onClick.AddListener(btnlisten.rotateSA);
    }

    /// <summary>
    /// Unlike the other helpers, this overload returns without logging when the target has no
    /// Button. NOTHING attaches no component at all.
    /// </summary>
    public static void setData(GameObject target, Sixangles source, int i, int j, ListenEvent le)
    {
        if (le == ListenEvent.NOTHING)
        {
            return;
        }
        Button targetButton = target.GetComponent<Button>();
        if (targetButton == null)
        {
            return;
        }

        ButtonListening btnlisten = target.AddComponent<ButtonListening>();
        btnlisten.row = i;
        btnlisten.col = j;
        btnlisten.sa = source;
        if (le == ListenEvent.ROTATE)
        {
            targetButton.onClick.AddListener(btnlisten.rotateSA);
        }
        else if (le == ListenEvent.CHANGE_COLOR)
        {
            targetButton.onClick.AddListener(btnlisten.changeColor);
        }
    }

    public static void setData_color(GameObject target, Sixangles source, int i, int j)
    {
        Button targetButton = target.GetComponent<Button>();
        if (targetButton == null)
        {
            Debug.LogError("It isn't a button");
            return;
        }

        ButtonListening btnlisten = target.AddComponent<ButtonListening>();
        btnlisten.row = i;
        btnlisten.col = j;
        btnlisten.sa = source;
        targetButton.onClick.AddListener(btnlisten.changeColor);
    }

    public void setRight()
    {
        rotateStyle = Sixangles.RotateStyle.RIGHT;
    }

    public void setLeft()
    {
        rotateStyle = Sixangles.RotateStyle.LEFT;
    }
    public void setOpposite()
    {
        rotateStyle = Sixangles.RotateStyle.OPPOSITE;
    }
}
