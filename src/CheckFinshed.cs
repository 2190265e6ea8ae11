/*
 * Runs the level loop: it detects when the player's board matches the target board, shows the
 * finish menu and moves on to the next level. Update compares curSA and finalSA each frame until
 * they match. After that, isFinish stops further checks and the shared rotation style is set to
 * NOTHING so ball clicks do nothing. OnFinishOneScene blocks input for one second, then shows the
 * finish menu. NextLevel checks that the level is unlocked, and OnNextLevel fades the success
 * image before createNextScene advances the indices in ScenesData. reset must run whenever a board
 * is loaded, or Update stays idle.
 */
using Albevo;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CheckFinshed : MonoBehaviour
{
    
    public Sixangles finalSA;
    public Sixangles curSA;
    public ScenesData scenesData;

    private bool isFinish;
    [SerializeField]
    private MenuOrder menuOrder;
    [SerializeField]
    private Image successImage;

    [SerializeField]
    private GameObject TeachText;
    [SerializeField]
    private float alphaTime = 1f;
    /// <summary>
    /// The target board reads the file for index 0 and the player board the file for index -1.
    /// Every later restart call uses the same two indices.
    /// </summary>
    private void Awake()
    {
        finalSA.txtName = ScenesData.indexToFilename(0);
        curSA.txtName = ScenesData.indexToFilename(-1);
    }


    private void Update()
    {
        if(isFinish){
            return;
        }
        // The comparison uses strings, so the boards count as solved when their ToString outputs
        // are identical.
        isFinish = IsSceneFinish();
        if(isFinish){
            ButtonListening.rotateStyle = Sixangles.RotateStyle.NOTHING;
            AudioData.playAudio("Congratulation");
            StartCoroutine(OnFinishOneScene());    
        }
    }

    bool IsSceneFinish()
    {
        return curSA.ToString() == finalSA.ToString();
    }
			
    
	/// <summary>
	/// 成功固定时间后自动进入结束菜单
	/// </summary>
	/// <returns>The finish one scene.</returns>

    public IEnumerator OnFinishOneScene(){
		MenuOrder.DisableInput();
		UnlockNextScene();	
		
        yield return new WaitForSeconds(1f);
        menuOrder.ShowFinishScene();
		MenuOrder.EnableInput();
	}


    //加载时动画
    IEnumerator OnNextLevel(){      
        MenuOrder.DisableInput();        
        menuOrder.ShowGameScene();
        successImage.CrossFadeAlpha(0, alphaTime, false);
        // The wait matches the fade length, so the board is rebuilt only after the fade-out ends.
        // createNextScene then fades the image back to full alpha.
        yield return new WaitForSeconds(alphaTime);
        createNextScene();
		MenuOrder.EnableInput();
    }

    public void NextLevel()
    {
		// If GameProgress reports the current scene index as not playable, the unlock menu is
		// shown and the level does not advance.
		if(GameProgress.CheckCanPlay(ScenesData.GetSceneIndex()) == false) {
			this.menuOrder.ShowUnlockMenu();
			return ;
		}
        menuOrder.HideFinishScene();
        AudioData.playAudio("GameStart");
        StartCoroutine(OnNextLevel());
    }

    private void reset() {
        isFinish = false;
        ButtonListening.rotateStyle = Sixangles.RotateStyle.LEFT;
    }

    public void newOneScene() {
        // Rebuilds only the player's board. The target board is left unchanged.
        curSA.restart_changeColor(ScenesData.indexToFilename(-1));
        reset();
        menuOrder.ShowGameScene();
		TalkingData.OnSceneStart(ScenesData.GetSceneIndex());
    }

	/// <summary>
	/// 在开始菜单后初始化
	/// </summary>
    public void createCurScene()
    {
        curSA.restart(ScenesData.indexToFilename(-1));
		finalSA.restart(ScenesData.indexToFilename(0));        
        reset();
        menuOrder.ShowGameScene();
    }


    public void createNextScene()
    {
        successImage.CrossFadeAlpha(1, alphaTime, false);
        AudioData.playAudio("SceneSwitch");
        int smallIndex = ScenesData.curSmallIndex;
        int bigIndex = ScenesData.curBigIndex;
        // If scenesData is null, the indices stay the same, but the scene start is still reported
        // and the game scene is shown.
        if (scenesData != null) { 
            // Example: with a group length of 13 and curSmallIndex 12, 13 < 13 fails, so the next
            // group starts. Inside a group, the player board only has its steps cleared and the
            // target board is reloaded.
            if(smallIndex + 1 < scenesData[bigIndex].Length)
            {
                ScenesData.curSmallIndex += 1;

                curSA.clearSteps();
                finalSA.restart_changeColor(ScenesData.indexToFilename(0));                
                reset();
            }else{
                ScenesData.curBigIndex += 1;
                // Past the last group, the all-finished menu is shown and the method returns
                // before reporting a scene start. curBigIndex is left one past the end.
                if (ScenesData.curBigIndex < scenesData.Lenght)
                {
                    ScenesData.curSmallIndex = 1;
                    curSA.restart(ScenesData.indexToFilename(-1));
                    finalSA.restart(ScenesData.indexToFilename(0));
                    reset();
                }else{
                    menuOrder.ShowAllFinishScene();
                    return;
                }
            }
        }
		TalkingData.OnSceneStart(ScenesData.GetSceneIndex());
        menuOrder.ShowGameScene();
    }
    private void UnlockNextScene() {
    }

    //Test
    public void cheat_nextScene()
    {
        AudioData.playAudio("Congratulation");
        createNextScene();
    }
}
