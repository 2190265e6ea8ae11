/*
 * Shows or hides one circle object through two public methods.
 */
using UnityEngine;

/// <summary>
/// 开始教学动画函数
/// </summary>
public class TeachAnimatorFunction : MonoBehaviour
{

    [SerializeField]
    private GameObject circle;

    public void instCircle()
    {
        circle.SetActive(true);
    }

    public void setFalse()
    {
        circle.SetActive(false);
    }

}
