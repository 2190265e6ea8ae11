/*
 * Drives a snapping scroll list of numbered stage labels. setDivValue computes evenly spaced snap
 * points in scrollbar space, rescales the content so its overflow grows with the stage count, and
 * spawns one label per stage. Every frame, showCurScene hides the label nearest the scrollbar
 * value and pushes the labels on either side of it apart. LerpTo and OnRelease pass a snap point
 * to lerpToValue, whose coroutine eases the scrollbar there and then sends OnDivision. curIndex is
 * 1-based, with -1 meaning no selection, while index is 0-based.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScrollScript : MonoBehaviour
{
	[SerializeField]
	private GameObject[] numPrefabs;
	/// <summary>
	/// Labels in stage order; numbers[k] belongs to 1-based index k + 1, so it must hold as many
	/// entries as divValues.
	/// </summary>
	private GameObject[] numbers;
	[SerializeField]
	private RectTransform
		content;
    [SerializeField]
    private RectTransform
		maskTran;
	[SerializeField]
	private Scrollbar
		scrollBar;
	/// <summary>
	/// The running ease, kept so that a drag or a new target can stop it before another ease writes
	/// the scrollbar.
	/// </summary>
	private Coroutine
		curIE;
	private float
		targetValue;
	[SerializeField]
	private float
		lerpSpeed = 10;
	[SerializeField]
	private float
		divDis = 10;
	[SerializeField]
	private float
		midDis = 20;
	/// <summary>
	/// Snap points in scrollbar space, one per stage; the nearest-point searches rely on them being
	/// ascending and non-empty.
	/// </summary>
	[SerializeField]
	private float[]
		divValues;
	private int
		curIndex = -1;
	public int CurIndex {
		get {
			return curIndex;
		}
	}
	[SerializeField]
	private float
		headDiv;
	[SerializeField]
	private float
		endDiv;
	[SerializeField]
	private bool
		isHorizon = true;

	/// <summary>
	/// Scaled content length minus mask length at the starting scale; setDivValue treats it as the
	/// overflow for divDis + 1 stages.
	/// </summary>
	private float saveRegionSize;
	/// <summary>
	/// 0-based snap target, set by LerpTo and getDivValue and sent with OnDivision.
	/// </summary>
	private int index;


	private string dirPath = "Prefabs/ScenesNumber/";

    void Awake()
    {
		if (isHorizon) {
			saveRegionSize = content.rect.width * content.transform.localScale.x - maskTran.rect.width;
		} else {
			saveRegionSize = content.rect.height * content.transform.localScale.y - maskTran.rect.height;
		}
    }

	void Update ()
	{
		showCurScene ();
	}

	void OnBeginDragging ()
	{
		// Stopping the ease leaves the scrollbar wherever other input puts it until the next snap.
		if (curIE != null)
			StopCoroutine (curIE);
	}


	void OnDragging ()
	{
	}

	void OnRelease ()
	{
		lerpToValue (getDivValue (scrollBar.value));
	}

	public void LerpTo (int divIndex)
	{
		// Out-of-range indices are ignored and no ease starts.
		if (divIndex >= 0 && divIndex < divValues.Length) {
			index = divIndex;
			lerpToValue (divValues [divIndex]);
		}
	}

	/// <summary>
	/// Returns the snap point nearest curValue and stores its 0-based position in index. Values
	/// outside the range clamp to the first or last point, and an exact midpoint goes to the upper
	/// point. With points 0.1, 0.3 and 0.5, the value 0.35 gives 0.3 (index 1) and 0.4 gives 0.5
	/// (index 2).
	/// </summary>
	float getDivValue (float curValue)
	{
		if (curValue < divValues [0]) {
			index = 0;
			return divValues [0];
		}
		if (curValue >= divValues [divValues.Length - 1]) {
			index = divValues.Length - 1;
			return divValues [divValues.Length - 1];
		}
		for (int i = 0; i < divValues.Length - 1; i++) {
			if (divValues [i] <= curValue && curValue <= divValues [i + 1]) {
				if (curValue - divValues [i] < divValues [i + 1] - curValue) {
					index = i;
					return divValues [i];
				} else {
					index = i + 1;
					return divValues [i + 1];
				}
			}
		}	
		return divValues [0];
	}

	/// <summary>
	/// Uses the same nearest-point rule as getDivValue but returns the 1-based position and changes
	/// no state, so 0.35 against 0.1, 0.3 and 0.5 gives 2.
	/// </summary>
	int getIndex (float curValue)
	{
		if (curValue < divValues [0]) {
			return 1;
		}
		if (curValue >= divValues [divValues.Length - 1]) {
			return divValues.Length;
		}
		for (int i = 0; i < divValues.Length - 1; i++) {
			if (divValues [i] <= curValue && curValue <= divValues [i + 1]) {
				if (curValue - divValues [i] < divValues [i + 1] - curValue) {
					return i + 1;
				} else {
					return i + 2;
				}
			}
		}	
		return 1;
	}


	/// <summary>
	/// Needs saveRegionSize from Awake. The returned array is the new divValues itself.
	/// </summary>
	public float[] setDivValue (int divNum)
	{
		divValues = setDivValue (headDiv, endDiv, divNum);
		// Destroying the old labels and resetting curIndex makes showCurScene lay the new ones out
		// through moveTwoSides.
		if (numbers != null) {
			for (int i = 0; i < numbers.Length; i++) {
				Destroy (numbers [i]);
			}
			curIndex = -1;
		}
		//Render
		if (isHorizon) {
			// divDis is a float, so the division is not integer division. With saveRegionSize
			// 1000, divDis 10 and 6 stages, the overflow is 500; adding a 500 mask and dividing by
			// a 1500 content width gives a scale of about 0.667.
			float myWidth = ((saveRegionSize) * ((divNum - 1) / divDis) + maskTran.rect.width) / content.rect.width;
			content.transform.localScale = new Vector3 (myWidth, 1, 1);
		} else {
			float myheight = ((saveRegionSize) * ((divNum - 1) / divDis) + maskTran.rect.height) / content.rect.height;
			content.transform.localScale = new Vector3 (1, myheight, 1);
		}
		instNumber (divNum);
		// At the first point, getDivValue sets index to 0 and showCurScene hides the first label.
		scrollBar.value = divValues [0];
		getDivValue (scrollBar.value);
		showCurScene ();
		if (isHorizon) {
			content.transform.position = transform.position + new Vector3 ((content.rect.width * content.transform.localScale.x - maskTran.rect.width) / 2, 0);
		} else {
			content.transform.position = transform.position + new Vector3 (0, (content.rect.height * content.transform.localScale.y - maskTran.rect.height) / 2);
		}
		return divValues;
	}



	void instNumber (int divNum)
	{
		string dirName = "BigScene";
		if (isHorizon) {
			dirName = "BigScene";
		} else {
			dirName = "SmallScene";
		}
		// A single stage sits at the content centre, because the spacing below divides by divNum -
		// 1.
		if (divNum == 1) {
			numbers = new GameObject[1];
			GameObject pre = Resources.Load (dirPath + dirName) as GameObject;
			numbers [0] = Instantiate (pre, content.transform.position, pre.transform.rotation);
			numbers [0].transform.parent = content.transform;
			numbers [0].GetComponentInChildren<Text> ().text = ScrollScript.getNumberString (1, isHorizon);
			return;
		}
		// Labels spread evenly across the scaled overflow, centred on the content. For example, an
		// overflow of 500 with 6 stages gives a spacing of 100 and offsets from -250 to 250.
		Vector3 dis = ((isHorizon) ? (makeV3_xory (content.rect.width * content.transform.localScale.x - maskTran.rect.width)) : (makeV3_xory (content.rect.height * content.transform.localScale.y - maskTran.rect.height)));
		Vector3 oneDis = dis / (divNum - 1);
		numbers = new GameObject[divNum];
		for (int i = 0; i < divNum; i++) {
			GameObject pre = Resources.Load (dirPath + dirName) as GameObject;
			Vector3 pos = content.transform.position + oneDis * i - dis / 2;
			numbers [i] = Instantiate (pre, pos, pre.transform.rotation);
			// Setting transform.parent keeps the world position that was just computed.
			numbers [i].transform.parent = content.transform;
			numbers [i].GetComponentInChildren<Text> ().text = getNumberString (i + 1, isHorizon);
		}
	}

	float[] setDivValue (float headD, float endD, int dNum)
	{
		float[] divValues = new float[dNum];
		for (int i = 0; i < dNum; i++) {
			// Spreads dNum values evenly from headD to 1 - endD. For example, head 0.1, end 0.1
			// and 5 stages give 0.1, 0.3, 0.5, 0.7, 0.9. A single stage gets headD.
			divValues [i] = i * (1 - endD - headD) / Mathf.Max (dNum - 1, 1) + headD;
		}
		return divValues;
	}


	/// <summary>
	/// Stopping the previous ease first keeps only one coroutine writing scrollbar.value.
	/// </summary>
	void lerpToValue (float value)
	{
		targetValue = value;
		if (curIE != null)
			StopCoroutine (curIE);
		curIE = StartCoroutine (lerpTo ());
	}

	IEnumerator lerpTo ()
	{
		// Each frame closes the fraction deltaTime * lerpSpeed of the remaining gap, about 1/6 at
		// 60 fps with a speed of 10, so the motion slows near the target; Mathf.Lerp clamps that
		// fraction to 1.
		while (Mathf.Abs (scrollBar.value - targetValue) > 0.001f) {
			scrollBar.value = Mathf.Lerp (scrollBar.value, targetValue, Time.deltaTime * lerpSpeed);
			yield return null;
		}
		// Lands exactly once the value is within 0.001. DontRequireReceiver avoids an error when
		// no component handles OnDivision.
		scrollBar.value = targetValue;
		SendMessage ("OnDivision", index, SendMessageOptions.DontRequireReceiver);
		yield return null;
	}

	/// <summary>
	/// Keeps the labels offset by -midDis before the current one, 0 for the hidden current one and
	/// +midDis after it; the sound plays only when the nearest index changes.
	/// </summary>
	void showCurScene ()
	{
		int nextIndex = getIndex (scrollBar.value);
		if (nextIndex == curIndex)
			return;
        AudioData.playAudio("SelectScene");
		if (curIndex != -1) {
			numbers [curIndex - 1].SetActive (true);
			// Going from 2 to 4, label 4 moves from +midDis to 0, labels 2 and 3 move back twice
			// (from 0 and +midDis to -2 and -1 midDis), and label 2 then steps forward to -midDis.
			if (nextIndex > curIndex) {
				moveLeft (numbers [nextIndex - 1]);
				moveLeft (curIndex - 1, nextIndex - 1);
				moveRight (numbers [curIndex - 1]);
			} else {
				// This mirrors the forward case: the new label steps forward once, the labels
				// after it up to the old one step forward twice, and the old one steps back to
				// +midDis.
				moveRight (numbers [nextIndex - 1]);
				moveRight (nextIndex, curIndex);
				moveLeft (numbers [curIndex - 1]);
			}
		} else {
			moveTwoSides (nextIndex);    
		}
		curIndex = nextIndex;
		numbers [curIndex - 1].SetActive (false);
	}

	void moveTwoSides (int firstIndex)
	{
		// On the first layout, only the labels on either side of the current one move; the current
		// label keeps offset 0.
		for (int i = 0; i < firstIndex - 1; i++) {
			moveLeft (numbers [i]);
		}
		for (int i = firstIndex; i < numbers.Length; i++) {
			moveRight (numbers [i]);
		}
	}

	void moveLeft (int min, int max)
	{
		// Each label in [min, max) moves twice, crossing the gap from one side to the other.
		for (int i = min; i < max; i++) {
			moveLeft (numbers [i]);
			moveLeft (numbers [i]);
		}
	}

	void moveRight (int min, int max)
	{
		for (int i = min; i < max; i++) {
			moveRight (numbers [i]);
			moveRight (numbers [i]);
		}
	}

	void moveLeft (GameObject target)
	{
		target.transform.position -= makeV3_xory (midDis);
	}

	void moveRight (GameObject target)
	{
		target.transform.position += makeV3_xory (midDis);
	}

	Vector3 makeV3_xory (float xory)
	{
		if (isHorizon) {
			return new Vector3 (xory, 0, 0);
		} else {
			return new Vector3 (0, xory, 0);
		}
	}

	/// <summary>
	/// The horizontal form writes one X per full ten and Roman numerals for the rest, so 23 gives
	/// XXIII and 20 gives XX; the other form uses plain digits.
	/// </summary>
	static public string getNumberString (int num, bool bigOrSmall)
	{
		if (bigOrSmall) {
			string numStr = string.Empty;
			while (num / 10 > 0) {
				numStr += "X";
				num -= 10;
			}
			numStr += numToRoman (num);
			return numStr;
		} else {
			return num.ToString ();
		}
	}

	static public string numToRoman (int num)
	{
		// Only 1 to 10 map to numerals; 0 and any other value return an empty string.
		switch (num) {
		case 0:
			return string.Empty;
		case 1:
			return "I";
		case 2:
			return "II";
		case 3:
			return "III";
		case 4:
			return "IV";
		case 5:
			return "V";
		case 6:
			return "VI";
		case 7:
			return "VII";
		case 8:
			return "VIII";
		case 9:
			return "IX";
		case 10:
			return "X";
		default:
			return string.Empty;
		}
	}
}
