/*
 * Holds the serialized level and hub tables and the build configurations. Awake selects the debug
 * or release BuildConfig, runs one-time PlayerPrefs resets guarded by marker keys, and indexes
 * levels by name for the indexer.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelDatabase : MonoBehaviour
{
	//The structured hotness
	public LevelData[] data;
	public HubData[] hubData;

	public BuildConfig debugBuildOptions;
	public BuildConfig releaseBuildOptions;

	//SKUs
	public SKUData androidMarket;
	public SKUData verizonMarket;
	public SKUData nookMarket;
	public SKUData amazonMarket;

	public BuildConfig liteOptions;
	public BuildConfig HDOptions;
	public BuildConfig phoneOnlyOptions;
	public BuildConfig unlimitedOptions;

	public float buildVersion;
	public int buildVersionCode;
	
	Dictionary<string, LevelData> mLevelDict;

	static LevelDatabase sInst;

	public void ClearBuildConfigChanged()
	{
		// Init copies each config's flags into preFlags, resetting that snapshot to the current
		// flags.
		debugBuildOptions.Init();
		releaseBuildOptions.Init();
		androidMarket.options.Init();
		verizonMarket.options.Init();
		nookMarket.options.Init();
		amazonMarket.options.Init();
		liteOptions.Init();
		HDOptions.Init();
	}

	public static bool IsLiteMode()
	{
		// Static so callers can check the render mode without an instance.
		return QualitySettingsManager.qualitySettings.renderMode == RenderMode.Lite;
	}

	void Awake()
	{
		BuildConfig.I = Debug.isDebugBuild ? debugBuildOptions : releaseBuildOptions;
		const string updateResourcesMarker = "updateResourcesMarker";
		int updateVersion = PlayerPrefs.GetInt(updateResourcesMarker, 0);

		// The marker is stored as 1 after the first pass, so later launches skip the unload.
		if(updateVersion < 1) {
			Resources.UnloadUnusedAssets();
			PlayerPrefs.SetInt(updateResourcesMarker, 1);
		}

		// Fix HD4 bug where bonus stars were duplicated due to bonus star Level file sharing; wipe out cloud stars for this specific case
		if (PlayerPrefs.GetInt("HD4StarFixBugIssue", 0) == 0)
		{
			PlayerPrefs.SetInt(AchievementEnum.BonusLevel1HD4.ToString(), 0);
			PlayerPrefs.SetInt(AchievementEnum.BonusLevel2HD4.ToString(), 0);
			PlayerPrefs.SetInt(AchievementEnum.BonusLevel3HD4.ToString(), 0);
			PlayerPrefs.SetInt(AchievementEnum.BonusLevel4HD4.ToString(), 0);
			PlayerPrefs.SetInt(AchievementEnum.BonusLevel5HD4.ToString(), 0);
			// Marks the reset as done, so the bonus values are zeroed only once.
			PlayerPrefs.SetInt("HD4StarFixBugIssue", 1);
		}

		mLevelDict = new Dictionary<string, LevelData>();
		for (int i = 0; i < data.Length; i++)
		{
			var levelData = data[i];
			// Dictionary.Add throws on a duplicate or null levelName.
			mLevelDict.Add(levelData.levelName, levelData);
		}
	}

	public LevelData this[string name]
	{
		// Throws KeyNotFoundException for an unknown name, and works only after Awake fills the
		// dictionary.
		get { return mLevelDict[name]; }
	}

	/// <summary>
	/// Inverts levelsToUnlock: if A lists B and C and D lists B, then B gets [A, D], C gets [A],
	/// and A and D get empty arrays.
	/// </summary>
	void CalculateUnlockedByLevels()
	{
		var unlockedBy = new Dictionary<string, List<string>>();
		foreach (var levelData in data)
		{
			if (levelData.levelsToUnlock != null)
			{
				foreach (var unlockedName in levelData.levelsToUnlock)
				{
					if (!unlockedBy.ContainsKey(unlockedName))
					{
						unlockedBy.Add(unlockedName, new List<string>());
					}

					unlockedBy[unlockedName].Add(levelData.levelName);
				}
			}
		}

		foreach (var levelData in data)
		{
			if (!string.IsNullOrEmpty(levelData.levelName) && unlockedBy.ContainsKey(levelData.levelName))
			{
				levelData.unlockedByLevels = unlockedBy[levelData.levelName].ToArray();
			}
			else
			{
				levelData.unlockedByLevels = new string[0];
			}
		}
	}
}
