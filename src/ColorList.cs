/*
 * Maps color styles to prefabs and defines the cycle that ball colors follow. The indexer scans
 * the serialized list in order. nextColor cycles NORMAL → SPECIAL → GREEN → NORMAL, and the other
 * helpers reuse that cycle or the enum order to turn names or first letters into styles. LastColor
 * only ends the loop in CharToColor.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorList: MonoBehaviour
{
    public enum ColorStyle { NORMAL, SPECIAL, GREEN,LastColor }
    [System.Serializable]
    public class PrefabOfStyle{
        public ColorStyle color;
        public GameObject prefab;
    }

    //只读
    public List<PrefabOfStyle> list;


    //通过类型（Normal Orange）来获取Prefab
    public GameObject this[ColorStyle index]
    {
        get
        {
            // The getter returns the prefab of the first matching entry, or null if none matches.
            // The setter changes every matching entry.
            foreach (var item in list)
            {
                if (item.color == index)
                {
                    return item.prefab;
                }
            }
            return null;
        }
        set
        {
            foreach (var item in list)
            {
                if (item.color == index)
                {
                    item.prefab = value;
                }
            }
        }
    }

    public int Count
    {
        get { return list.Count; }
    }

    public static ColorStyle nextColor(ColorStyle thisColor)
    {
        switch (thisColor)
        {
            case ColorStyle.NORMAL:
                return ColorStyle.SPECIAL;
            case ColorStyle.SPECIAL:
                return ColorStyle.GREEN;
            case ColorStyle.GREEN:
                return ColorStyle.NORMAL;
        }
        return ColorStyle.NORMAL;
            
    }
    /// <summary>
    /// Limits the cycle to the first colorLen styles. It walks from SPECIAL for up to colorLen-1
    /// steps looking for the successor, and returns NORMAL if the successor is out of range. With
    /// colorLen 2, NORMAL gives SPECIAL and SPECIAL gives NORMAL. With 0 or 1, the result is always
    /// NORMAL.
    /// </summary>
    public static ColorStyle nextColor(ColorStyle thisColor, int colorLen)
    {
        int index = 0;
        ColorStyle origin = ColorStyle.NORMAL;
        ColorStyle temp = nextColor(origin);
        ColorStyle next = nextColor(thisColor);
        for (index = 1; index < colorLen; index++)
        {
            if(temp == next)
            {
                return next;
            }
            temp = nextColor(temp);
        }
        
        return ColorStyle.NORMAL;
    }

    /// <summary>
    /// Names match exactly and case-sensitively. The loop stops after one full cycle back to
    /// NORMAL, so any unknown name, including "LastColor", gives NORMAL.
    /// </summary>
    public static ColorStyle StringToColor(string colorName)
    {
        ColorStyle origin = ColorStyle.NORMAL;
        if (colorName == origin.ToString())
        {
            return origin;
        }

        ColorStyle temp = nextColor(origin);
        while ((temp != origin) && (colorName != temp.ToString()))
        {
            temp = nextColor(temp);
        }

        if (colorName == temp.ToString())
        {
            return temp;
        }

        return ColorStyle.NORMAL;
    }

    /// <summary>
    /// Tests first letters in enum order and returns the first match. The check is case-sensitive,
    /// and any letter that matches nothing gives NORMAL.
    /// </summary>
    public static ColorStyle CharToColor(char FirstLetterOfColor){
        ColorStyle origin = ColorStyle.NORMAL;
        for (var i = ColorStyle.NORMAL; i != ColorStyle.LastColor; i++){
            if (FirstLetterOfColor == i.ToString()[0]){
                return i;
			}
        }
		return origin;
    }

}
