/*
 * Drives the menu and game screens by turning panel GameObjects from the Inspector on and off,
 * most often with a sound through AudioData. Game actions are passed on to CheckFinshed,
 * ScenesData, GameDataManager, AdShower and TalkingData. Other code reaches this object through a
 * static instance that is found on first use. Starting a game first asks ScenesData.CheckUnlock;
 * the first start skips CheckFinshed.createCurScene and later starts call it. Two static helpers
 * turn UI input off and on again through the EventSystem, and EnableInput depends on DisableInput
 * having run first.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Albevo;

public class MenuOrder : MonoBehaviour
{
    static MenuOrder instance=null;
    public static MenuOrder Instance
    {
        get
        {
            // Found once with FindObjectOfType and then cached; stays null if no MenuOrder is in
            // the scene.
            return instance != null ? instance : (instance = FindObjectOfType<MenuOrder>());
        }
    }
    [SerializeField]
    GameObject RankObj;
    [SerializeField]
    GameObject HelpMenuObj;
    [SerializeField]
    GameObject ContactMenuObj;
    [SerializeField]
    GameObject SelectSceneObj;
    [SerializeField]
    GameObject GameSceneObj;
    [SerializeField]
    GameObject MenuObj;
    [SerializeField]
    GameObject FinishSceneObj;
    [SerializeField]
    GameObject AllFinishScene;
    [SerializeField]
    GameObject FogObj;
    [SerializeField]
    Image successImage;    
    [SerializeField]
    CheckFinshed check;
    [SerializeField]
    GameDataManager gameDataManager;
    [SerializeField]
    GameObject[] SecondSelScenes;
    [SerializeField]
    GameObject SelectStartImg;
    [SerializeField]
    SoundControl soundControl;
    [SerializeField]
    GameObject effectObj;
    [SerializeField]
    GameObject AiIntroduce;

    [SerializeField]
    GameObject unlockMenu;

    /// <summary>
    /// Cleared by the first newGameScene call, so only later calls rebuild the scene through check.
    /// </summary>
    bool isFirstCreate = true;

    public void NoAi()
    {
        // Marks the AI introduction as seen and saves that before hiding the panel.
        GameDataManager.data.firstUseAi = true;
        gameDataManager.Save();
        AiIntroduce.SetActive(false);
    }

    public void LoadScene(int sceneIndex)
    {
        // Turns off the Button on this same GameObject so a second press cannot start another load
        // while the async load is running.
        GetComponent<Button>().interactable = false;
        AudioData.playAudio("PlayGame");
        effectObj.SetActive(true);
        SceneManager.LoadSceneAsync(sceneIndex);
    }

    public void ShowContact()
    {
        AudioData.playAudio("Button");
        ContactMenuObj.SetActive(true);
    }
    //显示排行榜
    public void ShowRank()
    {
        AudioData.playAudio("Button");
        RankObj.SetActive(true);
        
        
        TalkingData.Instance.OnSeeRank();
        
    }

    public void ShowHelpMenu()
    {
        AudioData.playAudio("Button");
        HelpMenuObj.SetActive(true);        
    }

    //显示开始选择界面
    public void ShowSelectScene()
    {
        // Each opening of scene select counts once toward AdShower; restart counts as well.
        AdShower.CountOne();
        AudioData.playAudio("Button");
        SelectSceneObj.SetActive(true);
    }
    //显示二级界面选择
    public void ShowSecondSelectScene(int selIndex)
    {
        AudioData.playAudio("Restart");
        SecondSelScenes[selIndex].SetActive(true);
    }
    //显示游戏界面
    public void ShowGameScene()
    {
        GameSceneObj.SetActive(true);
        // After the panel is active, the success image and the rotate setting are refreshed for
        // the current scene; ShowGameScene_FinishScene reopens the panel without this refresh.
        GameSceneObj.GetComponent<ProgressEnable>().CheckActive();

        successImage.sprite = ScenesData.getSceneImage();
        GetComponent<ScenesData>().getRotateEnable();
    }
    //从结束界面进入继续游戏的时候有一个声音播放
    public void ShowGameScene_FinishScene()
    {
        AudioData.playAudio("Menu_SoundOpen");
        GameSceneObj.SetActive(true);
        GameSceneObj.GetComponent<ProgressEnable>().CheckActive();
    }
    //显示菜单界面
    public void ShowMenu()
    {
        MenuObj.SetActive(true);
        AudioData.playAudio("Menu_SoundOpen");
        
        soundControl.sureTheSame();  //确保声音图片与实现方法统一
    }
    /// <summary>
    /// 显示解锁菜单
    /// </summary>
    public void ShowUnlockMenu()
    {
        // Showing and hiding the unlock menu both play the same "Menu_SoundOpen" sound.
        unlockMenu.SetActive(true);
        AudioData.playAudio("Menu_SoundOpen");
    }
    /// <summary>
    /// 隐藏解锁菜单
    /// </summary>
    public void HideUnlockMenu()
    {
        unlockMenu.SetActive(false);
        AudioData.playAudio("Menu_SoundOpen");
    }

    //显示过关界面
    public void ShowFinishScene()
    {
        FinishSceneObj.SetActive(true);
    }
    //隐藏过关界面
    public void HideFinishScene()
    {
        FinishSceneObj.SetActive(false);
    }

    //创建一个全新的游戏界面
    public void newGameScene()
    {

        // A locked scene gives only the plain button sound and opens nothing.
        if (!ScenesData.CheckUnlock())
        {
            AudioData.playAudio("Button");
            return;
        }
        AudioData.playAudio("GameStart");
        if (isFirstCreate)
        {
            isFirstCreate = false;
        }
        else
        {
            check.createCurScene();
        }
        ShowGameScene();
    }

    public void restart()
    {
        AdShower.CountOne();
        // The exit is reported as "Restart" before newOneScene rebuilds the board.
        TalkingData.Instance.OnSceneExit("Restart");

        AudioData.playAudio("Restart");
        check.newOneScene();
        ShowGameScene();
    }

    public void ShowAllFinishScene()
    {
        AllFinishScene.SetActive(true);
    }

    /// <summary>
    /// Plays only the button sound, for controls that have no action.
    /// </summary>
    public void ShowNothing()
    {
        AudioData.playAudio("Button");
    }

    //--------------------------

    static EventSystem currentEventSystem;


    /// <summary>
    /// 禁用系统输入
    /// </summary>
    public static void DisableInput()
    {
        if (currentEventSystem == null)
        {
            // Cached on the first call only; later calls turn off that same EventSystem even if
            // EventSystem.current has changed.
            currentEventSystem = EventSystem.current;
        }
        currentEventSystem.enabled = false;
    }
    /// <summary>
    /// 启用系统输入
    /// </summary>
    public static void EnableInput()
    {
        // Uses the EventSystem that DisableInput cached, so DisableInput must have run first.
        currentEventSystem.enabled = true;
    }

}
