using UnityEngine;
using UnityEngine.UI;

// 安装在缩小的父物体上，隐藏该邻居物体的最小步骤数
public class HideLayoutShow : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // 禁用LayoutShow脚本
        GetComponent<LayoutShow>().enabled = false;
    }
}
