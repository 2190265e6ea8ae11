/*
 * Shows log messages on screen as well as in the Unity console. Log forwards each message to
 * Debug.Log and appends its text to the list of the IDebug found in the scene, and OnGUI draws
 * every stored line as a text area.
 */
using UnityEngine;
using System.Collections.Generic;

public class IDebug : MonoBehaviour
{
    List<string> lines = new List<string>();
    /// <summary>
    /// Double-press window: the first key press after it runs out resets it to 0.3 s, and a second
    /// press before it reaches zero clears the list.
    /// </summary>
    float timer = 0.3f;
    static public void Log(object obj)
    {
        Debug.Log(obj);
        FindObjectOfType<IDebug>().lines.Add(obj.ToString());
    }
    void OnGUI()
    {
        foreach (string str in lines)
        {
            GUILayout.TextArea(str);
        }
    }
    void Update()
    {
        timer -= Time.deltaTime;
        if (Input.anyKeyDown)
        {
            if (timer > 0)
            {
                lines.Clear();
            }
            else
            {
                timer = 0.3f;
            }
        }
    }
}
