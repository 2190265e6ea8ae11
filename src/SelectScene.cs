/*
 * Links a stage scroll list to a preview image. Start builds the list from ScenesData, and Update
 * swaps the sprite whenever the list's current index changes. Each time the object is enabled, the
 * list eases to the stored progress.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SelectScene : MonoBehaviour
{
    [SerializeField]
    ScrollScript bigScroll;
    [SerializeField]
    Image buttonImg;
    ScenesData scenesData;
    int preBig = -1;
    int preSmall = -1;

    void Start()
    {
        scenesData = FindObjectOfType<ScenesData>();
        bigScroll.setDivValue(scenesData.Lenght - 1);
        Debug.Log(ScenesData.curBigIndex);
        Debug.Log(scenesData[ScenesData.curBigIndex].Length - 1);
        preBig = bigScroll.CurIndex;
        buttonImg.sprite = ScenesData.getSceneImage();
    }

    void Update()
    {
        // The >= 0 test skips the -1 that means the list has no layout yet.
        if (bigScroll.CurIndex != preBig && bigScroll.CurIndex >= 0)
        {
            preBig = bigScroll.CurIndex;
            buttonImg.sprite = scenesData.showOneScene(preBig, 1);
        }
    }

    void OnEnable()
    {
        Debug.LogFormat("b{0},s{1}",ScenesData.curBigIndex,ScenesData.curSmallIndex);
        StartCoroutine(LerpToCurProgress(ScenesData.curBigIndex, ScenesData.curSmallIndex));
    }
    IEnumerator LerpToCurProgress(int b, int s)
    {
        // Waits a frame, so Start has built the divisions before the first enable lerps to them.
        yield return null;
        // b is treated as 1-based: LerpTo takes the 0-based division, and the loop waits for the
        // 1-based CurIndex, so b = 3 eases to division 2.
        bigScroll.LerpTo(b - 1); 
        while (bigScroll.CurIndex != b)
        {
            yield return null;
        }
    }
}
