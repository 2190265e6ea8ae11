/*
 * XiaoShi destroys the whole GameObject this component is attached to.
 */
using UnityEngine;
using UnityEngine.UI;
using Albevo;

public class TeachImage : MonoBehaviour // 安装在某个picture中
{
    void Start()
    {

    }

    public void XiaoShi()
    {
        Destroy(this.gameObject);
    }
}
