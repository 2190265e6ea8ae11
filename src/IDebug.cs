using UnityEngine;
using System.Collections.Generic;

public class IDebug : MonoBehaviour
{
    List<string> sl = new List<string>();
    float timer = 0.3f;
    /// <summary>
    /// Needs an IDebug instance in the scene, because the message is appended to that instance's
    /// list.
    /// </summary>
    static public void Log(object obj)
    {
        Debug.Log(obj);
        FindObjectOfType<IDebug>().sl.Add(obj.ToString());
    }
    void OnGUI()
    {
        foreach (string str in sl)
        {
            GUILayout.TextArea(str);
        }
    }
    void Update()
    {
        timer -= Time.deltaTime;
        // Two key presses within 0.3 seconds clear the on-screen log. A slower press only restarts
        // the timer.
        if (Input.anyKeyDown)
        {
            if (timer > 0)
            {
                sl.Clear();
            }
            else
            {
                timer = 0.3f;
            }
        }
    }
}
