/*
 * Draws a debug view of a hexagonal Sixangles layout with immediate-mode GUI buttons, in the
 * editor as well because it runs in edit mode. Each cell becomes a button labelled with the first
 * letter of its color name, tinted red for SPECIAL and white otherwise. Rows are offset half a
 * cell each and spaced 0.866 of yDis apart, the sine of 60 degrees, to form the hex grid.
 */
using UnityEngine;
using Albevo;

/// <summary>
/// 六边形布局。
/// </summary>
[ExecuteInEditMode]
public class LayoutShow : MonoBehaviour
{

    public Sixangles sa;        //读取的六边形数组
    public bool isEditLayout = true;

    public float xDis = 40;      //方块间距离
    public float yDis = 40;
    public float width = 30;   //方块的宽度和高度
    public float heigth = 30;

    public float centerX = 300;
    public float centerY = 20;

    void Start()
    {
    }

    void OnGUI()
    {
        // 上半部分，都是等长的
        for (int row = 0; row < sa.rowLen / 2; ++row)
        {
            // Top rows widen by one cell each: with colLen 3, row 0 has 3 cells and row 1 has 4.
            for (int col = 0; col < sa.colLen + row; ++col)
            {
                //红色按钮表示特殊，白色按钮表示普通
                if (sa[row][col].color == ColorList.ColorStyle.SPECIAL)
                {
                    GUI.color = Color.red;
                }
                else
                {
                    GUI.color = Color.white;
                }
                // x moves left by half of yDis per row, which offsets each row half a cell from
                // the one above.
                GUI.Button(new Rect(centerX + xDis * col - yDis * row * 0.5f, centerY + yDis * row * 0.866f, width, heigth), (sa[row][col].color).ToString().Substring(0, 1));
            }
        }
        // 下半部分，每行递减1
        for (int row = sa.rowLen / 2; row < sa.rowLen; ++row)
        {
            // With rowLen 5 and colLen 3, bottom rows 2, 3 and 4 span columns 0-4, 1-4 and 2-4:
            // the start moves right while the end stays fixed, so each row loses one cell.
            int i = row - sa.rowLen / 2;
            for (int col = i; col < sa.colLen + sa.rowLen / 2; ++col)
            {
                if (sa[row][col].color == ColorList.ColorStyle.SPECIAL)
                {
                    GUI.color = Color.red;
                }
                else
                {
                    GUI.color = Color.white;
                }
                GUI.Button(new Rect(centerX + xDis * col - yDis * row * 0.5f, centerY + yDis * row * 0.866f, width, heigth), (sa[row][col].color).ToString().Substring(0, 1));
            }
        }
    }
}
