/*
 * Builds the robot with all its controllers, input, status and optional sounds, plus outlets, a
 * camera with a set yaw and a throwable crate, then drives them with Host.Reset, Host.Step and
 * simulated Input. The tests check charge and gear counting, deferred controller switching and
 * stuns, how keys, axes and touches become a move direction, walking speeds and drag, swinging,
 * breaking, throwing, sound playback, rig screen images, props and materials, and ThrowHelper's
 * collider changes. Each test begins with Host.Reset, so state does not carry over from one test
 * to the next.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CordyTests
{
    // A pickup a level would hold: a plane body that can be thrown.
    class Crate : PlaneBody, IThrowable
    {
        /// <summary>
        /// Holds the direction from the last Throw call so asserts can read it.
        /// </summary>
        public Vector3 thrown;
        public PlaneBody AsPlaneBody() => this;
        public GameObject GetColliderGroup() => gameObject;
        public bool CanPull() => true;
        /// <summary>
        /// The pull and lift hooks accept every request and do nothing, so Throw is the only call
        /// that leaves a trace.
        /// </summary>
        public void BeginPull(Plug plug) { }
        public void BeganPull() { }
        public bool BeginLift() => true;
        public void Throw(Vector3 direction) { thrown = direction; }
    }

    static AudioSource Sound(GameObject robot, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = robot.transform;
        var s = go.AddComponent<AudioSource>();
        // Each sound gets its own empty clip, so asserts can tell which sound a spawned
        // AudioSource is playing by comparing clips.
        s.clip = new AudioClip(name, 0f);
        return s;
    }

    // The robot as a level holds it, facing +x; one Step is one physics step.
    internal static Cordy Robot(bool sounds = false)
    {
        Host.frameDeltaTime = Time.fixedDeltaTime;
        var go = new GameObject("cordy");
        // The robot stays inactive until every component and tuning value is in place, so their
        // Awake and OnEnable see final values.
        go.SetActive(false);
        go.transform.forward = Vector3.right;
        go.AddComponent<Rigidbody>();
        go.AddComponent<CapsuleCollider>();
        go.AddComponent<CordyStatus>();
        go.AddComponent<CordyInput>().moveTouchAreaPercent = 30f;
        var walk = go.AddComponent<CordyWalk>();
        // The walking test's numbers come from these values: a cap of 5 from naturalMaxSpeed,
        // turning at 40, and drag of 0.1 or 5.
        walk.forceXAccelerate = 20f; walk.forceXDecelerateSlow = 5f; walk.forceXDecelerateFast = 10f;
        walk.forceXDecelerateTurning = 40f; walk.naturalMaxSpeed = 5f; walk.maxPushBoostSpeed = 8f;
        walk.unhinderedDrag = 0.1f; walk.liftingDrag = 2f; walk.inputDisabledIdleDrag = 5f;
        go.AddComponent<CordyStunned>().stunDuration = 0.5f;
        var swing = go.AddComponent<CordySwing>();
        // A plugHookeWhenVertical of 20 gives the (0, 20, 0) velocity in the swing test.
        swing.plugHookeWhenVertical = 20f; swing.plugHookeWhenHorizontal = 10f; swing.breakVelocity = 100f;
        var thrower = go.AddComponent<CordyThrow>();
        thrower.plugSpeed = 100f;
        if (sounds)
        {
            var sfx = go.AddComponent<CordySFX>();
            sfx.jump = Sound(go, "jump"); sfx.pullUp = Sound(go, "pullUp"); sfx.turnLeft = Sound(go, "turnLeft");
            sfx.turnRight = Sound(go, "turnRight"); sfx.charge = Sound(go, "charge"); sfx.throwBlocked = Sound(go, "throwBlocked");
            sfx.throwSound = Sound(go, "throw"); sfx.connect = Sound(go, "connect"); sfx.chargeBlocked = Sound(go, "chargeBlocked");
        }
        var cordy = go.AddComponent<Cordy>();
        // The attach point is a separate root object, not a child of the robot.
        cordy.plugAttachPoint = new GameObject("attach").transform;
        go.SetActive(true);
        return cordy;
    }

    static Outlet Socket(Vector3 position, Outlet.MoveType type = Outlet.MoveType.Static)
    {
        var go = new GameObject("outlet");
        go.transform.position = position;
        go.AddComponent<PlaneBody>();
        var outlet = go.AddComponent<Outlet>();
        // Static is the default; callers pass PullThisToCordy or PullCordyToThis to choose the
        // throw's outcome.
        outlet.moveType = type;
        return outlet;
    }

    static Camera MainCamera(float yaw)
    {
        var cam = new GameObject("camera");
        cam.tag = "MainCamera";
        // Only the yaw is set; the turn and ThrowHelper tests rely on this camera angle.
        cam.transform.eulerAngles = new Vector3(0f, yaw, 0f);
        cam.AddComponent<CordyCamera>();
        return cam.AddComponent<Camera>();
    }

    [Fact]
    public void StatusClampsChargeReportsTheRestAndCountsGearsAndTime()
    {
        Host.Reset();
        var status = new GameObject("robot").AddComponent<CordyStatus>();
        int charged = -9, discharged = -9, earned = 0;
        status.onCharge += n => charged = n;
        status.onDischarge += n => discharged = n;
        status.onEarnedGears += n => earned += n;

        status.chargeCount = 5;
        // Charge stops at 6 and reports the excess, 5 + 3 - 6 = 2; Discharge stops at 0 and
        // reports 1 - 3 = -2; charging 4 from 0 reports no excess, 0.
        status.Charge(3);
        Assert.Equal((6, 2), (status.chargeCount, charged));
        status.chargeCount = 1;
        status.Discharge(3);
        Assert.Equal((0, -2), (status.chargeCount, discharged));
        status.Charge(4);
        Assert.Equal((4, 0), (status.chargeCount, charged));

        status.EarnGears(2);
        status.EarnGears(3);
        Assert.Equal((5, 5), (status.gearCount, earned));

        // 30 steps that add up to 0.5 s means 1/60 s per step after Host.Reset, because this test
        // does not set frameDeltaTime.
        Host.Step(30);
        Assert.Equal(0.5f, status.playSeconds, 3);
    }

    [Fact]
    public void RobotStartsWalkingRunsItsControllerAndSwitchesControllers()
    {
        Host.Reset();
        var cordy = Robot();
        Assert.Same(cordy, Cordy.instance);
        // Walking is switched on by the first controller change, not when the component is added.
        Assert.False(cordy.cordyWalk.enabled);
        var changes = new System.Collections.Generic.List<(ICordyController, ICordyController)>();
        cordy.onControllerDidChange += (p, n) => changes.Add((p, n));

        Input.SetKey(KeyCode.RightArrow, true);
        Host.Step(3);
        Assert.Same(cordy.cordyWalk, cordy.controller);
        Assert.True(cordy.cordyWalk.enabled);
        Assert.True(cordy.playerVelocity.x > 0f);
        // The robot writes playerVelocity to its body velocity.
        Assert.Equal(cordy.playerVelocity, cordy.body.velocity);

        // Requests wait until the next step, and of two requests in the same step the later one,
        // Stunned, is applied.
        cordy.RequestController<CordySwing>();
        cordy.RequestController<CordyStunned>();
        Assert.Same(cordy.cordyWalk, cordy.controller);
        Host.Step(1);
        Assert.Same(cordy.cordyStunned, cordy.controller);
        // The first change comes from no controller, then walking hands over to stunned, and the
        // swing request never shows up.
        Assert.Equal(new (ICordyController, ICordyController)[] { (null, cordy.cordyWalk), (cordy.cordyWalk, cordy.cordyStunned) }, changes);
        Assert.False(cordy.cordyWalk.enabled);

        // A hit lengthens this stun by stunInterval; the next stun lasts stunDuration again.
        cordy.cordyStunned.stunInterval = 0.5f;
        cordy.cordyStunned.hitCount = 1;
        Host.Step(30);
        Assert.Same(cordy.cordyStunned, cordy.controller);
        Host.Step(30);
        Assert.Same(cordy.cordyWalk, cordy.controller);
        cordy.RequestController<CordyStunned>();
        Host.Step(30);
        Assert.Same(cordy.cordyWalk, cordy.controller);
        // SetController switches at once, with no step in between.
        cordy.SetController(cordy.GetComponent<CordySwing>());
        Assert.IsType<CordySwing>(cordy.controller);
    }

    [Fact]
    public void InputTurnsKeysAxesAndTouchesIntoTheMoveDirection()
    {
        Host.Reset();
        var input = new GameObject("cordy").AddComponent<CordyInput>();
        input.moveTouchAreaPercent = 30f;
        Input.SetKey(KeyCode.RightArrow, true);
        Host.Step(1);
        // RightArrow sets a direction of 1 and raises right but not left.
        Assert.Equal((1f, true, false), (input.moveDirection, input.right, input.left));
        Input.SetKey(KeyCode.RightArrow, false);
        Input.SetAxis("Horizontal", -0.5f);
        Host.Step(1);
        Assert.Equal((-0.5f, true), (input.moveDirection, input.left));
        Input.SetAxis("Horizontal", 0f);

        // A touch at y 500 gives no movement, while finger 4, which begins at y 50 and is dragged
        // from x 1000 to x 100, gives -1.
        Input.SetTouches(new Touch { fingerId = 3, position = new Vector2(100f, 500f), phase = TouchPhase.Began });
        Host.Step(1);
        Assert.Equal(0f, input.moveDirection);
        Input.SetTouches(new Touch { fingerId = 4, position = new Vector2(1000f, 50f), phase = TouchPhase.Began });
        Host.Step(1);
        Input.SetTouches(new Touch { fingerId = 4, position = new Vector2(100f, 60f), phase = TouchPhase.Moved });
        Host.Step(1);
        Assert.Equal(-1f, input.moveDirection);
        Input.SetTouches(new Touch { fingerId = 4, position = new Vector2(100f, 60f), phase = TouchPhase.Ended });
        Host.Step(1);
        // Once the touch ends and the touch list is empty, the direction returns to 0.
        Input.SetTouches();
        Host.Step(1);
        Assert.Equal(0f, input.moveDirection);

        Input.SetKey(KeyCode.A, true);
        // While input is disabled, a held A key counts for nothing; after enabling, A gives -1
        // with no new key press.
        input.DisableInput(null);
        Host.Step(1);
        Assert.Equal((0f, true), (input.moveDirection, input.isUserInputDisabled));
        input.EnableInput(null);
        Host.Step(1);
        Assert.Equal(-1f, input.moveDirection);
    }

    [Fact]
    public void WalkingSpeedsUpHoldsTurnsCoastsAndIsCapped()
    {
        Host.Reset();
        var cordy = Robot();
        Input.SetKey(KeyCode.RightArrow, true);
        Host.Step(40);
        float top = cordy.playerVelocity.x;
        // After 40 steps the speed sits just above naturalMaxSpeed 5 and then stays there.
        Assert.InRange(top, 5f, 5.4f);
        Host.Step(5);
        Assert.Equal(top, cordy.playerVelocity.x);
        Assert.Equal(0.1f, cordy.rigidbody.drag);

        Input.SetKey(KeyCode.RightArrow, false);
        Host.Step(5);
        // Letting go of the key does not slow the robot in these five steps.
        Assert.Equal(top, cordy.playerVelocity.x);

        Input.SetKey(KeyCode.LeftArrow, true);
        Host.Step(2);
        // Turning takes forceXDecelerateTurning 40 per second off the speed: two 0.02 s steps
        // remove 1.6.
        Assert.Equal(top - 2f * 40f * 0.02f, cordy.playerVelocity.x, 3);
        Host.Step(10);
        Assert.True(cordy.playerVelocity.x < 0f);

        cordy.SendMessage("ResetSpeedCap");
        Host.Step(1);
        // After ResetSpeedCap, one step with LeftArrow still held leaves -1/60.
        Assert.Equal(-1f / 60f, cordy.playerVelocity.x, 4);

        Input.SetKey(KeyCode.LeftArrow, false);
        cordy.cordyInput.DisableInput(null);
        Host.Step(1);
        // With input disabled, drag becomes inputDisabledIdleDrag 5.
        Assert.Equal(5f, cordy.rigidbody.drag);
        Assert.InRange(cordy.playerVelocity.x, -2f, -1.5f);

        // In Pause mode the robot's velocity is set to 0.
        cordy.gameModel.mode = GameModel.GameMode.Pause;
        Host.Step(1);
        Assert.Equal(0f, cordy.playerVelocity.x);
    }

    [Fact]
    public void SwingPullsTowardThePlugAndLetsGoIntoWalking()
    {
        Host.Reset();
        var cordy = Robot();
        var outlet = Socket(new Vector3(0f, 10f, 0f));
        Host.Step(1);
        var swing = cordy.GetComponent<CordySwing>();
        cordy.body.velocity = cordy.playerVelocity = new Vector3(3f, 0f, 0f);
        swing.SwingTo(outlet);
        cordy.SetController(swing);
        Host.Step(1);
        // With the outlet 10 straight above, one step drops the horizontal 3 and gives an upward
        // 20.
        Assert.Equal(new Vector3(0f, 20f, 0f), cordy.playerVelocity);

        Host.Step(1);
        Assert.Same(swing, cordy.controller);
        cordy.cordyWalk.naturalMaxSpeed = 2f;
        // A body velocity of (12, 0, 3) ends the swing: walking takes over with x capped to
        // naturalMaxSpeed 2 and z dropped.
        cordy.body.velocity = new Vector3(12f, 0f, 3f);
        Host.Step(1);
        Assert.Same(cordy.cordyWalk, cordy.controller);
        Assert.Equal(new Vector3(2f, 0f, 0f), cordy.playerVelocity);

        swing.SwingTo(outlet);
        cordy.SetController(swing);
        ((IBreaker)swing).OnBreak();
        Assert.Same(cordy.cordyWalk, cordy.controller);
    }

    [Fact]
    public void BreakingBouncesBackFromAWallWithinAUnitAheadElseForward()
    {
        Host.Reset();
        var cordy = Robot();
        cordy.cordyWalk.breakObjectExitSpeed = 3f;
        var wall = new GameObject("wall");
        wall.AddComponent<BoxCollider>().size = new Vector3(1f, 3f, 2f);
        Host.Step(1);
        // The wall is 1 wide, so its near face sits at x - 0.5: 0.9 for x 1.4, within a unit,
        // which gives a bounce of -3; 2.1 for x 2.6, which gives +3 forward.
        foreach (var (x, speed) in new[] { (1.4f, -3f), (2.6f, 3f) })
        {
            wall.transform.position = new Vector3(x, 0f, 0f);
            ((IBreaker)cordy.cordyWalk).OnBreak();
            Assert.Equal(new Vector3(speed, 0f, 0f), cordy.playerVelocity);
        }
    }

    [Fact]
    public void ThrowIsBlockedByAMisalignedOutletElseTakesOverAndReturnsToWalking()
    {
        Host.Reset();
        var cordy = Robot(sounds: true);
        var outlet = Socket(new Vector3(10f, 0f, 0f), Outlet.MoveType.PullThisToCordy);
        outlet.mustBeAlignedWithPlaneNormal = true;
        Host.Step(1);
        int blocked = 0; Outlet pulled = null;
        cordy.cordyThrow.onPlugBlocked += () => blocked++;
        cordy.cordyThrow.onOutletPulled += o => pulled = o;

        // The outlet has the default plane, and with mustBeAlignedWithPlaneNormal set the throw is
        // blocked: a sound on an AudioSource named EzSoundFx plays and walking stays in control.
        cordy.cordyThrow.ThrowTo(outlet);
        Assert.Equal(1, blocked);
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.clip == cordy.cordySFX.throwBlocked.clip && s.name == "EzSoundFx");
        Assert.Same(cordy.cordyWalk, cordy.controller);

        // After the plane faces +x, an invincible robot still does not switch controller; only the
        // non-invincible throw hands control to CordyThrow.
        outlet.GetComponent<PlaneBody>().SetPlane(new Plane(Vector3.right, outlet.transform.position));
        cordy.isInvincible = true;
        cordy.cordyThrow.ThrowTo(outlet);
        Assert.Same(cordy.cordyWalk, cordy.controller);
        cordy.isInvincible = false;
        cordy.cordyThrow.ThrowTo(outlet);
        Assert.Same(cordy.cordyThrow, cordy.controller);
        // A PullThisToCordy outlet is reported as pulled, and walking is back within six steps.
        Host.Step(6);
        Assert.Same(outlet, pulled);
        Assert.Same(cordy.cordyWalk, cordy.controller);

        MainCamera(0f);
        int left = 0;
        cordy.onLeftTurn += () => left++;
        Input.SetKey(KeyCode.LeftArrow, true);
        // Holding LeftArrow makes one left turn, and the held crate is then thrown along -x, in
        // the direction the robot now faces.
        Host.Step(2);
        Input.SetKey(KeyCode.LeftArrow, false);
        var crate = new GameObject("crate").AddComponent<Crate>();
        crate.isHeld = true;
        cordy.pickup = crate;
        cordy.cordyThrow.ThrowHeldObject();
        Host.Step(2);
        Assert.True(crate.thrown == Vector3.left && !crate.isHeld && left == 1);
        Assert.Null(cordy.pickup);
    }

    [Fact]
    public void ThrowAfterASwingRunsToItsEnd()
    {
        Host.Reset();
        var cordy = Robot();
        Host.Step(1);
        int swings = 0;
        cordy.cordyThrow.onBeginSwing += () => swings++;
        // Throwing to a PullCordyToThis outlet starts the one swing; the second throw, to a static
        // outlet, leaves a charge of 1 and walking in control.
        cordy.cordyThrow.ThrowTo(Socket(new Vector3(0f, 3f, 0f), Outlet.MoveType.PullCordyToThis));
        Host.Step(3);
        cordy.cordyThrow.ThrowTo(Socket(new Vector3(3f, 3f, 0f)));
        Host.Step(4);
        Assert.Equal((1, 1, cordy.cordyWalk), (swings, cordy.cordyStatus.chargeCount, cordy.controller));
    }

    [Fact]
    public void SoundsFollowControllerChangesStunAndTurns()
    {
        Host.Reset();
        var cordy = Robot(sounds: true);
        var sfx = cordy.cordySFX;
        Input.SetKey(KeyCode.RightArrow, true);
        Host.Step(2);
        // Each turn plays only its own turn sound.
        Assert.Equal((true, false), (sfx.turnRight.isPlaying, sfx.turnLeft.isPlaying));
        Input.SetKey(KeyCode.RightArrow, false);
        Input.SetKey(KeyCode.LeftArrow, true);
        Host.Step(2);
        Assert.Equal((false, true), (sfx.turnRight.isPlaying, sfx.turnLeft.isPlaying));

        var swing = cordy.GetComponent<CordySwing>();
        swing.SwingTo(Socket(new Vector3(0f, 10f, 0f)));
        cordy.SetController(swing);
        // Entering the swing plays pullUp on a loop and stops turnLeft; going back to walking
        // stops pullUp and clears its loop flag.
        Assert.Equal((true, true, false), (sfx.pullUp.isPlaying, sfx.pullUp.loop, sfx.turnLeft.isPlaying));
        cordy.SetController(cordy.cordyWalk);
        Assert.Equal((false, false), (sfx.pullUp.isPlaying, sfx.pullUp.loop));

        sfx.charge.Play();
        // A stun stops the charge sound and plays the jump clip on an AudioSource named EzSoundFx.
        cordy.cordyStunned.Stun(null);
        Assert.False(sfx.charge.isPlaying);
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.clip == sfx.jump.clip && s.isPlaying && s.name == "EzSoundFx");
        // Its own empty handler and one turn-sound handler, however often walking was entered.
        var onWalk = (System.Delegate)typeof(CordyWalk).GetField("onWalk", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(cordy.cordyWalk);
        Assert.Equal(2, onWalk.GetInvocationList().Length);
    }

    [Fact]
    public void RigScreenImagesPropsAndMaterials()
    {
        Host.Reset();
        var go = new GameObject("rig");
        // The rig stays inactive until its renderers and chest joint are assigned.
        go.SetActive(false);
        var rig = go.AddComponent<CordyRig>();
        var bodyMat = new Material(Shader.Find("Diffuse"));
        rig.body = new GameObject("body").AddComponent<SkinnedMeshRenderer>();
        rig.body.sharedMaterials = new[] { bodyMat, bodyMat };
        rig.screen = new GameObject("screen").AddComponent<MeshRenderer>();
        rig.screen.sharedMaterial = new Material(Shader.Find("Diffuse"));
        rig.chestJoint = new GameObject("chest").transform;
        go.SetActive(true);
        // Renderer.material gives the screen its own material instance, and the asserts expect the
        // rig to change textures on that instance.
        var screenMat = rig.screen.material;
        Texture2D a = new Texture2D(1, 1), b = new Texture2D(1, 1), c = new Texture2D(1, 1);

        rig.SetBaseScreenImage(a);
        Assert.Same(a, screenMat.mainTexture);
        // A modal image takes priority over the base image until it is cleared; the base set in
        // between is then shown.
        rig.SetModalScreenImage(b);
        rig.SetBaseScreenImage(c);
        Assert.Same(b, screenMat.mainTexture);
        rig.ClearModalScreenImage();
        Assert.Same(c, screenMat.mainTexture);

        // A unique name keeps this prefab's instances apart from leftovers of other tests.
        var prefab = new GameObject("hat-" + System.Guid.NewGuid());
        rig.SetCustomProp(prefab);
        // Setting the same prop twice still leaves one child on the chest joint.
        rig.SetCustomProp(prefab);
        Assert.Equal(1, rig.chestJoint.childCount);
        rig.ClearCustomProp();
        // A step runs between clearing the prop and setting it again, and the count is checked
        // after that step.
        Host.Step();
        rig.SetCustomProp(prefab);
        Assert.Equal(1, rig.chestJoint.childCount);

        var custom = new Material(Shader.Find("Diffuse"));
        rig.SetCustomMaterial(custom);
        // The custom material replaces every body slot and the screen; clearing it brings back the
        // screen's own instance.
        Assert.All(rig.body.sharedMaterials.Append(rig.screen.sharedMaterial), m => Assert.Same(custom, m));
        rig.ClearCustomMaterial();
        Assert.Same(screenMat, rig.screen.sharedMaterial);
        Assert.DoesNotContain(custom, rig.body.sharedMaterials);
    }

    [Fact]
    public void ThrowHelperRaisesTheColliderDuringAPullAndSnapsYawOnThrow()
    {
        Host.Reset();
        MainCamera(130f);
        var crate = new GameObject("crate").AddComponent<Crate>();
        var controller = crate.gameObject.AddComponent<CharacterController>();
        crate.transform.eulerAngles = new Vector3(0f, 10f, 0f);

        var helper = new ThrowHelper(crate);
        helper.OnBeganPull();
        // A pull raises the controller's height to 1003.5 and puts its center at half that,
        // 501.75.
        Assert.Equal((1003.5f, 501.75f), (controller.height, controller.center.y));
        helper.OnThrow();
        Assert.Equal(3.5f, controller.height);
        // With the camera at yaw 130, the throw sets the crate's yaw from 10 to 90 and puts the
        // height back to 3.5.
        Assert.Equal(90f, crate.transform.eulerAngles.y, 3);
        helper.Dispose();

        // Disposing a helper right after a pull also puts the height back to 3.5.
        using (var second = new ThrowHelper(crate)) second.OnBeganPull();
        Assert.Equal(3.5f, controller.height);
    }
}
