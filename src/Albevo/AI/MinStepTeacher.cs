/*
 * Gates the AI hint button for each scene. The first press ever shows an introduction and records
 * that it was seen. Later presses, made while no rotation is running, either open adMenu when the
 * current scene is not unlocked, or ask MinStepShower for one move and set UseAi. TagUseAI sets
 * the unlock flag, it is cleared when the scene index changes, and Update mirrors it into the
 * unlock animator and particles every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Albevo.AI
{
    public class MinStepTeacher : MonoBehaviour
    {
        /// <summary>
        /// Set after the AI plays a move, and cleared by Update whenever the board's StepsNum is 0.
        /// </summary>
        public static bool UseAi;
        static MinStepTeacher instance = null;
        [SerializeField] Sixangles curLayout;
        [SerializeField] GameObject AiIntroduce;
        [SerializeField] GameObject adMenu;
        bool sceneAIUnlock;
        [SerializeField] Animator aiUnlockedAnimator;
        [SerializeField] GameObject aiUnlockParticles;
        [SerializeField] MinStepShower minStepShower;

        int lastSceneIndex;

        public static MinStepTeacher Instance
        {
            get
            {
                return instance != null ? instance : (instance = FindObjectOfType<MinStepTeacher>());
            }
        }
        public void OnButtonClick()
        {
            // The introduction is shown only once; the flag is saved so later presses go straight
            // to the checks below.
            if (!GameDataManager.data.firstUseAi)
            {
                AiIntroduce.SetActive(true);
                GameDataManager.data.firstUseAi = true;
                GameDataManager.Instance.Save();
                AudioData.playAudio("Button");
                return;
            }
            if (curLayout.IsFinishRotate)
            {
                int nowSceneIndex = ScenesData.GetSceneIndex();
                // Recording the new scene index here is what lets a later TagUseAI call stick for
                // this scene.
                if (lastSceneIndex != nowSceneIndex)
                {
                    sceneAIUnlock = false;
                    lastSceneIndex = nowSceneIndex;
                }
                if (!sceneAIUnlock)
                {
                    adMenu.SetActive(true);
                    AudioData.playAudio("Button");
                    return;
                }
                minStepShower.RunOneStep();
                UseAi = true;
            }

        }

        public void TagUseAI()
        {
            sceneAIUnlock = true;
        }


        private void Awake()
        {
            instance = this;
        }
        private void Update()
        {
            // Update clears the flag every frame while lastSceneIndex differs from the current
            // scene. An unlock therefore lasts only after OnButtonClick has recorded the new
            // index, which it does before opening adMenu.
            if (lastSceneIndex != ScenesData.GetSceneIndex())
            {
                sceneAIUnlock = false;
            }
            if (curLayout.StepsNum == 0)
            {
                UseAi = false;
            }
            StartOrStopUnlockAnimator();
        }
        public void StartOrStopUnlockAnimator()
        {
            // The animator and particles are only touched when the stored bool differs from the
            // flag.
            if (aiUnlockedAnimator.GetBool("AIUnlock") != sceneAIUnlock)
            {
                aiUnlockedAnimator.SetBool("AIUnlock", sceneAIUnlock);
                aiUnlockParticles.SetActive(sceneAIUnlock);
            }
        }

        public void FastFlash()
        {
            aiUnlockedAnimator.SetTrigger("FastFlash");
        }


    }
}
