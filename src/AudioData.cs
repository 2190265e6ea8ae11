/*
 * Holds audio clips named in the Inspector and plays them on a single AudioSource through a static
 * instance that Awake registers. It also mutes or unmutes all sound by setting the global
 * AudioListener volume. Start applies the on/off choice saved in GameDataManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioData : MonoBehaviour
{
    [SerializeField]
    List<OneAudio> audioList;
    [SerializeField]
    AudioSource audioSource;

    public static AudioData audioData;


    public AudioClip this[string index]
    {
        get
        {
            // Linear search: the first entry with a matching name wins, and the result is null
            // when none matches.
            foreach (OneAudio audio in audioList)
            {
                if (audio.audioName == index)
                {
                    return audio.audioClip;
                }
            }
            return null;
        }
    }
    private void Awake()
    {
        audioData = this;
    }

    void Start()
    {
        closeOrOpenSound(GameDataManager.data.audioOpen);
    }
    public void Play(string audioName)
    {
        playAudio(audioName);
    }
    public static bool playAudio(string audioName)
    {
        if (audioData == null)
        {
            // Until an AudioData has run Awake, calls do nothing and return false.
            return false;
        }
        AudioClip clip;
        if (audioName == "ClickBall")
        {
            // Random.Range with int bounds excludes the upper bound, so this picks one of
            // ClickBall1 to ClickBall5.
            clip = audioData[audioName + Random.Range(1, 6)];
        }
        else
        {
            clip = audioData[audioName];
        }
        if (clip != null)
        {
            // All sounds share one source, so a new clip cuts off the one already playing.
            audioData.audioSource.clip = clip;
            audioData.audioSource.Play();
            return true;
        }
        return false;
    }
    public static bool closeOrOpenSound()
    {
        // Toggle: a volume of 0.5 or more counts as on and is set to 0, returning false; anything
        // lower is set to 1, returning true.
        bool isOpen = AudioListener.volume >= 0.5f;
        AudioListener.volume = isOpen ? 0.0f : 1.0f;

        return !isOpen;
    }
    public static bool closeOrOpenSound(bool finalStatus)
    {
        AudioListener.volume = finalStatus ? 1.0f : 0.0f;
        return finalStatus;
    }

    [System.Serializable]
    public class OneAudio
    {
        public string audioName;
        public AudioClip audioClip;
    }
}
