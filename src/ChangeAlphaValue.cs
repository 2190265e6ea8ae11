/*
 * Pulses a text's transparency: each frame the alpha falls by 0.02 until it reaches 0, then rises
 * by 0.02 until it reaches 1, repeating about every 100 frames.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeAlphaValue : MonoBehaviour {

	[SerializeField]
	private Text noticeText;

	private Color color;
	private bool change;

	void Start () {

		color = noticeText.color;

	}
	
	void Update () {
		
		//to reduce
		if (change == false) {
			color.a -= 0.02f;
			noticeText.color = color;
			if (color.a <= 0) {
				change = true;
			}
		}
	
		if (change == true) {
			color.a += 0.02f;
			noticeText.color = color;
			if (color.a >= 1) {
				change = false;
			}
		}

	}
}
