/*
 * On start, switches the shared audio setting on and saves the game data.
 */
using UnityEngine;

public class AudioTheSame : MonoBehaviour
{
    [SerializeField]
    private GameDataManager gameDataManager;

    // Use this for initialization
    void Start ()
    {
        GameDataManager.data.audioOpen = true;
        gameDataManager.Save();
	}
}
