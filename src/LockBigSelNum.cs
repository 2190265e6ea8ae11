/*
 * When enabled, shows or hides the lock markers for the second and third chapter groups. Each
 * group unlocks once saved progress reaches its serialized threshold, and exactly one of its two
 * objects is active.
 */
using UnityEngine;

/// <summary>
/// 语言强制分块解锁
/// </summary>
public class LockBigSelNum : MonoBehaviour {

    [SerializeField]
    private GameObject lock2_true;
    [SerializeField]
    private GameObject lock2_false;
    [SerializeField]
    private GameObject lock3_true;
    [SerializeField]
    private GameObject lock3_false;

    [SerializeField]
    private int secondProgress = 8008;
    [SerializeField]
    private int thirdProgress = 12007;     

    private bool lock2 = true;
    private bool lock3 = true;

    void OnEnable()
    {
        // The comparison is strict, so progress equal to the threshold counts as unlocked.
        lock2 = Albevo.GameProgress.SceneIndex < secondProgress;
        lock3 = Albevo.GameProgress.SceneIndex < thirdProgress;
        lock2_true.SetActive(!lock2);
        lock2_false.SetActive(lock2);
        lock3_true.SetActive(!lock3);
        lock3_false.SetActive(lock3);
    }
}
