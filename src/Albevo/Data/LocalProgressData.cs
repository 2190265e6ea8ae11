/*
 * Serializable big-scene and small-scene pair that GameProgress stores as saved progress.
 */
using System;

namespace Albevo.Data
{
    [Serializable]
    public class LocalProgressData
    {
        public int BigScene;
        public int SmallScene;
    }

    
}
