/*
 * Tests the store, analytics, level table and rating prompt by building Unity components, stepping
 * frames through Host and feeding or reading the native hooks declared with DllImport. Each test
 * starts from a reset Host and native layer, builds components with Make so their fields are set
 * before Awake, then pushes colon-separated billing messages, steps frames and checks what came
 * back. Results raised by BillingMgr collect in one list, and Got flattens them to "type code id"
 * strings for comparison.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

// Store, analytics, level table and rating prompt (issue 5), on the native stand-in.
public class StoreTests
{
	/// <summary>
	/// The test pushes billing messages through one hook and reads back price requests,
	/// acknowledged tokens, the tracker log and the launch count through the others.
	/// </summary>
	[DllImport("__Internal")] static extern void Native_Test_Reset();
	[DllImport("__Internal")] static extern void IAP_Test_PushMessage(string message);
	[DllImport("__Internal")] static extern string IAP_Test_ProductRequest();
	[DllImport("__Internal")] static extern string IAP_Test_Notified();
	[DllImport("__Internal")] static extern string GA_Test_Log();
	[DllImport("__Internal")] static extern int RM_Test_LaunchCount();

	/// <summary>
	/// Filled in order by BillingMgr.RequestReceived; xUnit builds a new test class per test, so
	/// the list starts empty each time.
	/// </summary>
	readonly List<BillingMgr.Result> results = new List<BillingMgr.Result>();

	/// <summary>
	/// Resetting both sides keeps one test's frames and logs out of the next.
	/// </summary>
	public StoreTests() { Host.Reset(); Native_Test_Reset(); }

	// Builds an object as a scene would: fields are in place before Awake.
	static T Make<T>(System.Action<T> set = null) where T : MonoBehaviour
	{
		var go = new GameObject(typeof(T).Name);
		// Unity holds back Awake on an inactive object, so set fills the fields first and
		// reactivating then runs Awake with them in place.
		go.SetActive(false);
		var c = go.AddComponent<T>();
		if (set != null) set(c);
		go.SetActive(true);
		return c;
	}

	/// <summary>
	/// One Host.Step after building lets the components finish a frame before any message is
	/// pushed; optional PurchaseUI joins when withUI is true.
	/// </summary>
	ListingMgr Store(bool withUI = false)
	{
		var listing = Make<ListingMgr>(l => l.records = new[] { new ListingMgr.Record { id = "full" }, new ListingMgr.Record { id = "hub2" } });
		Make<Analytics>();
		Make<BillingMgr>().RequestReceived += results.Add;
		if (withUI) Make<PurchaseUI>();
		Host.Step();
		return listing;
	}

	static void Push(params string[] messages) { foreach (var m in messages) IAP_Test_PushMessage(m); }

	/// <summary>
	/// Records are null for restore messages, whose id field is empty, so they print "-".
	/// </summary>
	static string Got(BillingMgr.Result r) { return r.mType + " " + r.mCode + " " + (r.mRecord == null ? "-" : r.mRecord.id); }

	[Fact]
	public void BillingDrainsMessagesAcknowledgesEachAndSendsPriceRequests()
	{
		Store();
		// A successful request comes back as a PURCHASED state change; "short:msg" has too few
		// fields and gives neither a result nor an acknowledgement, while the last field of the
		// others is the token sent back.
		Push("PURCHASE_REQUEST_RECEIVED:full:RESULT_OK:r1:t1", "PURCHASE_STATE_CHANGED:hub2:PURCHASED:n2:t2", "short:msg");
		Host.Step();
		Assert.Equal(new[] { "PURCHASE_STATE_CHANGED PURCHASED full", "PURCHASE_STATE_CHANGED PURCHASED hub2" }, results.ConvertAll(Got));
		Assert.Equal("t1\nt2\n", IAP_Test_Notified());
		// The product ids reach the native side as a JSON array in the same order.
		BillingMgr.SharedInstance.RequestProductPrices(new ArrayList { "com.alleren.cordy.full", "com.alleren.cordy.hub2" });
		Assert.Equal("[\"com.alleren.cordy.full\",\"com.alleren.cordy.hub2\"]", IAP_Test_ProductRequest());
	}

	[Fact]
	public void FailedPurchaseIsReportedAndEndsThatFramesDraining()
	{
		Store();
		// The cancel is reported and acknowledged, and the purchase after it waits for the next
		// frame.
		Push("PURCHASE_REQUEST_RECEIVED:full:RESULT_USER_CANCELED:r1:t1", "PURCHASE_STATE_CHANGED:hub2:PURCHASED:n2:t2");
		Host.Step();
		Assert.Equal(new[] { "PURCHASE_REQUEST_RECEIVED RESULT_USER_CANCELED full" }, results.ConvertAll(Got));
		Assert.Equal("t1\n", IAP_Test_Notified());
		Host.Step();
		Assert.Equal("PURCHASE_STATE_CHANGED PURCHASED hub2", Got(results[1]));
	}

	[Fact]
	public void RestoreWaitsTwentySecondsOthersReportAtOnce()
	{
		// With one-second frames, an OK restore reports nothing through 21 frames after the push
		// and RESULT_SILENT arrives on the 22nd.
		Host.frameDeltaTime = 1f;
		Store();
		Push("RESTORE_REQUEST_RECEIVED::RESULT_OK:r1:t1");
		Host.Step(21);
		Assert.Empty(results);
		Host.Step();
		Assert.Equal(new[] { "RESTORE_REQUEST_RECEIVED RESULT_SILENT -" }, results.ConvertAll(Got));
		// The second OK restore produces no further result within 26 frames, while the purchase
		// and both unavailable restores report at once, giving four results in all.
		Push("RESTORE_REQUEST_RECEIVED::RESULT_OK:r2:t2", "PURCHASE_STATE_CHANGED:hub2:PURCHASED:n3:t3");
		Host.Step(25);
		Push("RESTORE_REQUEST_RECEIVED::RESULT_BILLING_UNAVAILABLE:r4:t4", "RESTORE_REQUEST_RECEIVED::RESULT_SERVICE_UNAVAILABLE:r5:t5");
		Host.Step();
		Assert.Equal(new[] { "PURCHASE_STATE_CHANGED PURCHASED hub2", "RESTORE_REQUEST_RECEIVED RESULT_BILLING_UNAVAILABLE -", "RESTORE_REQUEST_RECEIVED RESULT_SERVICE_UNAVAILABLE -" }, results.GetRange(1, 3).ConvertAll(Got));
		Assert.Equal(4, results.Count);
	}

	[Fact]
	public void UnknownCodeIsAcknowledgedButRefused()
	{
		Store();
		// Lowercase "purchased" is not a known code: the token is still acknowledged, but no
		// result is raised and a MissingReferenceException is logged.
		Push("PURCHASE_STATE_CHANGED:full:purchased:n1:t1");
		Host.Step(2);
		Assert.Empty(results);
		Assert.Equal("t1\n", IAP_Test_Notified());
		Assert.Contains(Host.Log, l => l.Contains("MissingReferenceException"));
	}

	[Fact]
	public void PurchaseUIHandlesEachResultAndIsOffInDebugBuilds()
	{
		// The UI applies each result to the listing, so RESULT_OK marks "full" Purchased and
		// REFUNDED returns it to NotPurchased.
		var listing = Store(true);
		Push("PURCHASE_REQUEST_RECEIVED:full:RESULT_OK:r1:t1");
		Host.Step();
		Assert.Equal(ListingMgr.State.Purchased, listing.GetStoreState(listing.Get("full")));
		Push("PURCHASE_STATE_CHANGED:full:REFUNDED:n2:t2");
		Host.Step();
		Assert.Equal(ListingMgr.State.NotPurchased, listing.GetStoreState(listing.Get("full")));

		var ui = Object.FindObjectOfType<PurchaseUI>();
		// With a DEBUG config, Enable(true) still leaves the UI inactive.
		Make<LevelDatabase>(d => { d.data = new LevelData[0]; d.debugBuildOptions = new BuildConfig { BuildType = BuildConfig.BUILD_MODE.DEBUG }; });
		ui.Enable(true);
		Assert.False(ui.gameObject.activeSelf);
	}

	[Fact]
	public void StateChangeQueuesOnlyWhenOwnershipChanges()
	{
		Store(true);
		// Only changes of ownership are reported: CANCELED while unowned, a second PURCHASED and
		// REFUNDED while unowned all give nothing, leaving two results.
		Push("PURCHASE_STATE_CHANGED:full:CANCELED:n1:t1", "PURCHASE_STATE_CHANGED:full:PURCHASED:n2:t2");
		Host.Step();
		Push("PURCHASE_STATE_CHANGED:full:PURCHASED:n3:t3", "PURCHASE_STATE_CHANGED:full:CANCELED:n4:t4");
		Host.Step();
		Push("PURCHASE_STATE_CHANGED:full:REFUNDED:n5:t5");
		Host.Step();
		Assert.Equal(new[] { "PURCHASE_STATE_CHANGED PURCHASED full", "PURCHASE_STATE_CHANGED CANCELED full" }, results.ConvertAll(Got));
	}

	[Fact]
	public void ReleaseBuildShowsPurchaseUIUnlessItsConfigIsDebug()
	{
		// Enable reads the release config on each call, so changing its BuildType to DEBUG hides
		// the UI on the next call.
		Debug.isDebugBuild = false;
		Store(true);
		var ui = Object.FindObjectOfType<PurchaseUI>();
		var db = Make<LevelDatabase>(d => { d.data = new LevelData[0]; d.releaseBuildOptions = new BuildConfig { BuildType = BuildConfig.BUILD_MODE.RELEASE }; });
		ui.Enable(false);
		ui.Enable(true);
		Assert.True(ui.gameObject.activeSelf);
		db.releaseBuildOptions.BuildType = BuildConfig.BUILD_MODE.DEBUG;
		ui.Enable(true);
		Assert.False(ui.gameObject.activeSelf);
	}

	[Fact]
	public void AnalyticsTracksFpsLevelsAndHeatMapOnWeb()
	{
		// After one one-second frame the level starts; four 0.25 s frames run at 4 fps and two 0.5
		// s frames at 2 fps, giving min 2, max 4 and average 3 for level 3, and the heat map
		// reports the position's X 5 and Z 7.
		Application.platform = RuntimePlatform.WebGLPlayer;
		Host.frameDeltaTime = 1f;
		var world = Make<World>(w => { w.songTitle = "song"; w.levelIndex = 3; });
		Make<ChapterManager>(c => c.level = world);
		Make<Cordy>().transform.position = new Vector3(5, 1, 7);
		var analytics = Make<Analytics>(a => a.heapMapIntervalInSec = 2);
		Host.Step(1);
		analytics.LevelStarted();
		Host.frameDeltaTime = 0.25f;
		Host.Step(4);
		Host.frameDeltaTime = 0.5f;
		Host.Step(2);
		analytics.LevelFinished(true);
		analytics.Dispatch();
		analytics.Stop();
		Assert.Equal("start 1.5.12\nevent custom/LevelStarted/Value=1/0\nevent custom/HeatMap/LevelIndex=3,X=5,Z=7/0\n"
			+ "event level_fps/first_min/in_song_lv3/2\nevent level_fps/first_avg/in_song_lv3/3\nevent level_fps/first_max/in_song_lv3/4\ndispatch\nstop\n", GA_Test_Log());
	}

	[Fact]
	public void FailedPurchaseAndRestoreReachTheTrackerOnWebOnly()
	{
		Store();
		// Off the web nothing is logged; on WebGL a user cancel logs purchase/canceled and an
		// unavailable service logs purchase/restore_error.
		string[] failures = { "PURCHASE_REQUEST_RECEIVED:full:RESULT_USER_CANCELED:r1:t1", "RESTORE_REQUEST_RECEIVED::RESULT_SERVICE_UNAVAILABLE:r2:t2" };
		Push(failures);
		Host.Step(2);
		Assert.Equal("", GA_Test_Log());
		Application.platform = RuntimePlatform.WebGLPlayer;
		Push(failures);
		Host.Step(2);
		Assert.Equal("event purchase/canceled//0\nevent purchase/restore_error//0\n", GA_Test_Log());
	}

	[Fact]
	public void TrackerIsLeftAloneOffWebAndWithoutALevel()
	{
		// No platform is set here, so nothing reaches the tracker, and OSXWebPlayer with a
		// ChapterManager but no level still logs nothing.
		var analytics = Make<Analytics>(a => a.heapMapIntervalInSec = 1);
		Make<Cordy>();
		Host.Step(120);
		analytics.LevelStarted();
		analytics.Dispatch();
		analytics.Stop();
		Assert.Equal("", GA_Test_Log());
		Application.platform = RuntimePlatform.OSXWebPlayer;
		Make<ChapterManager>();
		Host.Step(120);
		Assert.Equal("", GA_Test_Log());
	}

	[Fact]
	public void AnalyticsTriggerLogsTheZoneWhenItsTagEnters()
	{
		Application.platform = RuntimePlatform.WebGLPlayer;
		// The untagged crate is ignored; once tagged "Player" it logs one ZoneEntered event with
		// the zone data.
		var trigger = Make<AnalyticsTrigger>(t => { t.triggerTag = "Player"; t.analyticsData = "cave"; });
		var other = new GameObject("crate").AddComponent<BoxCollider>();
		trigger.SendMessage("OnTriggerEnter", other);
		other.gameObject.tag = "Player";
		trigger.SendMessage("OnTriggerEnter", other);
		Assert.Equal("event custom/ZoneEntered/Zone=cave/0\n", GA_Test_Log());
	}

	static BuildConfig Cfg(string flag) { return new BuildConfig { flags = new[] { flag } }; }

	[Fact]
	public void LevelDatabaseBuildsTableMarksPrefsSnapshotsFlagsAndAnswersLiteMode()
	{
		// Awake resets this seeded 3 to 0 and sets both marker prefs to 1.
		PlayerPrefs.SetInt("BonusLevel3HD4", 3);
		var db = Make<LevelDatabase>(d =>
		{
			d.data = new[] { new LevelData { levelName = "a" }, new LevelData { levelName = "b", levelDisplayName = "B" } };
			d.debugBuildOptions = Cfg("dbg"); d.releaseBuildOptions = Cfg("rel"); d.liteOptions = Cfg("lite"); d.HDOptions = Cfg("hd");
			d.androidMarket = d.verizonMarket = d.nookMarket = d.amazonMarket = new SKUData { options = Cfg("sku") };
		});
		Assert.Equal("B", db["b"].levelDisplayName);
		Assert.Equal(new[] { 0, 1, 1 }, new[] { PlayerPrefs.GetInt("BonusLevel3HD4", -1), PlayerPrefs.GetInt("HD4StarFixBugIssue"), PlayerPrefs.GetInt("updateResourcesMarker") });
		// After ClearBuildConfigChanged, preFlags keeps the snapshot "lite" even when a flag is
		// changed later.
		db.ClearBuildConfigChanged();
		db.liteOptions.flags[0] = "AllAreFree";
		Assert.Equal(new[] { "lite" }, db.liteOptions.preFlags);
		// IsLiteMode follows only the quality render mode here: HD gives false and Lite gives
		// true.
		QualitySettingsManager.qualitySettings.renderMode = RenderMode.HD;
		Assert.False(LevelDatabase.IsLiteMode());
		QualitySettingsManager.qualitySettings.renderMode = RenderMode.Lite;
		Assert.True(LevelDatabase.IsLiteMode());
	}

	[Fact]
	public void LevelDatabaseMarkersRunOnceAndARepeatedNameFails()
	{
		// The first database sets the markers, so the 2 written afterwards survives the second;
		// its repeated level name "a" logs an ArgumentException.
		Make<LevelDatabase>(d => d.data = new LevelData[0]);
		PlayerPrefs.SetInt("BonusLevel1HD4", 2);
		Make<LevelDatabase>(d => d.data = new[] { new LevelData { levelName = "a" }, new LevelData { levelName = "a" } });
		Assert.Equal(2, PlayerPrefs.GetInt("BonusLevel1HD4"));
		Assert.Contains(Host.Log, l => l.Contains("ArgumentException"));
	}

	[Fact]
	public void RateMeReportsTheLaunch()
	{
		// Three frames after creation, the rating prompt has reported exactly one launch.
		Make<RateMe>();
		Host.Step(3);
		Assert.Equal(1, RM_Test_LaunchCount());
	}
}
