using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

// Store, analytics, level table and rating prompt (issue 5), on the native stand-in.
public class StoreTests
{
	[DllImport("__Internal")] static extern void Native_Test_Reset();
	[DllImport("__Internal")] static extern void IAP_Test_PushMessage(string message);
	[DllImport("__Internal")] static extern string IAP_Test_ProductRequest();
	[DllImport("__Internal")] static extern string IAP_Test_Notified();
	[DllImport("__Internal")] static extern string GA_Test_Log();
	[DllImport("__Internal")] static extern int RM_Test_LaunchCount();

	public StoreTests() { Host.Reset(); Native_Test_Reset(); }

	// Builds an object as a scene would: fields are in place before Awake.
	static T Make<T>(System.Action<T> set = null) where T : MonoBehaviour
	{
		var go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		var c = go.AddComponent<T>();
		if (set != null) set(c);
		go.SetActive(true);
		return c;
	}

	static BuildConfig Cfg(string flag) { return new BuildConfig { flags = new[] { flag } }; }

	[Fact]
	public void LevelDatabaseBuildsTableMarksPrefsSnapshotsFlagsAndAnswersLiteMode()
	{
		PlayerPrefs.SetInt("BonusLevel3HD4", 3);
		var db = Make<LevelDatabase>(d =>
		{
			d.data = new[] { new LevelData { levelName = "a" }, new LevelData { levelName = "b", levelDisplayName = "B" } };
			d.debugBuildOptions = Cfg("dbg"); d.releaseBuildOptions = Cfg("rel"); d.liteOptions = Cfg("lite"); d.HDOptions = Cfg("hd");
			d.androidMarket = d.verizonMarket = d.nookMarket = d.amazonMarket = new SKUData { options = Cfg("sku") };
		});
		Assert.Equal("B", db["b"].levelDisplayName);
		Assert.Equal(new[] { 0, 1, 1 }, new[] { PlayerPrefs.GetInt("BonusLevel3HD4", -1), PlayerPrefs.GetInt("HD4StarFixBugIssue"), PlayerPrefs.GetInt("updateResourcesMarker") });
		db.ClearBuildConfigChanged();
		db.liteOptions.flags[0] = "AllAreFree";
		Assert.Equal(new[] { "lite" }, db.liteOptions.preFlags);
		QualitySettingsManager.qualitySettings.renderMode = RenderMode.HD;
		Assert.False(LevelDatabase.IsLiteMode());
		QualitySettingsManager.qualitySettings.renderMode = RenderMode.Lite;
		Assert.True(LevelDatabase.IsLiteMode());
	}

	[Fact]
	public void LevelDatabaseMarkersRunOnceAndARepeatedNameFails()
	{
		Make<LevelDatabase>(d => d.data = new LevelData[0]);
		PlayerPrefs.SetInt("BonusLevel1HD4", 2);
		Make<LevelDatabase>(d => d.data = new[] { new LevelData { levelName = "a" }, new LevelData { levelName = "a" } });
		Assert.Equal(2, PlayerPrefs.GetInt("BonusLevel1HD4"));
		Assert.Contains(Host.Log, l => l.Contains("ArgumentException"));
	}

	[Fact]
	public void RateMeReportsTheLaunch()
	{
		Make<RateMe>();
		Host.Step(3);
		Assert.Equal(1, RM_Test_LaunchCount());
	}
}
