/*
 * Holds two scene numbers and a step count as one serializable record for Unity.
 */
using System;
using UnityEngine;

#region 可装载文件内容

namespace Albevo.Data
{
    // 发生在改变场景前
    [Serializable]
    public class LocalStepData
    {
        public int BigScene, SmallScene;
        public int Step;
    }
}

#endregion
