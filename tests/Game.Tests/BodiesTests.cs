/*
 * Checks the game's physical props (breakable crates, pushable blocks, thrown balls, rolling
 * barrels, gravity sockets and several trigger relays) by building GameObjects in the test host,
 * calling their engine messages directly with SendMessage and advancing time with Host.Step. Every
 * test starts with Host.Reset, and tests that count entries in the static lists of Closet or
 * CordyJump clear them first. Private state is read by reflection through Field or through
 * SeenBlock's accessors. The small fake classes record the calls the game code makes to them, and
 * the builders set objects up while inactive or step once before a test acts.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BodiesTests
{
    /// <summary>
    /// Counts OnBreak calls, so a test can see how many times a BreakerHook passed a break on to
    /// it.
    /// </summary>
    class Breaker : MonoBehaviour, IBreaker
    {
        public int breaks;
        public void OnBreak() { breaks++; }
    }

    // A block a test can see into: its pushers and grounding.
    class SeenBlock : Block
    {
        public int pushers => mPusherCount;
        public bool grounded => mGrounded;
    }

    /// <summary>
    /// Records StartPulling and StopPulling in call order; every other IPullable member returns a
    /// fixed value, since only that order is checked.
    /// </summary>
    class Pullable : MonoBehaviour, IPullable
    {
        public List<string> calls = new List<string>();
        public void EnablePull(bool flag, IPuller puller) { }
        public Rigidbody Body => null;
        public Plane Plane => default(Plane);
        public Transform Root => transform;
        public float GetPullDistance() => 0f;
        public bool IsGrounded => true;
        public void StartPulling(IPuller puller) { calls.Add("start"); }
        public void StopPulling(IPuller puller) { calls.Add("stop"); }
    }

    /// <summary>
    /// An IPuller with no members of its own, only handed to PullHook.
    /// </summary>
    class Puller : IPuller { }

    /// <summary>
    /// Walks from the runtime type up through each base type, because DeclaredOnly makes GetField
    /// see only the fields declared on that one type; a field declared on a base class is found on
    /// a later pass. A name that no type declares also gives null, the same result as a field
    /// holding null.
    /// </summary>
    static object Field(object o, string name)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(o);
        }
        return null;
    }

    /// <summary>
    /// Allows a distance of 1e-4 for results built from rotations and trigonometry. The failure
    /// message uses Vector3's one-decimal ToString, so both sides can print the same text while
    /// still differing.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-4f, expected + " != " + actual);
    }

    /// <summary>
    /// The parent is set before localPosition, so the position is taken relative to the parent and
    /// not to the world.
    /// </summary>
    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// Returns the collider rather than the object, because trigger messages are sent with a
    /// Collider argument.
    /// </summary>
    static Collider Robot(Vector3 position)
    {
        var go = new GameObject("robot");
        go.tag = "Cordy";
        go.transform.position = position;
        return go.AddComponent<SphereCollider>();
    }

    // A breakable crate with one piece one unit above its centre and a breaker sensor.
    static Breakable Crate(out BreakablePiece piece)
    {
        // A BreakableManager object is made with every crate, ahead of the crate and its pieces.
        new GameObject("manager").AddComponent<BreakableManager>();
        var go = new GameObject("crate");
        var breakable = go.AddComponent<Breakable>();
        var p = Child(go, "piece", Vector3.up);
        p.AddComponent<MeshRenderer>();
        p.AddComponent<BoxCollider>();
        p.AddComponent<Rigidbody>();
        piece = p.AddComponent<BreakablePiece>();
        Child(go, "sensor", Vector3.zero).AddComponent<BreakableSensor>();
        // One step lets the new components run their start-up, so the piece's starting pose (one
        // unit up, no rotation) is the pose Rewind later brings back.
        Host.Step(1);
        return breakable;
    }

    [Fact]
    public void BreakableBreaksOnceOnTickPiecesFadeAndHideRewindRestores()
    {
        Host.Reset();
        var crate = Crate(out var piece);
        var body = piece.GetComponent<Rigidbody>();
        var robot = Robot(Vector3.zero);
        robot.gameObject.AddComponent<BreakerHook>();

        // The robot carrying a BreakerHook enters the sensor before Break is called, and the power
        // read back is cordyBreakPower, not the 50 passed in.
        crate.GetComponentInChildren<BreakableSensor>().SendMessage("OnTriggerEnter", robot);
        crate.Break(50f, Vector3.zero, 5f);
        Assert.Equal(crate.cordyBreakPower, (float)Field(crate, "mExplosionPower"));
        // Break only arms the crate: the piece is still kinematic here, and it is released to
        // physics, with a small upward speed, on a later step within the next seven.
        Assert.True(body.isKinematic);

        Host.Step(7);
        Assert.Equal("Broken", Field(crate, "mState").ToString());
        Assert.False(body.isKinematic);
        Assert.InRange(body.velocity.y, 0.001f, 0.1f);

        // Pieces stay visible through a still period before fading: shown 67 steps after the break
        // (7 + 60), hidden by 202 (67 + 135).
        Host.Step(60);
        Assert.True(piece.GetComponent<MeshRenderer>().enabled);
        Host.Step(120 + 15);
        Assert.False(piece.GetComponent<MeshRenderer>().enabled);

        // Where the fall left it.
        piece.transform.position = new Vector3(2f, -3f, 0f);
        piece.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
        // Rewind, here with a null Dispatcher, undoes both the fall and the fade: state Idle, the
        // piece back at its start pose, shown, kinematic and with a white material.
        crate.Rewind((Dispatcher)null);
        Assert.Equal("Idle", Field(crate, "mState").ToString());
        Assert.Equal(Vector3.up, piece.transform.position);
        Assert.Equal(Quaternion.identity, piece.transform.rotation);
        Assert.True(piece.GetComponent<MeshRenderer>().enabled);
        Assert.True(body.isKinematic);
        Assert.Equal(Color.white, piece.GetComponent<MeshRenderer>().sharedMaterial.color);

        // A second break fades it again only after its still time.
        crate.OnBreak();
        // OnBreak called directly, with no sensor contact, breaks the crate again, and 67 steps
        // later the piece is still shown.
        Host.Step(7 + 60);
        Assert.True(piece.GetComponent<MeshRenderer>().enabled);
    }

    [Fact]
    public void DispatcherBreakHasNoForceExplosionsThrowFastPiecesOutAtOnceRewindWaitsForBroken()
    {
        Host.Reset();
        var crate = Crate(out var piece);
        // Break(Dispatcher) takes no power or centre, so the released piece has zero velocity
        // after seven steps. The Rewind sent straight after, before the crate is Broken, does not
        // stop the fade that follows.
        crate.Break((Dispatcher)null);
        crate.Rewind((Dispatcher)null);
        Host.Step(7);
        Assert.Equal(Vector3.zero, piece.GetComponent<Rigidbody>().velocity);
        // With no force the piece is still shown 128 steps after the break and hidden by 143.
        Host.Step(121);
        Assert.True(piece.GetComponent<MeshRenderer>().enabled);
        Host.Step(15);
        Assert.False(piece.GetComponent<MeshRenderer>().enabled);

        // A plain Rewind readies the crate again; a power of 2000 then throws the piece fast
        // enough that it is hidden within 27 steps, without the still period of the slower breaks.
        crate.Rewind();
        crate.Break(2000f, Vector3.zero, 5f);
        Host.Step(7 + 20);
        Assert.False(piece.GetComponent<MeshRenderer>().enabled);
    }

    [Fact]
    public void BreakerHookPassesOnBreakToEveryBreakerOnItsObject()
    {
        Host.Reset();
        var go = new GameObject("robot");
        // Components are added while the object is inactive, so both breakers, one added before
        // the hook and one after, are on the object by the time it activates.
        go.SetActive(false);
        var a = go.AddComponent<Breaker>();
        var hook = go.AddComponent<BreakerHook>();
        var b = go.AddComponent<Breaker>();
        go.SetActive(true);
        hook.OnBreak();
        Assert.Equal((1, 1), (a.breaks, b.breaks));
    }

    [Fact]
    public void BlockCountsPushersTracksGroundSoundsEveryTwoSecondsAndJoinsAContainerOnce()
    {
        Host.Reset();
        // Both lists are static, and the asserts below expect exact counts in them.
        Closet.planeModificationHistory.Clear();
        Closet.planeModificationList.Clear();
        var go = new GameObject("block");
        go.AddComponent<Rigidbody>();
        go.AddComponent<BoxCollider>();
        var sound = go.AddComponent<AudioSource>();
        var block = go.AddComponent<SeenBlock>();
        block.AddPusher(); block.AddPusher(); block.RemovePusher();
        // Two adds and one remove leave one pusher; a block with nothing under it is not grounded
        // after two steps.
        Host.Step(2);
        Assert.Equal(1, block.pushers);
        Assert.False(block.grounded);

        var container = new GameObject("closet");
        var planar = container.AddComponent<Closet.PlanarContainer>();
        planar.planes = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            // Five planes at heights 0 to 4, all with the container's up direction.
            planar.planes[i] = Child(container, "plane" + i, new Vector3(0f, i, 0f)).transform;
        }
        var wall = container.AddComponent<BoxCollider>();
        // The first contact is silent, one 120 steps later plays the sound, and a third contact
        // straight after is silent again, so there is a wait between sounds.
        block.SendMessage("OnTriggerEnter", wall);
        Assert.False(sound.isPlaying);
        Host.Step(120);
        block.SendMessage("OnTriggerEnter", wall);
        Assert.True(sound.isPlaying);
        sound.Stop();
        block.SendMessage("OnTriggerEnter", wall);
        Assert.False(sound.isPlaying);

        // Of the three contacts only one joins the container: the block is listed once and each
        // Closet list holds a single entry.
        Assert.Equal(new List<GameObject> { go }, planar.planarObjects);
        Assert.Single(Closet.planeModificationHistory);
        var history = Closet.planeModificationHistory[0];
        Assert.Same(block, history.obj);
        Assert.Equal(block.plane.normal, history.oldPlane.normal);
        // A plane with normal up through height h has distance -h, so the history's new plane is
        // the top one at y = 4, while the pending change below holds the one at y = 3.
        Assert.Equal((Vector3.up, -4f, false), (history.newPlane.normal, history.newPlane.distance, history.isFall));
        var change = Closet.planeModificationList[0];
        Assert.Equal((block, -3f), (change.obj as SeenBlock, change.newPlane.distance));
        Assert.Single(Closet.planeModificationList);
    }

    [Fact]
    public void GroundedBlockHitByABlockStopsAndDeactivatedContainersTakeNone()
    {
        Host.Reset();
        Closet.planeModificationHistory.Clear();
        var hitter = new GameObject("hitter").AddComponent<SeenBlock>();
        hitter.gameObject.AddComponent<BoxCollider>();
        hitter.transform.position = new Vector3(5f, 0f, 0f);
        var below = new GameObject("below");
        below.AddComponent<BoxCollider>();
        // The block to be grounded sits one unit above this one, and it counts as grounded because
        // the thing under it is a Block.
        below.AddComponent<Block>();
        var go = new GameObject("grounded");
        go.transform.position = Vector3.up;
        var body = go.AddComponent<Rigidbody>();
        var col = go.AddComponent<BoxCollider>();
        var grounded = go.AddComponent<SeenBlock>();
        // Resting on another block, it is grounded and stops when hit; with that block gone, it is pushed.
        Host.Step(2);
        Assert.True(grounded.grounded);
        body.velocity = Vector3.right;
        // The Collision carries the grounded block's collider and is sent to the hitter, so the
        // hitter acts on what it struck: a grounded target has its velocity zeroed.
        hitter.SendMessage("OnCollisionEnter", new Collision(col));
        Assert.Equal(Vector3.zero, body.velocity);
        below.SetActive(false);
        Host.Step(2);
        Assert.False(grounded.grounded);
        body.velocity = Vector3.right;
        hitter.SendMessage("OnCollisionEnter", new Collision(col));
        Assert.Equal(Vector3.right, body.velocity);

        var planar = new GameObject("closet").AddComponent<Closet.PlanarContainer>();
        // A deactivated container ignores a block's trigger: it lists nothing and no plane change
        // is recorded.
        planar.deactivated = true;
        hitter.SendMessage("OnTriggerEnter", planar.gameObject.AddComponent<BoxCollider>());
        Assert.Empty(planar.planarObjects);
        Assert.Empty(Closet.planeModificationHistory);
    }

    /// <summary>
    /// Builds the plug's children while inactive, so Plug starts up with Root, Head, Tail, Ground,
    /// Air and Cord and Head's Spin child already there; only Head, Ground and Air get renderers.
    /// </summary>
    static Plug MakePlug()
    {
        var go = new GameObject("plug");
        go.SetActive(false);
        foreach (var name in new[] { "Root", "Head", "Tail", "Ground", "Air", "Cord" })
        {
            var c = Child(go, name, Vector3.zero);
            if (name == "Head" || name == "Ground" || name == "Air") c.AddComponent<MeshRenderer>();
        }
        Child(go.transform.Find("Head").gameObject, "Spin", Vector3.zero);
        var plug = go.AddComponent<Plug>();
        go.SetActive(true);
        return plug;
    }

    /// <summary>
    /// throwFactor 10 and breakSpeed 1 are the numbers the ball asserts rely on; a kinematic ball
    /// is not dragged when pulled (see the still ball below).
    /// </summary>
    static Ball MakeBall(Vector3 position, bool kinematic = false)
    {
        var go = new GameObject("ball");
        go.transform.position = position;
        go.AddComponent<Rigidbody>().isKinematic = kinematic;
        go.AddComponent<SphereCollider>();
        var ball = go.AddComponent<Ball>();
        ball.throwFactor = 10f;
        ball.breakSpeed = 1f;
        return ball;
    }

    [Fact]
    public void BallFollowsThePlugFliesFlatWhenThrownAndBreaksOnHitsOrWhenSlow()
    {
        Host.Reset();
        new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
        var plug = MakePlug();
        var ball = MakeBall(new Vector3(0f, 1f, 0f));
        var still = MakeBall(Vector3.zero, kinematic: true);
        Host.Step(1);

        ((IThrowable)still).BeginPull(plug);
        ((IThrowable)ball).BeginPull(plug);
        // The plug moves to (4, 7), but the pulled ball follows only in x and keeps its own y of
        // 1, while the kinematic ball stays put; a held ball's collider is off.
        plug.transform.position = new Vector3(4f, 7f, 0f);
        Host.Step(2);
        Assert.Equal(new Vector3(4f, 1f, 0f), ball.transform.position);
        Assert.Equal(Vector3.zero, still.transform.position);
        Assert.False(ball.GetComponent<Collider>().enabled);

        ((IThrowable)ball).Throw(new Vector3(0.6f, 0.8f, 0f));
        // Throwing along (0.6, 0.8) gives a velocity of (6, 0, 0): the horizontal part times
        // throwFactor 10, with the vertical part dropped, so the ball flies flat with its collider
        // back on.
        Host.Step(5);
        Assert.True(ball);
        Assert.Equal(new Vector3(6f, 0f, 0f), ball.rigidbody.velocity);
        Assert.True(ball.GetComponent<Collider>().enabled);

        var crate = new GameObject("crate");
        crate.AddComponent<Breakable>();
        // Hitting a Breakable leaves the ball alive, while hitting a plain collider destroys it by
        // the next step.
        ball.SendMessage("OnTriggerEnter", crate.AddComponent<BoxCollider>());
        Host.Step(1);
        Assert.True(ball);
        ball.SendMessage("OnTriggerEnter", new GameObject("wall").AddComponent<BoxCollider>());
        Host.Step(1);
        Assert.False(ball);

        var slow = MakeBall(Vector3.zero);
        Host.Step(1);
        ((IThrowable)slow).Throw(Vector3.right);
        // Slowed to 0.5, under breakSpeed 1, the thrown ball destroys itself within three steps.
        slow.rigidbody.velocity = new Vector3(0.5f, 0f, 0f);
        Host.Step(3);
        Assert.False(slow);
    }

    [Fact]
    public void BallDestroyedWhileHeldUnplugs()
    {
        Host.Reset();
        var plug = MakePlug();
        // Spin starts under Head; once the held ball is destroyed, the plug has moved Spin under
        // Root, which is how the unplug shows.
        var spin = plug.transform.ExtractChildWithName("Spin");
        var ball = MakeBall(Vector3.zero);
        Host.Step(1);
        ((IThrowable)ball).BeginPull(plug);
        Object.Destroy(ball.gameObject);
        Host.Step(1);
        Assert.Equal("Root", spin.parent.name);
    }

    /// <summary>
    /// Builds a World from (name, value, object) entries while inactive, so the entries are in
    /// place before World starts up.
    /// </summary>
    static World Level(params (string name, string value, GameObject go)[] entries)
    {
        var world = new GameObject("world");
        world.SetActive(false);
        var w = world.AddComponent<World>();
        w.entries = System.Array.ConvertAll(entries, e => new World.Entry { name = e.name, value = e.value, gameObject = e.go });
        world.SetActive(true);
        return w;
    }

    /// <summary>
    /// A barrel facing +x, two units off the play plane, with capsule radius 0.5 and an inner mesh
    /// 2 long in z; everything is set before activation so Barrel starts up with it.
    /// </summary>
    static Barrel MakeBarrel()
    {
        var go = new GameObject("barrel");
        go.SetActive(false);
        go.transform.forward = Vector3.right;
        // Two units behind the level's play plane (z = 0).
        go.transform.position = new Vector3(0f, 0f, 2f);
        go.AddComponent<Rigidbody>();
        go.AddComponent<CapsuleCollider>().radius = 0.5f;
        var inner = Child(go, "inner", Vector3.zero);
        inner.AddComponent<MeshFilter>().mesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 2f)) };
        inner.AddComponent<MeshRenderer>();
        var barrel = go.AddComponent<Barrel>();
        barrel.cuttingCollider = Child(go, "cut", Vector3.zero).AddComponent<BoxCollider>();
        barrel.speed = 3f;
        barrel.gravity = -5f;
        barrel.doPlaneToggleInitial = true;
        go.SetActive(true);
        return barrel;
    }

    [Fact]
    public void BarrelRollsOnItsPlaneSwitchesPlaneOnATriggerPausingAndSpinsItsInnerMesh()
    {
        Host.Reset();
        Host.frameDeltaTime = Time.fixedDeltaTime;
        var floor = new GameObject("floor");
        floor.transform.position = new Vector3(0f, -2f, 0f);
        Level(("barrelMovingPlane", null, floor), ("barrelRotationAngleStep", "10", null), ("barrelOffsetSign", "1", null));
        var barrel = MakeBarrel();
        var body = barrel.rigidbody;
        Host.Step(3);
        // The capsule height follows the inner mesh's length along z, which is 2.
        Assert.Equal(2.0f, barrel.GetComponent<CapsuleCollider>().height, 2);
        Near(Vector3.up, barrel.plane.normal);
        // Along its track at speed, nudged toward the play plane by the tilt for radius 0.5 at
        // distance 2: 2·atan(0.0625) = 7.15°, × 0.9 a step.
        Near(new Vector3(3f, -5f, 0f), body.velocity.WithZ(0f));
        Assert.Equal(-7.1527f * 0.81f, body.velocity.z, 3);
        // While rolling, the cutting collider is kept far away, at y = 1000.
        Near(new Vector3(0f, 1000f, 0f), barrel.cuttingCollider.transform.position);
        var inner = barrel.transform.Find("inner");
        // Frame time equals the fixed step here, and an angle step of 10 over three steps gives 30
        // degrees about -z.
        Assert.Equal(Quaternion.AngleAxis(30f, new Vector3(0, 0, -1f)), inner.localRotation);

        floor.transform.rotation = Quaternion.AngleAxis(30f, Vector3.forward);
        var trigger = new GameObject("ramp") { tag = "world_plane_moving" }.AddComponent<BoxCollider>();
        barrel.SendMessage("OnTriggerEnter", trigger);
        // The moving-plane trigger makes the barrel pause: with its velocity zeroed it is still at
        // rest four steps later, and three steps after that it rolls on the floor's tilted plane.
        body.velocity = Vector3.zero;
        Host.Step(4);
        Assert.Equal(Vector3.zero, body.velocity);
        Host.Step(3);
        Near(floor.transform.up, barrel.plane.normal);
        Near(Vector3.right * 3f + floor.transform.up * -5f, body.velocity.WithZ(0f));
        // On the ramp the nudge starts again from 0.8.
        Assert.InRange(body.velocity.z, -0.8f, -0.5f);
    }

    [Fact]
    public void PausedGameKeepsTheBarrelsPlaneAndAPlaneContainerStopsIt()
    {
        Host.Reset();
        var floor = new GameObject("floor");
        Level(("barrelXZPlane", null, floor));
        var barrel = MakeBarrel();
        // Without an inner mesh the barrel rolls and spins nothing.
        Object.DestroyImmediate(barrel.transform.Find("inner").gameObject);
        Host.Step(1);
        // With no inner mesh the steps must log no exception.
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
        floor.transform.rotation = Quaternion.AngleAxis(30f, Vector3.forward);
        // While paused the trigger is ignored, so the plane stays up even though the floor has
        // since tilted.
        Game.paused = true;
        barrel.SendMessage("OnTriggerEnter", new GameObject("ramp") { tag = "world_plane_moving" }.AddComponent<BoxCollider>());
        Game.paused = false;
        Near(Vector3.up, barrel.plane.normal);

        var closet = new GameObject("closet");
        closet.AddComponent<Closet.PlanarContainer>();
        // A plane container's trigger takes the floor's current, tilted plane at once and disables
        // the barrel.
        barrel.SendMessage("OnTriggerEnter", closet.AddComponent<BoxCollider>());
        Near(floor.transform.up, barrel.plane.normal);
        Assert.False(barrel.enabled);
    }

    [Fact]
    public void GravitySocketPullsTheFrontHookInItsConeFreezesItAndSnapsWhileItsSensorIsOn()
    {
        Host.Reset();
        var level = new GameObject("level");
        var socketGo = Child(level, "socket", Vector3.zero);
        socketGo.transform.forward = Vector3.right;
        socketGo.AddComponent<SphereCollider>();
        var socket = socketGo.AddComponent<GravitySocket>();
        socket.triggerTag = "pullee";
        socket.allowFreezeOffPlane = true;
        socket.isFreezing = true;
        int snapped = 0, unsnapped = 0;
        socket.onSnapped += s => snapped++;
        socket.onUnsnapped += s => unsnapped++;
        var sensor = Child(socketGo, "sensor", Vector3.zero);
        sensor.AddComponent<SphereCollider>();
        sensor.AddComponent<GravitySocketCordySensor>();
        // Each hook is a ball under the level, tagged with the socket's triggerTag and given a
        // GravitySocketHook.
        Ball Hook(Vector3 at)
        {
            var ball = MakeBall(at);
            ball.transform.parent = level.transform;
            ball.tag = "pullee";
            ball.gameObject.AddComponent<GravitySocketHook>();
            return ball;
        }
        var front = Hook(new Vector3(2f, 0f, 0f));
        // The aside ball never enters the socket's trigger, and it is never pulled.
        var aside = Hook(new Vector3(1f, 1.5f, 0f));
        Host.Step(1);

        socket.SendMessage("OnTriggerEnter", front.GetComponent<Collider>());
        Host.Step(2);
        // Entering the socket alone does not pull; the pull starts only once the robot is inside
        // the sensor.
        Assert.Equal(Vector3.zero, front.rigidbody.velocity);
        var robot = Robot(Vector3.zero);
        sensor.SendMessage("OnTriggerEnter", robot);
        Host.Step(3);
        // With the robot in the sensor, the front hook moves back toward the socket (negative x)
        // and snaps once.
        Assert.True(front.rigidbody.velocity.x < 0f);
        Assert.Equal(Vector3.zero, aside.rigidbody.velocity);
        Assert.Equal((1, 0), (snapped, unsnapped));
        front.transform.position = new Vector3(2f, 0f, 1f);
        Host.Step(1);
        // With allowFreezeOffPlane set, a frozen hook moved off the plane to z = 1 keeps that z.
        Assert.Equal(1f, front.transform.position.z);

        front.transform.position = new Vector3(2.5f, 3f, 0f);
        Host.Step(1);
        // Moved to (2.5, 3, 0), it unsnaps once.
        Assert.Equal((1, 1), (snapped, unsnapped));

        sensor.SendMessage("OnTriggerExit", robot);
        front.transform.position = new Vector3(2f, 0f, 0f);
        var v = front.rigidbody.velocity;
        Host.Step(3);
        // With the robot out of the sensor, the velocity stays as it was even back in front of the
        // socket; once the hook has also left the socket, the robot coming back does not pull it
        // either.
        Assert.Equal(v, front.rigidbody.velocity);
        socket.SendMessage("OnTriggerExit", front.GetComponent<Collider>());
        sensor.SendMessage("OnTriggerEnter", robot);
        Host.Step(3);
        Assert.Equal(v, front.rigidbody.velocity);
    }

    [Fact]
    public void HangStandTargetAndPullHookPassTheirContactsOn()
    {
        Host.Reset();
        var robot = Robot(Vector3.zero);
        var hang = robot.gameObject.AddComponent<CordyHang>();
        var ledge = new GameObject("ledge").AddComponent<HangTrigger>();
        ledge.transform.position = new Vector3(0f, -1f, 0f);
        ledge.SendMessage("OnTriggerEnter", robot);
        // A ledge below the robot (y = -1) is not taken as its hang trigger; one above it (y = 2)
        // is.
        Assert.Null(Field(hang, "mTrigger"));
        ledge.transform.position = new Vector3(0f, 2f, 0f);
        ledge.SendMessage("OnTriggerEnter", robot);
        Assert.Same(ledge, Field(hang, "mTrigger"));

        CordyJump.targets.Clear();
        var stand = new GameObject("stand").AddComponent<StandTargetTrigger>();
        stand.floor = new GameObject("floor").transform;
        var crab = new GameObject("crab");
        var shell = Child(crab, "shell", Vector3.zero).AddComponent<BoxCollider>();
        var back = Child(crab, "back", Vector3.zero);
        back.AddComponent<TargetableTrigger>();
        var backCol = back.AddComponent<BoxCollider>();
        stand.SendMessage("OnTriggerEnter", shell);
        // The shell has no TargetableTrigger and adds no target; the back does, and that puts a
        // StandTargetTriggerHelper holding the stand's floor on the crab, the back's parent.
        Assert.Empty(CordyJump.targets);
        stand.SendMessage("OnTriggerEnter", backCol);
        var helper = crab.GetComponent<StandTargetTriggerHelper>();
        Assert.Equal(new List<MonoBehaviour> { helper }, CordyJump.targets);
        Assert.Same(stand.floor, helper.floor);
        var backCol2 = back.AddComponent<SphereCollider>();
        stand.SendMessage("OnTriggerEnter", backCol2);
        // A second collider on the same back does not add the helper twice.
        Assert.Equal(new List<MonoBehaviour> { helper }, CordyJump.targets);
        stand.SendMessage("OnTriggerExit", shell);
        stand.SendMessage("OnTriggerExit", backCol);
        Host.Step(1);
        Assert.True(helper);
        Assert.Equal(new List<MonoBehaviour> { helper }, CordyJump.targets);
        stand.SendMessage("OnTriggerExit", backCol2);
        Host.Step(1);
        // The helper stays while any back collider is still inside; when the last one leaves, it
        // is dropped from the targets and destroyed by the next step.
        Assert.Empty(CordyJump.targets);
        Assert.False(crab.GetComponent<StandTargetTriggerHelper>());

        var door = new GameObject("door");
        var pullable = door.AddComponent<Pullable>();
        var hook = Child(door, "hook", Vector3.zero).AddComponent<PullHook>();
        hook.StartPulling(new Puller());
        hook.StopPulling(new Puller());
        // The hook is a child of the door, and it passes both calls, in order, to the IPullable on
        // its parent.
        Assert.Equal(new List<string> { "start", "stop" }, pullable.calls);
    }
}
