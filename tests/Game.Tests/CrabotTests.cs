using UnityEngine;
using Xunit;

public class CrabotTests
{
    static T Child<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        return go.AddComponent<T>();
    }

    // A floor whose top (y = -0.5) the crab and the robot stand on, from x - width / 2 to x + width / 2.
    static GameObject Floor(float x, float width)
    {
        var go = new GameObject("floor");
        go.transform.position = new Vector3(x, -1f, 0f);
        go.AddComponent<BoxCollider>().size = new Vector3(width, 1f, 2f);
        return go;
    }

    // A crab as a level holds it, facing +x on the xy plane, on a layer of its own (its ground cast leaves
    // that layer out); one Step is one physics step.
    static Crabot MakeCrab(bool isStatic = false, bool canBeStunned = true, bool input = false)
    {
        Host.frameDeltaTime = Time.fixedDeltaTime;
        var go = new GameObject("crabot");
        go.SetActive(false);
        go.layer = 8;
        go.transform.forward = Vector3.right;
        go.AddComponent<Rigidbody>().mass = 2f;
        go.AddComponent<BoxCollider>();
        go.AddComponent<Outlet>().inputSphere = new Outlet.InputSphere { radius = 3f };
        Child<SphereCollider>(go, "sensor").isTrigger = true;
        go.transform.Find("sensor").gameObject.AddComponent<Sensor>();
        var mesh = new Mesh { vertices = new[] { new Vector3(-1f, 0f, 0f), new Vector3(1f, 1f, 0f) } };
        Child<MeshFilter>(go, "model").sharedMesh = mesh;
        go.transform.Find("model").gameObject.AddComponent<MeshRenderer>();
        Child<Rotor>(go, "rotor");
        Child<CrabUtilityDevice>(go, "device");
        var crab = go.AddComponent<Crabot>();
        crab.isStatic = isStatic; crab.canBeStunned = canBeStunned; crab.flipOnStun = true;
        crab.stunTimeout = 0.5f; crab.playerTrampolineFactor = 10f; crab.movingForceLimit = 3f;
        crab.frictionModel = 0.5f; crab.coulombFriction = 0.2f;
        var rig = go.AddComponent<CrabotRig>();
        var anim = go.GetComponent<Animation>();
        foreach (var clip in new[] { "idle_upsidedown", "falling", "roll", "landing_end", "move" })
            anim.AddClip(new AnimationClip(clip, 1f) { wrapMode = WrapMode.Loop }, clip);
        go.AddComponent<MoveState>().stateName = "move";
        var fx = go.AddComponent<CrabotFX>();
        fx.groundRotor = Child<Transform>(go, "wheel");
        var sounds = new GameObject("stunSounds");
        Child<AudioSource>(sounds, "loop").clip = new AudioClip("stun", 1f);
        Child<SharedSoundFX>(go, "stunSfx").soundsPrefab = sounds;
        if (input) go.AddComponent<SimpleCrabotInput>().sensorRadius = 0.69f;
        go.SetActive(true);
        Host.Step();
        return crab;
    }

    static Cordy MakeRobot(Vector3 position)
    {
        var go = new GameObject("cordy");
        go.SetActive(false);
        go.layer = 8;
        go.transform.position = position;
        go.AddComponent<Rigidbody>();
        go.AddComponent<CapsuleCollider>();
        var robot = go.AddComponent<Cordy>();
        go.SetActive(true);
        Host.Step();
        return robot;
    }

    static void Touch(Crabot crab, Cordy robot)
    {
        var sensor = crab.GetComponentInChildren<Sensor>();
        sensor.SendMessage("OnTriggerExit", robot.collider);
        sensor.SendMessage("OnTriggerEnter", robot.collider);
    }

    [Fact]
    public void GroundedRobotStunsCrabWhichUnstunsAndAirborneRobotBouncesOffAndFlipsIt()
    {
        Host.Reset();
        var floor = Floor(0f, 10f);
        var crab = MakeCrab();
        var robot = MakeRobot(new Vector3(-1f, 0f, 0f));
        int stunned = 0, unstunned = 0, flipped = 0;
        crab.onStunned += s => stunned++;
        crab.onUnstunned += s => unstunned++;
        crab.onFlipped += s => flipped++;
        crab.GetComponentInChildren<Sensor>().SendMessage("OnTriggerEnter", robot.collider);
        Assert.Equal(Crabot.Status.Stunned, crab.status);
        Assert.Equal(1, stunned);
        // 0.5 s of stun lasts 25 frames.
        Host.Step(24);
        Assert.Equal(Crabot.Status.Stunned, crab.status);
        Host.Step(1);
        Assert.Equal(Crabot.Status.Moving, crab.status);
        Assert.Equal(1, unstunned);

        // Grounded, it stuns the crab again; off the floor for longer than the grounded window, it bounces.
        Touch(crab, robot);
        Assert.Equal(Crabot.Status.Stunned, crab.status);
        floor.SetActive(false);
        Host.Step(6);
        Touch(crab, robot);
        Assert.Equal(Crabot.Status.FlippedOver, crab.status);
        Assert.Equal(1, flipped);
        Host.Step();
        Assert.Equal(new Vector3(10f, 0f, 0f), robot.body.velocity);
        // A flipped crab is not stunned again by a grounded robot.
        floor.SetActive(true);
        Host.Step();
        Touch(crab, robot);
        Assert.Equal(Crabot.Status.FlippedOver, crab.status);
    }

    [Fact]
    public void FlipReverseAndToggleFollowTheirRulesAndCoolDown()
    {
        Host.Reset();
        var crab = MakeCrab(canBeStunned: false);
        // Within the flip cool-down a Flip only turns a moving crab around.
        crab.Flip(null);
        Assert.Equal(Crabot.Status.Moving, crab.status);
        Assert.True(Vector3.Dot(crab.forward, Vector3.left) > 0.99f);
        Host.Step(55);
        crab.Flip(null);
        Assert.Equal(Crabot.Status.FlippedOver, crab.status);
        // Just flipped: neither Flip nor ReverseDirection turns it.
        crab.Flip(null);
        crab.ReverseDirection(null);
        Assert.Equal(Crabot.Status.FlippedOver, crab.status);
        Assert.True(Vector3.Dot(crab.forward, Vector3.left) > 0.99f);
        Host.Step(55);
        crab.Flip(null);
        Assert.Equal(Crabot.Status.Moving, crab.status);
        // A crab that can be stunned ignores Flip; a stunned one turns around only while stunning is on.
        crab.ToggleCanBeStunned(null);
        Host.Step(55);
        crab.Flip(null);
        Assert.Equal(Crabot.Status.Moving, crab.status);
        crab.Stun(null);
        crab.ReverseDirection(null);
        Assert.True(Vector3.Dot(crab.forward, Vector3.right) > 0.99f);
        crab.ToggleCanBeStunned(null);
        crab.ReverseDirection(null);
        Assert.True(Vector3.Dot(crab.forward, Vector3.right) > 0.99f);
        crab.Unstun(null);
        Assert.Equal(Crabot.Status.Moving, crab.status);

        ((IGravitySocketPullee)crab).AddForce(Vector3.up * 0.01f);
        Assert.Equal(Crabot.Status.FlippedOver, crab.status);
    }

    [Fact]
    public void StaticCrabPullsTheRobotAndHoldsFastWhileStunned()
    {
        Host.Reset();
        var crab = MakeCrab(isStatic: true, canBeStunned: false);
        var collider = crab.GetComponent<Collider>();
        Assert.Equal(Outlet.MoveType.PullCordyToThis, crab.GetComponent<Outlet>().moveType);
        crab.Stun(null);
        Assert.Equal(Crabot.Status.Stunned, crab.status);
        Assert.Equal(10f, collider.material.staticFriction);
        Assert.Equal(10f, collider.material.dynamicFriction);
        // A static crab's stun timer runs once a frame.
        Host.Step(24);
        Assert.Equal(Crabot.Status.Stunned, crab.status);
        Host.Step(1);
        Assert.Equal(Crabot.Status.Moving, crab.status);
        Assert.Equal(0.6f, collider.material.staticFriction);
        Assert.Equal(0.3f, collider.material.dynamicFriction);
        // Unstunned within the first second, it cannot be stunned again.
        Assert.False(crab.canBeStunned);
    }

    [Fact]
    public void MovingCrabPushesAlongItsFacingTurnsRecoversAndSpinsItsWheel()
    {
        Host.Reset();
        var crab = MakeCrab();
        var body = crab.GetComponent<Rigidbody>();
        body.velocity = Vector3.zero;
        Host.Step();
        // weight 2 × 9.81, blend 0.5 × (1 + 0.2 friction), as a velocity change per 0.02 s frame.
        float push = (0.5f * 19.62f + 0.5f * 19.62f * 0.2f) * 0.02f;
        Assert.Equal(push, body.velocity.x, 4);
        // Pushing stops once the speed (× 3.6) passes movingForceLimit 3.
        Host.Step(10);
        Assert.Equal(4f * push, body.velocity.x, 4);

        var wheel = crab.GetComponent<CrabotFX>().groundRotor;
        var before = wheel.rotation;
        body.velocity = new Vector3(100f, 0f, 0f);
        Host.Step();
        // Mesh width 2 over 3.14 times the distance 100 × 3.6 × 0.02 s, in degrees.
        Assert.Equal(2f * 7.2f / 3.14f, Quaternion.Angle(before, wheel.rotation), 1);

        body.velocity = Vector3.zero;
        crab.SetSpeed(-1f);
        Host.Step();
        Assert.True(Vector3.Dot(crab.forward, Vector3.left) > 0.99f);
        Assert.Equal(-push, body.velocity.x, 4);

        body.velocity = Vector3.zero;
        // Pulled, then thrown: it stops walking all the same.
        new GameObject("camera") { tag = "MainCamera" }.AddComponent<CordyCamera>().gameObject.AddComponent<Camera>();
        ((IThrowable)crab).BeginPull(null);
        ((IThrowable)crab).Throw(Vector3.up);
        Assert.Equal(0f, crab.movingSpeed);
        Host.Step(36);
        Assert.Equal(0f, body.velocity.x);
        // Recovered after 0.75 s, it pushes again, along +x for a speed of 0.
        Host.Step(5);
        Assert.True(body.velocity.x > 0f);
    }

    [Fact]
    public void InputTurnsTheCrabPastTheFloorsEndAndKeepsSensorsInFront()
    {
        Host.Reset();
        Floor(-5.2f, 10f);
        var crab = MakeCrab(input: true);
        var sensor = crab.GetComponentInChildren<Sensor>();
        var center = crab.GetComponent<Collider>().bounds.center;
        float reach = 0.69f / 2.4f * 2.6f;
        // The floor ends 0.2 behind its centre: heading on, it turns back; the sensor is still out ahead.
        crab.SetSpeed(2f);
        crab.GetComponent<Rigidbody>().velocity = new Vector3(0.5f, 0f, 0f);
        Host.Step();
        Assert.Equal(-2f, crab.movingSpeed);
        Assert.True(crab.GetComponent<Rigidbody>().velocity.x < 0f);
        Assert.Equal(0.69f, sensor.radius);
        Assert.Equal(center.x + reach, sensor.transform.position.x, 4);
        // Turned round, it keeps heading back; the sensor goes out the other way and casts back.
        Host.Step();
        Assert.Equal(-2f, crab.movingSpeed);
        Assert.True(Vector3.Dot(crab.forward, Vector3.left) > 0.99f);
        Assert.Equal(1f, sensor.castDirection.x, 4);
        Assert.Equal(center.x - reach, sensor.transform.position.x, 4);
        // On level floor it keeps going.
        crab.transform.position = new Vector3(-3f, 0f, 0f);
        Host.Step();
        Assert.Equal(-2f, crab.movingSpeed);

        sensor.isRay = true;
        Host.Step();
        Assert.Equal(0.4f, sensor.radius);
    }

    [Fact]
    public void FxPicksFallingLandingHeadThenTailIdleAndMovingAndLoopsTheStunSound()
    {
        Host.Reset();
        Floor(0f, 10f);
        var crab = MakeCrab(canBeStunned: false);
        var anim = crab.GetComponent<Animation>();
        anim["roll"].wrapMode = WrapMode.Once;
        // Lifted off the floor, out of its ground cast's reach.
        crab.transform.position = Vector3.up * 3f;
        Host.Step(55);
        Assert.False(anim.isPlaying);
        crab.Flip(null);
        Host.Step();
        Assert.True(anim.IsPlaying("falling"));
        var sfx = crab.GetComponentInChildren<SharedSoundFX>();
        Assert.True(sfx.Player.isPlaying);
        Assert.Equal(3f, crab.GetComponentInChildren<Rotor>().cap);

        // Back on the floor: the landing starts, and the flipped idle plays.
        crab.transform.position = Vector3.zero;
        Host.Step();
        Assert.True(anim.IsPlaying("roll"));
        Assert.True(anim.IsPlaying("idle_upsidedown"));
        Assert.False(anim.IsPlaying("falling"));
        // The landing's head (1 s) ends and its tail follows.
        Host.Step(51);
        Assert.False(anim.IsPlaying("roll"));
        Assert.True(anim.IsPlaying("landing_end"));

        crab.Flip(null);
        Host.Step();
        Assert.True(anim.IsPlaying("move"));
        Assert.False(anim.IsPlaying("idle_upsidedown"));
        Assert.False(sfx.Player.isPlaying);
    }
}
