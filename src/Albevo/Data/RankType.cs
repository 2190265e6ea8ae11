/*
 * Declares seven rank categories, most split by progress or scene step.
 */
using UnityEngine;

namespace Albevo.Data{
    public enum RankType
    {
	    PROGRESS_TOP,
	    PROGRESS_ARROUND,
	    SCENE_STEP_TOP,
	    SCENE_STEP_ARROUND,
	    PROGRESS_RANK,
	    SCENE_STEP_RANK,
	    RIGISTER
    }
}
