/*
 * A serializable save record for player settings and each level's best step count and stars.
 * Levels are stored in two 216-slot arrays at positions given by SceneIndexToArrayIndex, with 12
 * slots per big group, so 18 groups fit. The star total is cached and recomputed only after a star
 * setter marks it dirty.
 */
using System;

[Serializable]
public class GameData
{
	public string key;

	public string PlayerName;

	public float MusicVolume;

	public bool audioOpen;

	public bool pay;

	public bool firstUseAi;

	public int AiTimes;

	public int[] everyLevelStar;

	public int[] everyLevelStep;

	public int maxLevel;

	private bool isStarChanged;

	private int lastAchievement;

	public GameData()
	{
		this.everyLevelStar = new int[216];
		this.everyLevelStep = new int[216];
		// Starts as true, so the first GetUserAchievement call sums the array.
		this.isStarChanged = true;
		this.PlayerName = "Player";
		this.MusicVolume = 0.6f;
		this.audioOpen = true;
		this.pay = true;
		this.firstUseAi = false;
		this.AiTimes = 30;
		this.maxLevel = 0;
	}

	/// <summary>
	/// Splits a scene index into big = sceneIndex / BigSceneRate and small = sceneIndex %
	/// BigSceneRate, then places it the same way as the two-argument overload.
	/// </summary>
	public static int SceneIndexToArrayIndex(int sceneIndex)
	{
		return (sceneIndex / ScenesData.BigSceneRate - 1) * 12 + sceneIndex % ScenesData.BigSceneRate - 1;
	}

	public int GetLevelStar(int sceneIndex)
	{
		return this.everyLevelStar[GameData.SceneIndexToArrayIndex(sceneIndex)];
	}

	public int GetLevelStar(int big, int small)
	{
		return this.everyLevelStar[GameData.SceneIndexToArrayIndex(big, small)];
	}

	public int GetLevelStep(int sceneIndex)
	{
		return this.everyLevelStep[GameData.SceneIndexToArrayIndex(sceneIndex)];
	}

	public int GetLevelStep(int big, int small)
	{
		return this.everyLevelStep[GameData.SceneIndexToArrayIndex(big, small)];
	}

	public int GetUserAchievement()
	{
		if (!this.isStarChanged)
		{
			return this.lastAchievement;
		}
		int total = 0;
		for (int i = 0; i < this.everyLevelStar.Length; i++)
		{
			total += this.everyLevelStar[i];
		}
		this.lastAchievement = total;
		this.isStarChanged = false;
		return this.lastAchievement;
	}

	public void SetLevelStar(int sceneIndex, int levelStar)
	{
		this.everyLevelStar[GameData.SceneIndexToArrayIndex(sceneIndex)] = levelStar;
		this.isStarChanged = true;
	}

	public void SetLevelStar(int big, int small, int levelStar)
	{
		this.everyLevelStar[GameData.SceneIndexToArrayIndex(big, small)] = levelStar;
		this.isStarChanged = true;
	}

	public void SetLevelStep(int sceneIndex, int levelStep)
	{
		this.everyLevelStep[GameData.SceneIndexToArrayIndex(sceneIndex)] = levelStep;
		// maxLevel holds the highest scene index that has a recorded step, not a count of levels.
		this.maxLevel = Math.Max(this.maxLevel, sceneIndex);
	}

	public void SetLevelStep(int big, int small, int levelStep)
	{
		this.everyLevelStep[GameData.SceneIndexToArrayIndex(big, small)] = levelStep;
		// Recombines big and small into the scene-index encoding that the one-argument overloads
		// split.
		this.maxLevel = Math.Max(this.maxLevel, big * ScenesData.BigSceneRate + small);
	}

	/// <summary>
	/// Example: big 2, small 3 gives 12 + 2 = 14. Only big 1..18 and small 1..12 stay inside 0..215
	/// without overlapping. small 0 of group 1 gives -1.
	/// </summary>
	public static int SceneIndexToArrayIndex(int big, int small)
	{
		return (big - 1) * 12 + small - 1;
	}
}
