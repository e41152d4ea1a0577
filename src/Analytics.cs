/*
 * Sends gameplay events to a native tracker through functions linked into the app binary, and
 * makes every native call only when Environment.platformType is WEB. Awake keeps one static
 * instance, starts the tracker and keeps the object across scene loads; Start resets the FPS stats
 * and finds the Cordy. Each frame, Update reports the Cordy's position every heapMapIntervalInSec
 * seconds while a chapter level is loaded. It also turns each second's frame count into an FPS
 * sample for both the global and the per-level stats. LevelStarted resets the per-level stats that
 * LevelFinished reports.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;


public partial class Analytics : MonoBehaviour
{
    // Static interface for iOS.

    [DllImport("__Internal")]
    public static extern void GA_StartTracker(string version, int dispatchPeriod, bool log);

    [DllImport("__Internal")]
    public static extern void GA_TrackEvent(string category, string action, string label, int value);

    [DllImport("__Internal")]
    public static extern void GA_TrackPage(string page);

    [DllImport("__Internal")]
    public static extern void GA_Dispatch();

    [DllImport("__Internal")]
    public static extern void GA_Stop();


    // Variables.

    private const float FPS_INTERVAL = 1.0f;

    private static Analytics mInst = null;

    public bool autoDispatch = true;
    /// <summary>
    /// A negative value picks the default dispatch period in StartAnalytics: 3 seconds in the
    /// editor, 20 otherwise.
    /// </summary>
    public int dispatchIntervalInSec = -1;
    public int heapMapIntervalInSec = 10;

    private bool mEnableLog;
    private FPSData mGlobalFPS;
    private FPSData mLevelFPS;
    private string mDeviceID;
    private string mPhoneModel;

    private float fpsAccum = 0;
    /// <summary>
    /// Frames counted in the current one-second window, and the time left in that window.
    /// </summary>
    private int fpsFrames = 0;
    private float fpsTimeLeft;

    private Cordy mCordy;
    private float heatMapTimeAccum;
    /// <summary>
    /// Actions already seen by LevelPenetrationEvent; a repeated action returns early.
    /// </summary>
    private List<string> mLevelPenetrations;


    // Public interfaces.

    public static Analytics inst { get { return mInst; } }

    /// <summary>
    /// Sends one tracker event named eventName, its data as "key=value" pairs in the label.
    /// </summary>
    public static void CustomEvent(string eventName, Dictionary<string, object> data)
    {
        if (Environment.platformType == Environment.PlatformType.WEB)
        {
            var pairs = new List<string>();
            foreach (var pair in data)
            {
                // Each entry becomes "key=value" and entries are joined with commas, so entries
                // LevelIndex 2 and X 5 give a label such as "LevelIndex=2,X=5"; the event's
                // category is "custom" and its value 0.
                pairs.Add(pair.Key + "=" + pair.Value);
            }
            GA_TrackEvent("custom", eventName, string.Join(",", pairs.ToArray()), 0);
        }
    }

    public void Dispatch()
    {
        if (Environment.platformType == Environment.PlatformType.WEB)
        {
            GA_Dispatch();
        }
    }

    public void Quitted()
    {
        // The quit event is tracked before Dispatch is called.
        GlobalEvent("quit");
        Dispatch();
    }

    public void Stop()
    {
        if (Environment.platformType == Environment.PlatformType.WEB)
        {
            GA_Stop();
        }
    }

    public void LevelStarted()
    {
        // Resetting here makes LevelFinished report only the samples taken since this call.
        mLevelFPS.Init();
        Analytics.CustomEvent("LevelStarted", new Dictionary<string, object>
        {
            { "Value", 1 },
        });
    }

    /// <summary>
    /// Reports the FPS measured since LevelStarted.
    /// </summary>
    public void LevelFinished(bool isFirstTime)
    {
        if (isFirstTime)
        {
            // Labels read "in_<songTitle>_lv<levelIndex>", e.g. "in_A_lv3", and values are
            // truncated to int. With no one-second sample since the last Init, min and max still
            // hold float.MaxValue and float.MinValue.
            TrackEvent("level_fps", "first_min", "in_" + World.current.songTitle + "_lv" + World.current.levelIndex, (int)mLevelFPS.mMinFPS);
            TrackEvent("level_fps", "first_avg", "in_" + World.current.songTitle + "_lv" + World.current.levelIndex, (int)mLevelFPS.mAvgFPS);
            TrackEvent("level_fps", "first_max", "in_" + World.current.songTitle + "_lv" + World.current.levelIndex, (int)mLevelFPS.mMaxFPS);
        }
    }

    public void LevelEnded()
    {
        if (Environment.platformType == Environment.PlatformType.WEB)
        {
        }
    }

    public void LevelEvent(string action)
    {
        if (Environment.platformType == Environment.PlatformType.WEB)
        {
        }
    }

    public void LevelPenetrationEvent(string action)
    {
        if (Environment.platformType == Environment.PlatformType.WEB)
        {
            if (!mLevelPenetrations.Contains(action))
            {
                mLevelPenetrations.Add(action);
            }
            else
            {
                return;
            }
        }
    }

    public void GlobalEvent(string action)
    {
        if (Environment.platformType == Environment.PlatformType.WEB)
        {
            TrackEvent("global", action, "", 0);
        }
    }

    public void FirstTimePurchaseEvent(string item)
    {
        if (Environment.platformType == Environment.PlatformType.WEB)
        {
        }
    }

    public void PurchaseEvent(string item)
    {
        if (Environment.platformType == Environment.PlatformType.WEB)
        {
            TrackEvent("purchase", item, "", 0);
        }
    }

    public void RefundEvent(string item)
    {
        if (Environment.platformType == Environment.PlatformType.WEB)
        {
        }
    }


    // Internal methods.

    private void StartAnalytics()
    {
        if (Environment.platformType == Environment.PlatformType.WEB)
        {
            // e.g. dispatchIntervalInSec -1 outside the editor gives 20; a value of 0 or more is
            // used as given.
            var dispatchPeriod = dispatchIntervalInSec >= 0 ? dispatchIntervalInSec : ( Application.isEditor ? 3 : 20 );
            GA_StartTracker(DALTETEC.Version.Major + "." + DALTETEC.Version.Minor + "." + DALTETEC.Version.Rev, dispatchPeriod, mEnableLog);
            mDeviceID = SystemInfo.deviceUniqueIdentifier;
        }
    }

    private void TrackEvent(string category, string action, string label, int value)
    {
        if (Environment.platformType == Environment.PlatformType.WEB)
        {
            GA_TrackEvent(category, action, label, value);
        }
    }

    private void TrackPage(string page)
    {
        if (Environment.platformType == Environment.PlatformType.WEB)
        {
        }
    }


    // MonoBehaviour interfaces.

    private void Awake()
    {
        mInst = this;
        StartAnalytics();
        // Setting mInst first lets Update's guard pass; the object then persists across scene
        // loads.
        DontDestroyOnLoad(this);
    }

    private void Start()
    {
        // Device name.
        mPhoneModel = SystemInfo.deviceModel;

        // Global FPS stats.
        mGlobalFPS.Init();
        mLevelFPS.Init();
        fpsTimeLeft = FPS_INTERVAL;

        // Track cordy.
        mCordy = FindObjectOfType<Cordy>();
    }

    private void HeatMap()
    {
        if (mCordy != null)
        {
            var stat = mCordy.GetHeatMapStat();
            // Only X and Z are sent, truncated to int, and only when the stat exists.
            if (stat.exists)
            {
                Analytics.CustomEvent("HeatMap", new Dictionary<string, object>
                {
                    { "LevelIndex", stat.levelIndex },
                    { "X", (int)stat.position.x },
                    { "Z", (int)stat.position.z },
                });
            }
        }
    }

    private void Update()
    {
        if (mInst == null) return;

        // Heat-map time only accumulates while a chapter level is loaded and a Cordy was found in
        // Start.
        if (ChapterManager.current != null && ChapterManager.current.level != null && mCordy != null)
        {
            heatMapTimeAccum += Time.deltaTime;
            if (heatMapTimeAccum >= heapMapIntervalInSec)
            {
                // Subtracting keeps the overrun: with a 10 second interval and 10.3 seconds
                // accumulated, 0.3 carries into the next interval.
                heatMapTimeAccum -= heapMapIntervalInSec;
                HeatMap();
            }
        }

        fpsFrames++;
        fpsTimeLeft -= Time.deltaTime;

        if (fpsTimeLeft <= 0.0f)
        {
            // The window ends once fpsTimeLeft reaches zero or below, so fps is the frame count
            // over one second, e.g. 58 frames give 58; any overrun is dropped when the window
            // restarts.
            var fps = fpsFrames / FPS_INTERVAL;
            mGlobalFPS.Update(fps);
            mLevelFPS.Update(fps);
            fpsTimeLeft = FPS_INTERVAL;
            fpsFrames = 0;
        }
    }

    /// <summary>
    /// A mutable struct held in fields: Init and Update change those fields in place, but a copy
    /// held in a local would change only the copy.
    /// </summary>
    private struct FPSData
    {
        public float mMinFPS;
        public float mMaxFPS;
        public float mAvgFPS;
        public float mAvgAccum;
        public int mUpdateCount;

        public void Init()
        {
            // Min and max start at the opposite extremes so the first Update sets both.
            mMinFPS = float.MaxValue;
            mMaxFPS = float.MinValue;
            mAvgFPS = 0.0f;
            mAvgAccum = 0.0f;
            mUpdateCount = 0;
        }

        public void Update(float fps)
        {
            mMinFPS = Mathf.Min(mMinFPS, fps);
            mMaxFPS = Mathf.Max(mMaxFPS, fps);
            mAvgAccum += fps;
            // Running mean: samples 60 then 50 give accum 110, count 2, avg 55.
            mAvgFPS = mAvgAccum / (++mUpdateCount);
        }
    }
}
