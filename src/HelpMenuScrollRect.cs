/*
 * Pages a horizontal help scroll view through 11 fixed positions from 0 to 1, in steps of 0.1.
 * While no drag is active, Update eases the scroll position toward the current page's target.
 * Releasing a drag moves one page when the view has shifted more than 0.006 from its page, and the
 * arrow buttons step one page. Each page change plays a sound and rewrites a two-digit "n/11"
 * label. Start caches the ScrollRect that Update and the handlers use.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Albevo;

public class HelpMenuScrollRect : MonoBehaviour, IEndDragHandler, IBeginDragHandler
{
    //第0到10页所在位置
    private float[] page = new float[] { 0f, 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f, 0.7f, 0.8f, 0.9f, 1f };
    //当前第几页
    private int index = 0;
    //滑动速度
    public int smooth = 10;
    private ScrollRect scrollRect;
    /// <summary>
    /// Starts at 0, so the view eases to the first page until the page changes.
    /// </summary>
    private float targetPosX;
    private bool isDrag = false;
    public Text pageText;

    /// <summary>
    /// Each frame closes a fraction of the gap; with smooth 10 at 60 fps, that is about a sixth of
    /// the remaining distance.
    /// </summary>
    void Update()
    {
        if (!isDrag)
        {
            //让内容在松手后自动滑动到正确的位置
            scrollRect.horizontalNormalizedPosition = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, targetPosX, Time.deltaTime * smooth);   
        }
    }

    //拖拽结束
    public void OnEndDrag(PointerEventData eventData)
    {
        //结束拖拽
        isDrag = false;
        //获取当前显示内容的x坐标
        float posX = scrollRect.horizontalNormalizedPosition;
        //当前位置偏移量坐标,如果偏移量大于0.006或小于-0.006则移动页面到相邻页
        float offset = posX - page[index];
        // On page 3 (0.3), releasing at 0.31 gives an offset of 0.01 and moves to page 4, while
        // releasing at 0.303 stays. At most one page moves per release, however far the view was
        // dragged.
        if (offset > 0.006 && index < 10)
        {
            AudioData.playAudio("SelectScene");
            index++;
            // Indices 9 and 10 show as 10/11 and 11/11; lower indices get a leading zero, so index
            // 4 shows 05/11.
            if(index == 10 || index == 9)
            {
                pageText.text = (index + 1).ToString() + "/11";
            }
            else
            {
                pageText.text = "0" + (index + 1).ToString() + "/11";
            }
        }
        else if (index > 0 && offset < -0.006)
        {
            AudioData.playAudio("SelectScene");
            index--;
            if (index == 10 || index == 9)
            {
                pageText.text = (index + 1).ToString() + "/11";
            }
            else
            {
                pageText.text = "0" + (index + 1).ToString() + "/11";
            }
        }
        //否则继续显示这一页
        targetPosX = page[index];
    }

    public void OnClickRight()
    {
        if (index < 10)
        {
            AudioData.playAudio("SelectScene");
            index++;
            targetPosX = page[index];
        }
        // Unlike the drag path, the label is rewritten even when the index did not change.
        if (index == 9 || index == 10)
        {
            pageText.text = (index + 1).ToString() + "/11";
        }
        else
        {
            pageText.text = "0" + (index + 1).ToString() + "/11";
        }
    }

    public void OnClickLeft()
    {
        if(index > 0)
        {
            AudioData.playAudio("SelectScene");
            index--;
            targetPosX = page[index];
        }
        if (index == 10 || index == 9)
        {
            pageText.text = (index + 1).ToString() + "/11";
        }
        else
        {
            pageText.text = "0" + (index + 1).ToString() + "/11";
        }
    }

    void Start()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    //开始拖拽
    public void OnBeginDrag(PointerEventData eventData)
    {
        isDrag = true;
    }
}
