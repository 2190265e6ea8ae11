/*
 * Spins its object around a set axis each frame and destroys it after effectLastTime seconds,
 * optionally shrinking it toward zero along the way.
 */
using UnityEngine;
/// <summary>
/// 旋转特效类
/// </summary>
public class RotateEffectOnObj : MonoBehaviour {

	//是否需要不断缩小，使UI消失
	[SerializeField]
	private bool isShrink;
	//持续时间
	[SerializeField]
	private float effectLastTime = 1;
	//旋转速度
	[SerializeField]
	private float rotateSpeed = 100f;
	//设置旋转轴为z轴
	[SerializeField]
	private Vector3 axis = Vector3.forward;

	void Start(){
		//控制默认一段时间（effectLastTime）后自动销毁
		Destroy (gameObject, effectLastTime);
	}

	void Update ()
	{
		transform.Rotate (axis, rotateSpeed * Time.deltaTime);
		if (isShrink) {
			// Lerping by deltaTime/effectLastTime shrinks the object gradually, so it is still
			// above zero when destroyed.
			transform.localScale = Vector3.Lerp (transform.localScale, Vector3.zero, Time.deltaTime / effectLastTime);
		}
	}

}
