// Stand-in for the analytics service (not its SDK): it sends nothing and logs each event with its values.
using UnityEngine;

public class TalkingData
{
    public static readonly TalkingData Instance = new TalkingData();

    public static void OnSceneStart(int sceneIndex) { Debug.Log("TalkingData OnSceneStart " + sceneIndex); }
    public static void OnSceneFinish(int sceneIndex) { Debug.Log("TalkingData OnSceneFinish " + sceneIndex); }
    public static void Reward(int count, string reason) { Debug.Log("TalkingData Reward " + count + " " + reason); }
    public static void OnRefuseAd(int sceneIndex) { Debug.Log("TalkingData OnRefuseAd " + sceneIndex); }

    public void OnSeeRank() { Debug.Log("TalkingData OnSeeRank"); }
    public void OnSceneExit(string reason) { Debug.Log("TalkingData OnSceneExit " + reason); }
}
