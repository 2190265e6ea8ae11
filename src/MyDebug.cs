/*
 * Wraps Debug.Log in a static Log method; the scene instance is also reachable through a lazily
 * found singleton, though Log does not need it.
 */
using UnityEngine;

/// <summary>
/// debug输出类
/// </summary>
public class MyDebug : MonoBehaviour
{
	static MyDebug instance;
	public static MyDebug Instance{
		get { return instance != null ? instance : (instance = FindObjectOfType<MyDebug> ()); }
	}

	void Awake(){
		instance = this;
	}
    /// <summary>
    /// 输出log用
    /// </summary>
    public static void Log(object obj)
    {
        Debug.Log(obj);
    }
}
