/*
 * Spawns a particle effect for a rotation at a target's position. RIGHT and LEFT each have their
 * own prefab, and any other style uses the opposite-color prefab. The spawned object keeps its
 * prefab's rotation, becomes a sibling of the target and is reset to unit local scale. A
 * serialized switch turns spawning off entirely.
 */
using UnityEngine;
using Albevo;

/// <summary>
/// 旋转特效类
/// </summary>
public class RotateEffect : MonoBehaviour
{
	//向右旋转特效物体
	[SerializeField]
	private GameObject rightPrefab;
	//向左旋转特效物体
	[SerializeField]
	private GameObject leftPrefab;
	//总变色特效物体
	[SerializeField]
	private GameObject oppositePrefab;
	//测试是否进行旋转
	[SerializeField]
	private bool isRotate = true;

	public void createRotateEffect (Transform target , Sixangles.RotateStyle rotateStyle){
		if (!isRotate)
		{
			return;
		}
		GameObject effect;
		//根据不同的旋转类型创建不同的粒子效果
		switch (rotateStyle)
		{
			case Sixangles.RotateStyle.RIGHT:
				effect = Instantiate(rightPrefab, target.position,rightPrefab.transform.rotation);
				// SetParent keeps world scale by default, so the local scale is forced back to 1
				// in the parent's space.
				effect.transform.SetParent(target.parent);
				effect.transform.localScale = new Vector3(1,1,1);
				break;
			case Sixangles.RotateStyle.LEFT:
				effect = Instantiate(leftPrefab, target.position, leftPrefab.transform.rotation);
				effect.transform.SetParent(target.parent);
				effect.transform.localScale = new Vector3(1, 1, 1);
				break;
			default:
				effect = Instantiate(oppositePrefab, target.position, oppositePrefab.transform.rotation);
				effect.transform.SetParent(target.parent);
				effect.transform.localScale = new Vector3(1, 1, 1);
				break;
		}
	}
}
