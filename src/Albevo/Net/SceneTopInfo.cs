/*
 * Serializable record of step, rank and minus values whose ToString renders it as JSON through
 * DataSaver.
 */
using System;
using UnityEngine;
namespace Albevo.Net
{
    [Serializable]
    public class SceneTopInfo
    {
        public int step;
        public int rank;
        public int minus;
        /// <summary>
        /// 输出正在转换的对象
        /// </summary>
        /// <returns>正在转换的对象的字符串</returns>
        public override string ToString()
        {
            return DataSaver.ToJson(this);
        }
    }
}
