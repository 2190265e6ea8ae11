/*
 * Parses one split text record into a big/small scene pair followed by step counts for that scene.
 */
using System;
[Serializable]
public class SceneStep2
{
    public int BigScene, SmallScene;
    public int[] StepsNum;
    public SceneStep2(string[] ss)
    {
        // Needs at least two entries; for example {"2","3","15","20"} gives scene 2, 3 with steps
        // {15, 20}.
        int len = ss.Length;
        StepsNum = new int[len - 2];
        BigScene = int.Parse(ss[0]);
        SmallScene = int.Parse(ss[1]);
        for(int i = 0; i < len - 2;++i)
        {
            StepsNum[i] = int.Parse(ss[i + 2]);
        }
    }
}
