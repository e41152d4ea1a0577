using System;
using System.Collections;
using System.IO;
using UnityEngine;

// The start: plays the host's part (Unity) for one level scene. It creates the level's objects with
// the game's own components and the field values a scene would hold, then steps frames with
// scripted input and prints what the game logs and what changed.
public static class Program
{
    public class Level
    {
        public Cordy robot;
        public CordyStatus status;
        public GUIText fpsText;
        public PlugPickup pickup;
        public Analytics analytics;
    }

    // Objects are built inactive and switched on, so their fields are in place before Awake, as in a scene.
    static T Make<T>(string name, Action<T> set = null) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        var c = go.AddComponent<T>();
        set?.Invoke(c);
        go.SetActive(true);
        return c;
    }

    class SaveRunner : MonoBehaviour { }

    public static Level Build()
    {
        var level = new Level();
        Make<World>("World", w => { w.songTitle = "Farm"; w.levelIndex = 1; });
        // The floor the robot stands on; the robot is on a layer of its own, which its ground cast leaves out.
        var floor = new GameObject("Floor");
        floor.transform.position = new Vector3(0f, -1.5f, 0f);
        floor.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 4f);
        var go = new GameObject("Cordy");
        go.tag = "Cordy";
        go.layer = 8;
        go.SetActive(false);
        go.transform.forward = Vector3.right;
        go.AddComponent<Rigidbody>();
        go.AddComponent<CapsuleCollider>();
        level.status = go.AddComponent<CordyStatus>();
        go.AddComponent<CordyInput>().moveTouchAreaPercent = 30f;
        var walk = go.AddComponent<CordyWalk>();
        walk.forceXAccelerate = 20f; walk.forceXDecelerateSlow = 5f; walk.forceXDecelerateFast = 10f;
        walk.forceXDecelerateTurning = 40f; walk.naturalMaxSpeed = 5f; walk.maxPushBoostSpeed = 8f;
        walk.unhinderedDrag = 0.1f; walk.liftingDrag = 2f; walk.inputDisabledIdleDrag = 5f;
        walk.slopeBoostUp = walk.slopeBoostDown = new CordyWalk.SlopeBoostParams { maxSpeed = 5f, multifier = 1f, liftingMultifier = 1f };
        go.AddComponent<CordyStunned>().stunDuration = 0.5f;
        go.AddComponent<CordySwing>();
        go.AddComponent<CordyThrow>().plugSpeed = 100f;
        level.robot = go.AddComponent<Cordy>();
        level.robot.plugAttachPoint = new GameObject("PlugAttach").transform;
        go.SetActive(true);

        var hud = new GameObject("FPS");
        level.fpsText = hud.AddComponent<GUIText>();
        hud.AddComponent<FPS>().updateInterval = 0.5f;

        new GameObject("Glow").AddComponent<OscillationGenerator>().oscillationsPerSecond = 0.5f;

        level.pickup = Make<PlugPickup>("GearPickup", p => p.rotorSpeed = 90f);
        new GameObject("Rotor").transform.parent = level.pickup.transform;

        Make<ListingMgr>("Store", l => l.records = new[] { new ListingMgr.Record { id = "full" } });
        level.analytics = Make<Analytics>("Analytics", a => a.heapMapIntervalInSec = 1);
        Make<BillingMgr>("Billing").RequestReceived += result => Console.WriteLine($"store: {result.mType} {result.mCode}");
        return level;
    }

    static void Report(Level level, string what)
    {
        Console.WriteLine($"t={Time.time:F2}s {what}: speed {level.robot.playerVelocity.x:F2}, grounded {level.robot.isGrounded}, controller {level.robot.controller?.GetType().Name}, " +
            $"charge {level.status.chargeCount}, gears {level.status.gearCount}, play time {level.status.playSeconds:F2}s, {level.fpsText.text}");
    }

    public static void Main()
    {
        var level = Build();
        Host.Step(30);
        Report(level, "standing");
        Input.SetKey(KeyCode.RightArrow, true);
        Host.Step(60);
        Report(level, "holding right");
        Input.SetKey(KeyCode.RightArrow, false);
        Host.Step(60);
        Report(level, "coasting");
        level.analytics.LevelStarted();
        level.pickup.SendMessage("OnTriggerEnter", level.robot.collider);
        level.status.Charge(3);
        Host.Step(1);
        Report(level, "touched the gear pickup and charged");
        level.analytics.LevelFinished(true);

        // A save at the end: the game's encrypted storage writes the status into the data folder.
        Application.dataPath = Path.Combine(Path.GetTempPath(), "example-save");
        var save = new GameDataTest.Test { a = level.status.gearCount, b = level.status.playSeconds, d = "Cordy" };
        var io = new EncryptedIO<GameDataTest.Test>();
        var handle = new StorageHandle();
        io.SetParams(handle, null);
        handle._SetIOProcess(io.WriteCoroutine("save/slot0", save));
        new GameObject("Saver").AddComponent<SaveRunner>().StartCoroutine(handle);
        Host.Step(3);
        Console.WriteLine($"save: {handle.result}, {new FileInfo(Path.Combine(Application.dataPath, "save/slot0-Data")).Length} bytes");
    }
}
