/*
 * Button handlers that play the "Button" sound and destroy this object. XiaoShi also destroys
 * hide1 and hide2 when image1 is unassigned or already destroyed.
 */
using UnityEngine;
using Albevo.Net;

public class DestroyIt : MonoBehaviour
{
    [SerializeField]
    private GameObject image1;
    [SerializeField]
    private GameObject hide1;
    [SerializeField]
    private GameObject hide2;

    public void XiaoShi()
    {
        AudioData.playAudio("Button");
        // Unity's bool conversion is false for both a missing and a destroyed object.
        if (!image1)
        {
            Destroy(hide1);
            Destroy(hide2);
        }
        Destroy(gameObject);
    }

    public void XiaoShi2()
    {
        AudioData.playAudio("Button");
        Destroy(gameObject);
    }
}
