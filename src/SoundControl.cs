/*
 * Sound toggle for a menu button. The image variant flips sound through AudioData, records the new
 * state in the static soundStatus and the saved audioOpen flag, and swaps the sprite. The text
 * variant flips sound and relabels the button. sureTheSame reapplies the saved preference to both
 * the sprite and the audio.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundControl : MonoBehaviour 
{

    AudioListener soundListener;
    Image img;
    Text text;

    [SerializeField]
    Sprite normalSprite;
    [SerializeField]
    Sprite disabledSprite;
    [SerializeField]
    string preText = "声音：";

    /// <summary>
    /// Static, so the label set in Awake keeps the last state across scene loads.
    /// </summary>
    public static bool soundStatus = true;

    GameDataManager gameDataManager;

    void Awake()
    {
        gameDataManager = GameDataManager.Instance;

        img = GetComponent<Image>();
        text = GetComponentInChildren<Text>();

        changeText(soundStatus);
    }

    public void sureTheSame()
    {
        if (GameDataManager.data.audioOpen)
        {
            img.sprite = normalSprite;
            AudioData.closeOrOpenSound(true);
        }
        if (!GameDataManager.data.audioOpen)
        {
            img.sprite = disabledSprite;
            AudioData.closeOrOpenSound(false);
        }
    }

    public void closeOrOpenSound_img()
    {
        // This is an assignment, not a comparison: the state returned by the toggle is stored and
        // then tested.
        if (soundStatus = AudioData.closeOrOpenSound())
        {
            GameDataManager.data.audioOpen = true;
            gameDataManager.Save();
            img.sprite = normalSprite;
            // The click sound is played only when sound has just been turned on, so it is heard.
            AudioData.playAudio("Menu_SoundOpen");
        }
        else
        {
            GameDataManager.data.audioOpen = false;
            gameDataManager.Save();
            img.sprite = disabledSprite;
        }
    }

    public void closeOrOpenSound_text()
    {
        changeText(AudioData.closeOrOpenSound());
        AudioData.playAudio("Menu_SoundOpen");
    }

    private void changeText(bool targetBool)
    {
        // Objects without a child Text only have their sprite updated.
        if (text == null)
        {
            return;
        }
        if (targetBool)
        {
            text.text = preText + "开";
        }
        else
        {
            text.text = preText + "关";
        }
    }
}
