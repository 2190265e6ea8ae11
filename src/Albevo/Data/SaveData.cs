/*
 * Serializable records exchanged with the server or saved locally; checkpoints are packed scene
 * ids, such as 307 for scene 3-7.
 */
using UnityEngine;

namespace Albevo.Data
{
    [System.Serializable]
    public class RemoteStepData
    {
        public int step;
        public int checkpoint;

        public RemoteStepData(int sStep, int sCheckpoint)
        {
            step = sStep;
            checkpoint = sCheckpoint;
        }
    }

    /// <summary>
    /// 用于上传数据，存储几个checkpoint的步数
    /// </summary>
    [System.Serializable]
    public class UpdateData
    {
        public int progress;
        public int user_id;
        public RemoteStepData[] checkpoints_add;
        public RemoteStepData[] checkpoints_update;
    }

    /// <summary>
    /// 存储用户信息
    /// </summary>
    [System.Serializable]
    public class UserData
    {
        public int id;
        public int progress;
        public RemoteStepData[] checkpoints;
        public int rank;           //从服务器获取的排名
        public string init_name;   //用于显示在UI上的名字
    }

    [System.Serializable]
    public class RankData
    {
        public string username;
        public int progress;
        public int rank;
        public int step;

        /// <summary>
        /// Comparison for Array.Sort that puts higher progress first; it does not read its own
        /// fields, so any RankData instance can supply it.
        /// </summary>
        public int CompareProgress(RankData rd1, RankData rd2)
        {
            return (rd2.progress - rd1.progress);
        }

        /// <summary>
        /// Sorts by ascending step, so fewer steps come first.
        /// </summary>
        public int CompareStep(RankData rd1, RankData rd2)
        {
            return (rd1.step - rd2.step);
        }
    }

    [System.Serializable]
    public class RankArroundData
    {
        public int index;
        public int rank;
        public RankData[] checkpoints;
    }
}
