/*
 * Owns the single GameData record and loads it from, and saves it to, an XML file under
 * persistentDataPath. Awake creates default data keyed to the device identifier. Load replaces the
 * defaults only when the saved file's key matches, and the result is published through Data.
 * SetSceneStep stores a new best result and saves at once.
 */
using Albevo;
using System;
using UnityEngine;

public class GameDataManager : MonoBehaviour
{
	private static GameDataManager instance;

	public static GameData data;

	public GameData gameData;

	private string dataFileName;

	private XmlSaver xs;

	public static GameData Data
	{
		get
		{
			return GameDataManager.data;
		}
	}

	public static GameDataManager Instance
	{
		get
		{
			// If accessed before this object's Awake has run, it falls back to a scene search.
			return GameDataManager.instance ?? (GameDataManager.instance = UnityEngine.Object.FindObjectOfType<GameDataManager>());
		}
	}

	public GameDataManager()
	{
		this.dataFileName = "tankyWarData136.dat";
		this.xs = new XmlSaver();
	}

	public void Awake()
	{
		GameDataManager.instance = this;
		this.gameData = new GameData();
		this.gameData.key = SystemInfo.deviceUniqueIdentifier;
		// Data is assigned only after Load, so it stays null until this Awake has run.
		this.Load();
		GameDataManager.data = this.gameData;
	}

	private static string GetDataPath()
	{
		return string.Concat(Application.persistentDataPath, "/", "Data");
	}
    
    public static void SetSceneStep(int sceneIndex, int newStep, int newStar)
	{
		if (newStep <= 0)
		{
			return;
		}
		GameData data = GameDataManager.Data;
		int levelStep = data.GetLevelStep(sceneIndex);
		// A stored step of 0 means the level was never completed. Only a lower step count replaces
		// a record, and its stars are stored with it. Save runs even when nothing changed.
		if (levelStep == 0 || levelStep > newStep)
		{
			data.SetLevelStep(sceneIndex, newStep);
			data.SetLevelStar(sceneIndex, newStar);
            
		}
		GameDataManager.Instance.Save();
	}

	public static void SetSceneStep(int sceneIndex, int newStep)
	{
		int star = ScenesData.CheckSceneStar(sceneIndex, newStep);
		GameDataManager.SetSceneStep(sceneIndex, newStep, star);
	}
    
	public void Save()
	{
		string filePath = string.Concat(GameDataManager.GetDataPath(), "/", this.dataFileName);
		string xml = this.xs.SerializeObject(this.gameData, typeof(GameData));
		DataSaver.CheckAndCreateDirectory(string.Concat("Data/", this.dataFileName));
		this.xs.CreateXML(filePath, xml);
	}
    
	public void Load()
	{
		string filePath = string.Concat(GameDataManager.GetDataPath(), "/", this.dataFileName);
		// With no file, the defaults are written so the file exists on the next launch.
		if (!this.xs.hasFile(filePath))
		{
			if (this.gameData != null)
			{
				this.Save();
			}
		}
		else
		{
            string xml = this.xs.LoadXML(filePath);
			GameData savedData = this.xs.DeserializeObject(xml, typeof(GameData)) as GameData;
			// A file written under a different device identifier is ignored and the fresh defaults
			// are kept. That file stays on disk until the next Save overwrites it.
			if (savedData.key != this.gameData.key)
			{                
                return;
			}
			this.gameData = savedData;
		}
	}
}
