/*
 * Fits the orthographic main camera to this RectTransform after screen size changes. Each frame
 * until fitted, it projects the point at half the rect's width and height to the screen. It scales
 * the camera size by the larger normalized coordinate and stretches the background on the other
 * axis.
 */
using UnityEngine;

public class SizeFitScene : MonoBehaviour
{
    float width;
    float height;
    RectTransform rectTran;
    [SerializeField] RectTransform backGround;

    bool isFit;

    void Awake () 
    {
        rectTran = this.GetComponent<RectTransform>();

        width = Screen.width;
        height = Screen.width;
	}

	// Update is called once per frame
	void Update () 
    {
        if (width != Screen.width || height != Screen.height)
        {
            isFit = false;
        }
        if (!isFit)
        {
            Vector3 targetPosNormalized = Camera.main.WorldToScreenPoint(new Vector3(rectTran.rect.width / 2, rectTran.rect.height / 2));
            // Maps screen pixels to -1 through 1. An x at 90% of the width gives 0.8, which scales
            // the orthographic size to 80%; fitting repeats until the factor is within 1e-6 of 1.
            float _x = targetPosNormalized.x / Screen.width * 2 - 1;
            float _y = targetPosNormalized.y / Screen.height * 2 - 1;

            if (_x < _y)
            {
                Camera.main.orthographicSize *= _y;
                if (Mathf.Abs(1 - _y) < 1E-6)
                {
                    isFit = true;
                }
                backGround.localScale = new Vector3(_y / _x, 1, 1);
            }
            else
            {
                Camera.main.orthographicSize *= _x;
                if (Mathf.Abs(1 - _x) < 1E-6)
                {
                    isFit = true;
                }
                backGround.localScale = new Vector3(1, _x / _y, 1);
            }

            width = Screen.width;
            height = Screen.height;
        }
	}

}
