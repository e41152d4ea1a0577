/*
 * Builds small scenes of robot, doors, levers, launchers, outlets, plugs, pickups and signs from
 * bare GameObjects, then drives them with Host.Step frames, direct calls and SendMessage trigger
 * events. It checks the transforms, counters and flags that result. Robot and Level set up the
 * shared pieces most tests need, and later assertions read the robot back through statics such as
 * Cordy.input and Cordy.instance. Each test begins with Host.Reset, and some objects are kept
 * inactive while their components are added so that their setup runs only once every part is in
 * place.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PropsTests
{
    // The robot as a level holds it, tagged for triggers, with its door and freefall controllers.
    static Cordy Robot()
    {
        var go = new GameObject("cordy");
        // In Unity, components added to an inactive object get Awake and OnEnable only when the
        // object is activated at the end, by which time every sibling component is already
        // attached.
        go.SetActive(false);
        go.tag = "Cordy";
        go.transform.forward = Vector3.right;
        go.AddComponent<Rigidbody>();
        go.AddComponent<CapsuleCollider>();
        go.AddComponent<CordyStatus>();
        go.AddComponent<CordyInput>();
        go.AddComponent<CordyWalk>();
        go.AddComponent<CordyFreefall>();
        var cordy = go.AddComponent<Cordy>();
        go.AddComponent<CordyEnterDoor>();
        go.AddComponent<AutoActivator>();
        // This radius is what the stay-open kick test expects the collider to use afterwards.
        cordy.alternateRadius = 0.3f;
        go.SetActive(true);
        return cordy;
    }

    // The level's shared sound and effect tables.
    static void Level()
    {
        var go = new GameObject("level");
        go.AddComponent<sfxManager>().sounds = new AudioClip[0];
        go.AddComponent<DTC>();
    }

    /// <summary>
    /// Setting Transform.parent keeps the child's world position, so the new child sits at the
    /// parent's origin only when the parent is at the world origin.
    /// </summary>
    static Transform Child(GameObject parent, string name)
    {
        var t = new GameObject(name).transform;
        t.parent = parent.transform;
        return t;
    }

    /// <summary>
    /// Built inactive, like the robot: a hinge child with a start marker facing +x, an open sound
    /// on the door itself and a close sound on its own child; open gives the starting state and
    /// startDoor sets defaultStartDoor.
    /// </summary>
    static Door MakeDoor(bool open, bool startDoor)
    {
        var go = new GameObject("door");
        go.SetActive(false);
        go.AddComponent<Rigidbody>();
        go.AddComponent<BoxCollider>();
        var door = go.AddComponent<Door>();
        door.hinge = Child(go, "hinge");
        Child(door.hinge.gameObject, "start").forward = Vector3.right;
        door.openSound = go.AddComponent<AudioSource>();
        door.closeSound = Child(go, "closeSound").gameObject.AddComponent<AudioSource>();
        door.open = open;
        door.defaultStartDoor = startDoor;
        go.SetActive(true);
        return door;
    }

    /// <summary>
    /// Game time is halved for the close, so it needs about twice the steps: the open is done
    /// within 9 steps, while the close is still midway at 9 and done by 19.
    /// </summary>
    [Fact]
    public void DoorTurnsItsHingeInGameTimeSoundsOnRealChangesAndPlacesTheRobotOnce()
    {
        Host.Reset();
        var cordy = Robot();
        var door = MakeDoor(false, true);
        door.transform.position = new Vector3(5f, 0f, 0f);
        int opening = 0, closing = 0;
        door.onOpening += d => opening++;
        door.onClosing += d => closing++;
        // Closed, the hinge sits at 90 degrees of local y; fully open it reads 0.
        Assert.Equal(90f, door.hinge.localEulerAngles.y, 2);

        // Open plays its sound and raises onOpening at once, before any step runs.
        door.Open();
        Assert.True(door.openSound.isPlaying);
        Assert.Equal(1, opening);
        Host.Step(3);
        Assert.InRange(door.hinge.localEulerAngles.y, 1f, 89f);
        Host.Step(6);
        Assert.True(door.open);
        Assert.Equal(0f, door.hinge.localEulerAngles.y, 2);
        // Opening places the robot half a unit past the door, at x 5.5 against the door's x 5, and
        // disables input.
        Assert.Equal(new Vector3(5.5f, 0f, 0f), cordy.transform.position);
        Assert.False(Cordy.input.enabledInput);

        door.openSound.Stop();
        // Opening an already open door plays no sound and raises no event, as the final (1, 1)
        // count confirms.
        door.Open();
        Assert.False(door.openSound.isPlaying);
        Cordy.input.enabledInput = true;
        // The robot is put back at the origin with input enabled, so the close can be shown to
        // leave both alone.
        cordy.transform.position = Vector3.zero;
        TimeCategoryHack.SetScale(TimeCategory.Game, 0.5f);
        door.Close();
        Assert.True(door.closeSound.isPlaying);
        Host.Step(9);
        Assert.InRange(door.hinge.localEulerAngles.y, 1f, 89f);
        Host.Step(10);
        TimeCategoryHack.SetScale(TimeCategory.Game, 1f);
        Assert.False(door.open);
        Assert.Equal(90f, door.hinge.localEulerAngles.y, 2);
        Assert.Equal((1, 1), (opening, closing));
        // Closing neither moves the robot nor takes input away.
        Assert.Equal(Vector3.zero, cordy.transform.position);
        Assert.True(Cordy.input.enabledInput);
    }

    /// <summary>
    /// After a first call that changes nothing visible, a kick while enteredDoor is this door
    /// disables input, launches the body, hands control to the walk controller and lets the door
    /// close; a door set to stay open walks the robot out along (0, 0, -1) instead and keeps open.
    /// </summary>
    [Fact]
    public void DoorKickOutArmsFirstThenPushesTheEnteredRobotOutOrWalksItForward()
    {
        Host.Reset();
        Level();
        var cordy = Robot();
        var enter = cordy.GetComponent<CordyEnterDoor>();
        var door = MakeDoor(true, false);
        cordy.transform.position = new Vector3(0f, 2f, 0f);
        enter.enteredDoor = door.gameObject;

        // The first kick leaves input enabled even with the door entered, and so does a kick while
        // no door is entered.
        door.KickOutCordy(null);
        Assert.True(Cordy.input.enabledInput);
        enter.enteredDoor = null;
        door.KickOutCordy();
        Assert.True(Cordy.input.enabledInput);

        enter.enteredDoor = door.gameObject;
        door.KickOutCordy();
        Assert.False(Cordy.input.enabledInput);
        Assert.Equal(new Vector3(30f, 6f, 0f), cordy.body.velocity);
        // The expected position is 3 units along the normalized (3, 0, -1.8) plus 2.1 up, about
        // (2.57, 2.1, -1.54).
        Assert.Equal(0f, Vector3.Distance(Vector3.Normalize(new Vector3(3f, 0f, -1.8f)) * 3f + new Vector3(0f, 2.1f, 0f), cordy.transform.position), 4);
        Assert.Same(cordy.cordyWalk, cordy.controller);
        Host.Step(10);
        // The door, open since creation, has closed within the 10 steps.
        Assert.False(door.open);

        var stay = MakeDoor(true, false);
        stay.stayOpenAfterKick = true;
        stay.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        enter.enteredDoor = stay.gameObject;
        // Two calls, since the first kick on a door shows no effect; the second walks the robot
        // forward.
        stay.KickOutCordy();
        stay.KickOutCordy();
        Assert.Equal(0f, Vector3.Distance(new Vector3(0f, 0f, -1f), cordy.body.velocity), 4);
        Assert.Equal(0f, Vector3.Distance(new Vector3(0f, 0f, -1f), cordy.transform.forward), 4);
        // The collider now uses alternateRadius, 0.3 as set in Robot.
        Assert.Equal(0.3f, cordy.collider.radius);
        Host.Step(10);
        // With stayOpenAfterKick the door is still open after the same 10 steps.
        Assert.True(stay.open);
    }

    /// <summary>
    /// The trigger starts door entry only for the robot's own collider, making CordyEnterDoor the
    /// controller with enteredDoor set to the door.
    /// </summary>
    [Fact]
    public void EnterDoorTriggerTouchedByThePlayerStartsTheRobotsDoorEntry()
    {
        Host.Reset();
        var cordy = Robot();
        var door = MakeDoor(true, false);
        var go = new GameObject("enterDoor");
        go.AddComponent<PlayerTrigger>();
        go.AddComponent<EnterDoorTrigger>().door = door;
        // One step lets the new trigger components start before any trigger message arrives.
        Host.Step(1);
        var other = new GameObject("ball").AddComponent<SphereCollider>();
        go.SendMessage("OnTriggerEnter", other);
        // The ball's collider leaves the walk controller in charge.
        Assert.Same(cordy.cordyWalk, cordy.controller);

        go.SendMessage("OnTriggerEnter", cordy.collider);
        var enter = cordy.GetComponent<CordyEnterDoor>();
        Assert.Same(door.gameObject, enter.enteredDoor);
        Assert.Same(enter, cordy.controller);
    }

    /// <summary>
    /// At initialPosition 0 the Rotor rests at fovDegrees, 30. With easing it moves step by step
    /// toward position 1; without easing a return reaches its target in one step.
    /// </summary>
    [Fact]
    public void LeverStaysWhereItIsPlacedAndEasesOrSnapsToItsInitialPosition()
    {
        Host.Reset();
        var go = new GameObject("lever");
        go.AddComponent<TouchableFX>();
        var rotor = Child(go, "Rotor");
        var lever = go.AddComponent<Lever>();
        lever.initialPosition = 0f;
        lever.fovDegrees = 30f;
        // Placed forward, it starts there and stays.
        Host.Step(120);
        Assert.Equal(30f, rotor.localEulerAngles.x, 3);

        lever.initialPosition = 1f;
        lever.doEasing = true;
        lever.ReturnToInitialPosition(null);
        Host.Step(1);
        // Drops of 6 and then 5.4 fit a tenth of the remaining gap per step toward -30: 30 + 0.1 ×
        // (-30 - 30) = 24, then 24 + 0.1 × (-30 - 24) = 18.6.
        Assert.Equal(24f, rotor.localEulerAngles.x, 3);
        Host.Step(1);
        Assert.Equal(18.6f, rotor.localEulerAngles.x, 3);
        lever.initialPosition = 0f;
        lever.doEasing = false;
        lever.ReturnToInitialPosition(null);
        Host.Step(1);
        // Without easing the rotor is back at 30 after a single step.
        Assert.Equal(30f, rotor.localEulerAngles.x, 3);
    }

    /// <summary>
    /// Press needs a launchTarget and a robot in the Physics state; it then moves the robot toward
    /// the target at (10, -4, 0), and InitiateLaunch turns the robot's motion into a freefall shot.
    /// </summary>
    [Fact]
    public void LauncherButtonMovesAPhysicsRobotTowardItsTargetAndLaunchesWithBoosts()
    {
        Host.Reset();
        Level();
        var cordy = Robot();
        cordy.clamp = new Cordy.ClampParams { Fast = 5f, Top = 10f, Bonus = 2f };
        var boost = new GameObject("boostFX");
        Resources.Register("PFX/BLE/Boost", boost);
        var button = new GameObject("launcher").AddComponent<LauncherButton>();
        button.launchSpeed = 9f;
        button.launchHeight = 4f;
        int pressed = 0;
        button.onPressed += d => pressed++;
        Host.Step(1);

        button.Press();
        // Without launchTarget, Press only logs a message.
        Assert.Contains(Host.Log, l => l.Contains("No target is specified"));
        button.launchTarget = new GameObject("target").transform;
        button.launchTarget.position = new Vector3(10f, -4f, 0f);
        button.Press();
        // With a target but the robot not in Physics, onPressed is not raised and the robot stays
        // at the origin.
        Assert.Equal((0, Vector3.zero), (pressed, cordy.transform.position));

        cordy.stateMachine.EnterState(Cordy.State.Physics);
        button.Press();
        Assert.Equal(1, pressed);
        Assert.Equal(new Vector3(7f, 0f, 0f), cordy.transform.position);
        // Two objects whose names start with boostFX, the registered one counted among them.
        Assert.Equal(2, Object.FindObjectsOfType<GameObject>().Count(g => g.name.StartsWith("boostFX")));

        cordy.body.velocity = new Vector3(7f, 0f, 0f);
        button.SendMessage("InitiateLaunch", button);
        Assert.Equal(Cordy.State.FreefallShot, cordy.state);
        // The launch zeroes the body's velocity and gives the freefall controller the motion:
        // moveDir +x, launchYThreshold equal to launchHeight 4, and a speed of launchSpeed 9 plus
        // 1.2.
        Assert.Equal(Vector3.zero, cordy.body.velocity);
        Assert.Equal(0f, Vector3.Distance(Vector3.right, cordy.freefall.moveDir), 5);
        Assert.Equal(4f, cordy.freefall.launchYThreshold);
        Assert.Equal(9f + 0.8f + 0.4f, cordy.freefall.speed, 4);
        Host.Step(1);
        // The controller becomes the freefall controller only after the next step.
        Assert.Same(cordy.freefall, cordy.controller);
    }

    /// <summary>
    /// At the lower limit nothing happens. Past the upper limit with lockAtMax set, the locker
    /// fires onLocked once, flips the axis from forward to back and zeroes the angular velocity.
    /// </summary>
    [Fact]
    public void HingeLockerReversesTheAxisStopsTheSpinAndLocksAtALockedLimit()
    {
        Host.Reset();
        var go = new GameObject("gate");
        var body = go.AddComponent<Rigidbody>();
        var hinge = go.AddComponent<HingeJoint>();
        hinge.axis = Vector3.forward;
        hinge.limits = new JointLimits { min = -30f, max = 30f };
        var locker = go.AddComponent<HingeLocker>();
        locker.lockAtMax = true;
        int locked = 0;
        locker.onLocked += d => locked++;
        body.angularVelocity = new Vector3(0f, 0f, 2f);
        hinge.angle = -30f;
        Host.Step(1);
        // An angle of -30 sits at the min limit, so there is no lock and no axis change.
        Assert.Equal((0, Vector3.forward), (locked, hinge.axis));
        hinge.angle = 31f;
        Host.Step(1);
        // 31 is past the max of 30.
        Assert.Equal((1, Vector3.back, Vector3.zero), (locked, hinge.axis, body.angularVelocity));
    }

    /// <summary>
    /// Rotated 90 degrees about y, the belt's forward is +x, so the xyz of _DirOfMotion is forward
    /// scaled by autoScrollUVsFactor, (2, 0, 0), and w carries motionSpeed 3.
    /// </summary>
    [Fact]
    public void ConveyorSetsItsMaterialMotionFromItsForward()
    {
        Host.Reset();
        var go = new GameObject("belt");
        go.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        go.AddComponent<MeshRenderer>();
        var belt = go.AddComponent<Conveyor>();
        belt.motionSpeed = 3f;
        belt.autoScrollUVsFactor = 2f;
        Host.Step(1);
        var dir = go.GetComponent<Renderer>().material.GetVector("_DirOfMotion");
        Assert.Equal(0f, ((Vector3)dir - new Vector3(2f, 0f, 0f)).magnitude, 4);
        Assert.Equal(3f, dir.w);
    }

    [Fact]
    public void OutletIsTouchableByChargeChargesUpAndItsFXReact()
    {
        Host.Reset();
        var cordy = Robot();
        var block = new GameObject("block");
        block.AddComponent<Rigidbody>();
        block.AddComponent<PlaneBody>();
        var go = Child(block, "outlet").gameObject;
        go.SetActive(false);
        go.AddComponent<MeshRenderer>();
        var outlet = go.AddComponent<Outlet>();
        outlet.inputSphere = new Outlet.InputSphere { radius = 2f };
        var fx = go.AddComponent<OutletFX>();
        fx.litUpTexture = new Texture2D(1, 1);
        go.SetActive(true);
        Host.Step(1);

        bool can, could, should, high; float boost;
        ((ITouchable)outlet).GetTouchableInfo(out can, out could, out should, out high, out boost);
        // With no charge the outlet reports can false and could true.
        Assert.Equal((false, true), (can, could));
        cordy.cordyStatus.chargeCount = 1;
        ((ITouchable)outlet).GetTouchableInfo(out can, out could, out should, out high, out boost);
        // With one charge it reports can true and could false.
        Assert.Equal((true, false), (can, could));

        int charged = 0, idempotent = 0;
        outlet.onCharged += d => charged++;
        outlet.onIdempotentCharge += () => idempotent++;
        outlet.DoPlug();
        Host.Step(1);
        // DoPlug shows litUpTexture on the renderer after a step.
        Assert.Same(fx.litUpTexture, go.GetComponent<Renderer>().material.mainTexture);

        block.transform.position = new Vector3(1f, 2f, 0f);
        // The block is moved before the call and back after it; a step later it stands at (1, 2,
        // 0) again, the position it had at call time.
        outlet.ChargeThisBabyUp(null);
        block.transform.position = Vector3.zero;
        // Right after the call the block is turned to 270 degrees about z, and the input sphere
        // has grown from radius 2 to 3.
        Assert.Equal(270f, block.transform.eulerAngles.z, 3);
        Assert.Equal(3f, outlet.inputSphere.radius);
        Host.Step(1);
        Assert.Equal(new Vector3(1f, 2f, 0f), block.transform.position);
        Assert.Equal(1, charged);
        // Charging swaps the renderer to the Unlit/AlphaSelfIllumAdd shader.
        Assert.Equal("Unlit/AlphaSelfIllumAdd", go.GetComponent<Renderer>().material.shader.name);

        outlet.DoCharge();
        // DoCharge on the charged outlet takes the robot from 1 charge to 2 and raises
        // onIdempotentCharge once.
        Assert.Equal((2, 1), (cordy.cordyStatus.chargeCount, idempotent));
        outlet.SetChargedNoSideEffects();
        ((ITouchable)outlet).GetTouchableInfo(out can, out could, out should, out high, out boost);
        // After SetChargedNoSideEffects both can and could are false.
        Assert.Equal((false, false), (can, could));
    }

    [Fact]
    public void PlugPointsAlongItsCordFixesToAnOutletAndReturnsOnRetract()
    {
        Host.Reset();
        var go = new GameObject("plug");
        go.SetActive(false);
        var root = Child(go, "Root");
        var head = Child(go, "Head");
        var spin = Child(head.gameObject, "Spin");
        foreach (var part in new[] { Child(go, "Ground"), Child(go, "Air"), head })
            part.gameObject.AddComponent<MeshRenderer>();
        Child(go, "Tail");
        Child(go, "Cord");
        var plug = go.AddComponent<Plug>();
        plug.wireMaterial = new Material(Shader.Find("Wire"));
        go.SetActive(true);
        // Activation gives the Cord child a CordyCord.
        Assert.NotNull(go.transform.Find("Cord").GetComponent<CordyCord>());

        plug.SetPosition(Vector3.zero, new Vector3(1f, 0f, 1f));
        // A direction of (1, 0, 1) from the origin gives the root a yaw of 45 degrees.
        Assert.Equal(45f, root.eulerAngles.y, 3);
        // _Difference holds the offset scaled by 20, with w 0.
        Assert.Equal(new Vector4(20f, 0f, 20f, 0f), plug.wireMaterial.GetVector("_Difference"));

        var outlet = new GameObject("outlet").AddComponent<Outlet>();
        outlet.plugSpinObject = Child(outlet.gameObject, "spinHere");
        plug.OnConnectTo(outlet);
        Host.Step(2);
        // Once connected, the Spin part is reparented under the outlet's plugSpinObject.
        Assert.Same(outlet.plugSpinObject, spin.parent);
        plug.SetPosition(Vector3.zero, new Vector3(-1f, 0f, 1f));
        // While connected the root keeps 45 even for (-1, 0, 1), which gives 315 once the plug is
        // free again.
        Assert.Equal(45f, root.eulerAngles.y, 3);

        plug.OnRetract();
        Host.Step(2);
        Assert.Same(root, spin.parent);
        plug.SetPosition(Vector3.zero, new Vector3(-1f, 0f, 1f));
        // After retract, Spin is back under Root and the root follows the direction again, 315.
        Assert.Equal(315f, root.eulerAngles.y, 3);
    }

    [Fact]
    public void PlugPickupGivesAGearPerRobotEntryAndSpins()
    {
        Host.Reset();
        var cordy = Robot();
        var go = new GameObject("pickup");
        var rotor = Child(go, "Rotor");
        var pickup = go.AddComponent<PlugPickup>();
        pickup.rotorSpeed = 60f;
        Host.Step(1);
        // At rotorSpeed 60 one step turns the rotor 1 degree, which fits steps of 1/60 second.
        Assert.Equal(1f, rotor.eulerAngles.y, 3);

        go.SendMessage("OnTriggerEnter", new GameObject("rock").AddComponent<SphereCollider>());
        go.SendMessage("OnTriggerEnter", cordy.collider);
        go.SendMessage("OnTriggerEnter", cordy.collider);
        // The rock's collider gives nothing, and each robot entry gives one gear, so two.
        Assert.Equal(2, cordy.cordyStatus.gearCount);
        Host.Step(90);
        Assert.False(pickup.enabled);
        // After 90 steps the pickup has disabled itself, with its rotor at 270 about x.
        Assert.Equal(270f, rotor.eulerAngles.x, 2);
    }

    [Fact]
    public void AppDropIsCollectedOnceWhileActivatedAndSparesAFullRobotWhenTold()
    {
        Host.Reset();
        var cordy = Robot();
        var world = new GameObject("world").AddComponent<World>();
        world.entries = new[] { new World.Entry { name = "animGotAppDrop", value = "true" } };
        world.gameObject.AddComponent<SharedSoundFX>().calmBlaze = world.gameObject.AddComponent<AudioSource>();
        var go = new GameObject("drop");
        go.AddComponent<SphereCollider>();
        go.AddComponent<MeshRenderer>();
        go.AddComponent<Light>();
        go.AddComponent<AudioSource>();
        var rotor = Child(go, "rotor");
        var drop = go.AddComponent<AppDrop>();
        drop.doNotCollectIfAlreadyFullCharge = true;
        int collected = 0;
        drop.onCollected += d => collected++;
        Host.Step(1);

        // Before Enable, a robot entry collects nothing.
        go.SendMessage("OnTriggerEnter", cordy.collider);
        drop.Enable(null);
        cordy.cordyStatus.chargeCount = CordyStatus.kMaxCharge;
        // At kMaxCharge with doNotCollectIfAlreadyFullCharge set, the drop stays activated and
        // uncollected.
        go.SendMessage("OnTriggerEnter", cordy.collider);
        Assert.Equal((0, true), (collected, drop.activated));

        cordy.cordyStatus.chargeCount = 2;
        go.SendMessage("OnTriggerEnter", cordy.collider);
        go.SendMessage("OnTriggerEnter", cordy.collider);
        // From 2 charges one collection gives 3 and deactivates the drop; the second entry adds
        // nothing.
        Assert.Equal((1, 3, false), (collected, cordy.cordyStatus.chargeCount, drop.activated));
        // Once collected, the drop's collider, renderer and light are all off.
        Assert.False(go.GetComponent<Collider>().enabled || go.GetComponent<Renderer>().enabled || go.GetComponent<Light>().enabled);
        Assert.True(world.GetComponent<SharedSoundFX>().calmBlaze.isPlaying);
        Host.Step(61);
        Assert.Equal(60f, rotor.localEulerAngles.z, 2);
        // After 61 steps the rotor reads 60 about z and the scale x reads -6.
        Assert.Equal(-6f, go.transform.localScale.x, 3);
    }

    [Fact]
    public void CollectibleGearHidesEmitsSoundsWhenCollectedThenFollowsItsCollector()
    {
        foreach (var mode in new[] { RenderMode.Lite, RenderMode.HD })
        {
            Host.Reset();
            // renderMode is shared static state, so it is set on every pass and restored after the
            // loop.
            QualitySettingsManager.qualitySettings.renderMode = mode;
            Level();
            DTC.instance.allowGearsSfx = "gears";
            var sound = Child(sfxManager.instance.gameObject, "gears").gameObject.AddComponent<SharedSoundFX>();
            var cordy = Robot();
            var go = new GameObject("gear");
            go.transform.position = new Vector3(0f, 3f, 0f);
            var emitter = Child(go, "Collect").gameObject.AddComponent<ParticleEmitter>();
            var geom = Child(go, "Geom").gameObject.AddComponent<MeshRenderer>();
            go.AddComponent<CollectibleGear>().rotationSpeed = 60f;
            Host.Step(1);
            // rotationSpeed 60 turns the gear 1 degree in one step.
            Assert.Equal(1f, go.transform.localEulerAngles.y, 3);

            go.SendMessage("OnTriggerEnter", cordy.collider);
            go.SendMessage("OnTriggerEnter", cordy.collider);
            // Two entries leave 50 particles and hide the Geom renderer.
            Assert.Equal(50, emitter.particleCount);
            Assert.False(geom.enabled);
            // The shared gears sound is moved to the gear's position.
            Assert.Equal(go.transform.position, sound.transform.position);
            cordy.transform.position = new Vector3(5f, 0f, 0f);
            Host.Step(40);
            // Following the robot at (5, 0, 0) for 40 steps, the gear's x lands within 0.001 of 5
            // in HD but may be up to 5.8 in Lite, and its y drops from 3 to between 1.2 and 2.
            Assert.InRange(go.transform.position.x, 5f, mode == RenderMode.HD ? 5.001f : 5.8f);
            Assert.InRange(go.transform.position.y, 1.2f, 2f);
        }
        // Lite is restored so later tests do not run with HD.
        QualitySettingsManager.qualitySettings.renderMode = RenderMode.Lite;
    }

    [Fact]
    public void CollectibleOutfitUnlocksOnceEquipsTheFirstAndPlaysItsEffects()
    {
        Host.Reset();
        Robot();
        var mgr = new GameObject("outfits").AddComponent<OutfitMgr>();
        var outer = new GameObject("outer");
        var geom = Child(outer, "Geom");
        var parent = Child(outer, "bubble");
        var go = Child(parent.gameObject, "outfit").gameObject;
        var rotor = Child(go, "Rotor");
        rotor.gameObject.AddComponent<ParticleEmitter>();
        var emitterRenderer = rotor.gameObject.AddComponent<ParticleRenderer>();
        go.AddComponent<AutoActivatorOnVisibility>();
        var outfit = go.AddComponent<CollectibleOutfit>();
        Host.Step(1);
        // The particle renderer's alpha starts at 0.
        Assert.Equal(0f, emitterRenderer.material.color.a);

        go.SendMessage("OnTriggerEnter", Cordy.instance.collider);
        go.SendMessage("OnTriggerEnter", Cordy.instance.collider);
        // Two entries unlock exactly one outfit, equip index 0 and set characterExploded.
        Assert.Equal((1, 0, true), (mgr.outfitList.Count, mgr.equippedIndex, mgr.characterExploded));
        Host.Step(30);
        // At 30 steps the outer Geom is scaled to 1.025 and the particle alpha is between 0.5 and
        // 0.6; 40 steps later the scale is back to 1, the alpha is 0 and the renderer is off.
        Assert.Equal(1.025f, geom.localScale.x);
        Assert.InRange(emitterRenderer.material.color.a, 0.5f, 0.6f);
        Host.Step(40);
        Assert.Equal((1f, 0f, false), (geom.localScale.x, emitterRenderer.material.color.a, emitterRenderer.enabled));

        mgr.EquipOutfit(3);
        outfit.Enable(null);
        go.SendMessage("OnTriggerEnter", Cordy.instance.collider);
        // Once re-enabled and touched, the list stays at one outfit and the equipped index 3 is
        // kept.
        Assert.Equal((1, 3), (mgr.outfitList.Count, mgr.equippedIndex));
    }

    [Fact]
    public void ArrowSignTurnsToTheLevelsArrowAtStartAndToTheNamedTarget()
    {
        Host.Reset();
        var world = new GameObject("world").AddComponent<World>();
        world.entries = new[] { new World.Entry { name = "arrowIndex", value = "1" } };
        var go = new GameObject("sign");
        var sign = go.AddComponent<ArrowSign>();
        sign.rotor = Child(go, "rotor");
        sign.targetRotations = new[] { 0f, 90f, -45f };
        // There is one RotateTo action per entry of targetRotations, indexed from 0.
        Assert.Equal(new[] { "RotateTo 0", "RotateTo 1", "RotateTo 2" }, sign.ListDynamicActions());
        Host.Step(170);
        // The world's arrowIndex 1 selects entry 1, 90 degrees, reached within 170 steps.
        Assert.Equal(90f, sign.rotor.localEulerAngles.z, 2);

        sign.DoAction(null, "Spin 2");
        sign.DoAction(null, "RotateTo 2");
        Host.Step(180);
        // -45 reads back as 315 because localEulerAngles lies in 0 to 360, hence the DeltaAngle
        // comparison.
        Assert.Equal(0f, Mathf.DeltaAngle(-45f, sign.rotor.localEulerAngles.z), 2);
    }

    [Fact]
    public void CenterOfMassMovesTheBodysCentreToItsMarkerOnlyWhenOverriding()
    {
        Host.Reset();
        foreach (var over in new[] { true, false })
        {
            var go = new GameObject("barrel");
            var body = go.AddComponent<Rigidbody>();
            var com = go.AddComponent<CenterOfMass>();
            com.overrideCenterOfMass = over;
            com.center = Child(go, "com");
            com.center.localPosition = new Vector3(0f, -1f, 0.5f);
            Host.Step(1);
            // With the override set, the body's centerOfMass equals the marker's local position;
            // without it, it stays zero.
            Assert.Equal(over ? new Vector3(0f, -1f, 0.5f) : Vector3.zero, body.centerOfMass);
        }
    }
}
