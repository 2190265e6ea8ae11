/*
 * On Android only, quits when Escape is pressed twice within about a second; on other platforms
 * the component disables itself in Awake.
 */
using UnityEngine;

public class ExitInAndroid : MonoBehaviour
{
    #region 私有属性

    private bool preExit = false;
    private float timer = 0;

    #endregion

    void Awake()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            this.enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (preExit && Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
        else if ( Input.GetKeyDown(KeyCode.Escape))
        {
            preExit = true;
            // Opens a one-second window, which Update counts down, clearing preExit once it drops
            // below zero.
            timer = 1;
        }
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            preExit = false;
        }
    }

    public void exitGame()
    {
        Application.Quit();
    }

    public void closeExitMenu()
    {

    }
}
