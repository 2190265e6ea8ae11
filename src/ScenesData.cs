/*
 * Builds a catalogue of levels from resource text files named big-small and stores it as arrays
 * indexed by big and then small number. The current level is kept in static fields. Levels are
 * also addressed by one integer, big times 1000 plus small, which the static helpers split and
 * rebuild. Next and previous navigation walk the arrays with wrap-around. getRotateEnable reads a
 * per-level lock file to enable the rotate buttons and pick a default rotation. The star helpers
 * look a level's step data up in a separate text resource.
 */
using Albevo;
using Albevo.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ScenesData : MonoBehaviour
{
    [System.Serializable]
    public class BigScene
    {
        /// <summary>
        /// Indexed by small number; slot 0 and any missing numbers stay null.
        /// </summary>
        public SmallScene[] OneBigScene;
        public SmallScene this[int index]
        {
            get { return OneBigScene[index]; }
            set { OneBigScene[index] = value; }
        }
    }
    [System.Serializable]
    public class SmallScene
    {
        public int b;
        public int s;
        public string fileName;

        public SmallScene(int setB = -1, int setS = -1, string setName = "")
        {
            b = setB;
            s = setS;
            fileName = setName;
        }
    }

    [SerializeField]
    private GameObject showPrefab;
    [SerializeField]
    private BigScene[] scenesArray;

    public SmallScene[] this[int index]
    {
        get { return scenesArray[index].OneBigScene; }
        set
        {
            scenesArray[index] = new BigScene();
            scenesArray[index].OneBigScene = value;
        }
    }

    /// <summary>
    /// Counts slot 0, so valid big numbers run from 1 to Lenght - 1.
    /// </summary>
    public int Lenght
    {
        get { return scenesArray.Length; }
    }

    public const int BigSceneRate = 1000;
    public const string StarStepsPath = "Steps/Steps";


    private static ScenesData instance;
    public static ScenesData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<ScenesData>();
            }
            return instance;
        }
    }

    /// <summary>
    /// The current level, shared statically; Awake resets it to 1-1.
    /// </summary>
    public static int curBigIndex = 1;
    public static int curSmallIndex = 1;

    [SerializeField]
    private ButtonImage rightButton;
    [SerializeField]
    private ButtonImage oppositeButton;
    [SerializeField]
    private ButtonImage leftButton;

    private void Awake()
    {
        loadAllScenes();
        curBigIndex = 1;
        curSmallIndex = 1;
    }

   

    public Sprite showOneScene(int bigIndex, int smallIndex)
    {
        curBigIndex = bigIndex;
        curSmallIndex = smallIndex;
        TalkingData.OnSceneStart(GetSceneIndex());
        return getSceneImage();
    }



    private void loadAllScenes()
    {
        TextAsset[] textAssets = Resources.LoadAll<TextAsset>(SaveLayout.directory);
        // The largest small number seen per big number, used to size each inner array.
        Dictionary<int, int> dic = new Dictionary<int, int>();
        List<SmallScene> smallScenes = new List<SmallScene>();
        int b = 0, s;
        int max = 0;
        foreach (var item in textAssets)
        {
            // Names without two dash-separated integers are skipped. Extra parts after the second
            // are ignored, and a later file with the same pair overwrites the earlier one.
            string[] parts = item.name.Split('-');
            if (parts.Length < 2)
            {
                continue;
            }
            if (!int.TryParse(parts[0], out b) ||
                !int.TryParse(parts[1], out s))
            {
                continue;
            }
            if (dic.ContainsKey(b))
            {
                if (dic[b] < s)
                {
                    dic[b] = s;
                }
            }
            else
            {
                dic.Add(b, s);
            }
            smallScenes.Add(new SmallScene(b, s, item.name));
            if (b > max)
            {
                max = b;
            }
        }

        // For example, files 1-1, 1-2 and 2-1 give three big slots, a length-3 array for big 1 and
        // a length-2 array for big 2.
        scenesArray = new BigScene[max + 1];
        foreach (int key in dic.Keys)
        {
            this[key] = new SmallScene[dic[key]+1];
        }
        foreach (var item in smallScenes)
        {
            this[item.b][item.s] = item;
        }
    }

    /// <summary>
    /// diffSmallIndex shifts only the small number and never crosses into another big; at 2-5 with
    /// 1 it yields 2-6.
    /// </summary>
    public static string indexToFilename(int diffSmallIndex = 0)
    {
        return curBigIndex + "-" + (curSmallIndex + diffSmallIndex);
    }

    public static Sprite getSceneImage()
    {
        // Levels that cannot be played yet show the shared Lock sprite instead of their own
        // picture.
        if (GameProgress.CheckCanPlay(GetSceneIndex()))
        {
            return Resources.Load<Sprite>("ScenesImage/" + indexToFilename());
        }
        
        return Resources.Load<Sprite>("ScenesImage/Lock");
    }

    public static void GetNextScene(ref int big, ref int small)
    {
        // Past the last small number of a big, this moves to small 1 of the next big. A big of 0
        // or less restarts from 1-1, and running past the last big wraps to 1-1. For example, with
        // big 1 holding smalls 1 and 2 and big 2 holding 1, 1-2 goes to 2-1 and 2-1 wraps to 1-1.
        small++;
        if (big < Instance.Lenght)
        {
            if (big <= 0 || small >= Instance.scenesArray[big].OneBigScene.Length)
            {
                big = (big <= 0 ? 1 : big + 1);
                small = 1;
            }
        }
        if (big >= Instance.Lenght)
        {
            big = small = 1;
        }
    }

    public static int GetNextScene(int curSceneIndex)
    {
        // For example, 2005 splits into big 2 and small 5.
        int big = curSceneIndex / BigSceneRate;
        int small = curSceneIndex % BigSceneRate;
        GetNextScene(ref big, ref small);

        return big * BigSceneRate + small;
    }


    public static void GetPreScene(ref int big, ref int small)
    {
        small--;
        // Before small 1, this moves to the last small of the previous big, wrapping from big 1 to
        // the last big; that big's array must exist.
        if (small < 1)
        {
            big--;
            if (big < 1)
            {
                big = Instance.Lenght - 1;
            }
            small = Instance.scenesArray[big].OneBigScene.Length - 1;
        }
    }

    public static int GetPreScene(int curSceneIndex)
    {
        int big = curSceneIndex / BigSceneRate;
        int small = curSceneIndex % BigSceneRate;
        GetPreScene(ref big, ref small);

        return big * BigSceneRate + small;
    }

    public void getRotateEnable()
    {
        // Without a lock file, all three rotations are allowed.
        TextAsset text = Resources.Load<TextAsset>("Lock/" + indexToFilename());
        if (text == null)
        {
            leftButton.enabled = oppositeButton.enabled = rightButton.enabled = true;
            return;
        }
        string[] altNums = text.text.Split('-');
        if (altNums.Length < 4)
        {
            Debug.LogError("Lock file error");
        }
        // Fields 0 to 2 enable right, opposite and left in that order, and only the exact text 1
        // enables a button.
        rightButton.enabled = altNums[0] == "1";
        oppositeButton.enabled = altNums[1] == "1";
        leftButton.enabled = altNums[2] == "1";

        // The default rotation prefers left, then opposite, then right, or none when all are
        // disabled.
        if (leftButton.enabled)
        {
            ButtonListening.rotateStyle = Sixangles.RotateStyle.LEFT;
        }
        else if (oppositeButton.enabled)
        {
            ButtonListening.rotateStyle = Sixangles.RotateStyle.OPPOSITE;
        }
        else if (rightButton.enabled)
        {
            ButtonListening.rotateStyle = Sixangles.RotateStyle.RIGHT;
        }
        else
        {
            ButtonListening.rotateStyle = Sixangles.RotateStyle.NOTHING;
        }
    }

    /// <summary>
    /// 检查当前难度是否可以游玩
    /// </summary>
    public static bool CheckUnlock()
    {
        return GameProgress.CheckCanPlay(GetSceneIndex());
    }

    public static int GetSceneIndex()
    {
        return BigSceneRate * curBigIndex + curSmallIndex;
    }

    public static int GetBigFrom(int sceneIndex)
    {
        return sceneIndex / BigSceneRate;
    }

    public static int GetSmallFrom(int sceneIndex)
    {
        return sceneIndex % BigSceneRate;
    }

    public static int CheckSceneStar(int sceneIndexChecked, int stepChecked)
    {
        return CheckSceneStar(GetBigFrom(sceneIndexChecked), GetSmallFrom(sceneIndexChecked), stepChecked);
    }

    public static int CheckSceneStar(int big, int small, int stepChecked)
    {
        // The level's SceneStep maps stepChecked to an index, which FinishScene.DecideStar turns
        // into the returned value.
        return Albevo.Data.FinishScene.DecideStar(GetSceneStep(big, small).GetIndex(stepChecked));
    }

    public static int GetMinStep(int big, int small)
    {
        return GetSceneStep(big, small).StepsNum[0];
    }

    private static SceneStep GetSceneStep(int big, int small)
    {
        // Reloads and rescans the whole Steps resource on each call and returns the first line
        // whose big and small numbers match. When none matches, it logs and returns null.
        TextAsset textAsset = Resources.Load<TextAsset>(StarStepsPath);
        string[] lines = textAsset.text.Split('\n');
        foreach (string line in lines)
        {
            string[] elements = line.Split('-');
            SceneStep sceneStep = new SceneStep(elements);

            if (sceneStep.BigScene == big && sceneStep.SmallScene == small)
            {
                return sceneStep;
            }
        }

        Debug.LogError("??");
        return null;
    }

    public static List<string> GetAllSceneName()
    {
        List<string> fileNames = new List<string>();
        Instance.ForeachScene(item =>
        {
            // Entries with small number 0 are left out of all three lists.
            if (item.s != 0)
            {
                fileNames.Add(item.fileName);
            }
        });
        return fileNames;
    }

    public static List<string> GetAllSceneRomanName(string format = "{0}-{1}")
    {
        List<string> fileNames = new List<string>();
        Instance.ForeachScene(item =>
        {
            if (item.s != 0)
            {
                // {0} receives MyMathf.ToRomanNumerals of the big number and {1} the small number.
                fileNames.Add(string.Format(format, MyMathf.ToRomanNumerals(item.b), item.s));
            }
        });
        return fileNames;
    }

    public static List<int> GetAllSceneIndex()
    {
        List<int> sceneList = new List<int>();
        Instance.ForeachScene(item =>
        {
            if (item.s != 0)
            {
                sceneList.Add(item.b * BigSceneRate + item.s);
            }
        });
        return sceneList;
    }

    public void ForeachScene(System.Action<SmallScene> action)
    {
        // Reloads the catalogue from resources on every call and replaces scenesArray, then visits
        // levels in ascending big and small order.
        loadAllScenes();
        foreach (var bigScene in scenesArray)
        {
            if (bigScene == null || bigScene.OneBigScene == null)
            {
                continue;
            }
            foreach (var item in bigScene.OneBigScene)
            {
                // Inner arrays hold null entries where small indices are missing; those are skipped.
                if (item != null)
                {
                    action.Invoke(item);
                }
            }
        }
    }

    public static int ToSceneIndex(int big, int small)
    {
        return big * BigSceneRate + small;
    }
}
