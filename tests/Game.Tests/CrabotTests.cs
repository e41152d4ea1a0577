using UnityEngine;
using Xunit;

public class CrabotTests
{
    // Grounding comes from ground casts, which find nothing on the stand-in: the host says it here.
    class Crab : Crabot { public bool ground; public override void UpdateGrounded() { mGrounded = ground; } }
    class Robot : Cordy { public bool ground; public override void UpdateGrounded() { mGrounded = ground; } }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        return go.AddComponent<T>();
    }

    // A crab as a level holds it, facing +x on the xy plane; one Step is one physics step.
    static Crab MakeCrab(bool isStatic = false, bool canBeStunned = true, bool input = false)
    {
        Host.frameDeltaTime = Time.fixedDeltaTime;
        var go = new GameObject("crabot");
        go.SetActive(false);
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
        var crab = go.AddComponent<Crab>();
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

    static Robot MakeRobot(Vector3 position, bool grounded)
    {
        var go = new GameObject("cordy");
        go.SetActive(false);
        go.transform.position = position;
        go.AddComponent<Rigidbody>();
        go.AddComponent<CapsuleCollider>();
        var robot = go.AddComponent<Robot>();
        robot.ground = grounded;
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
        var crab = MakeCrab();
        var robot = MakeRobot(new Vector3(-1f, 0f, 0f), grounded: true);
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

        Touch(crab, robot);
        robot.ground = false;
        Host.Step();
        Touch(crab, robot);
        Assert.Equal(Crabot.Status.FlippedOver, crab.status);
        Assert.Equal(1, flipped);
        Host.Step();
        Assert.Equal(new Vector3(10f, 0f, 0f), robot.body.velocity);
        // A flipped crab is not stunned again by a grounded robot.
        robot.ground = true;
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
        ((IThrowable)crab).Throw(Vector3.up);
        Assert.Equal(0f, crab.movingSpeed);
        Host.Step(36);
        Assert.Equal(0f, body.velocity.x);
        // Recovered after 0.75 s, it pushes again, along +x for a speed of 0.
        Host.Step(5);
        Assert.True(body.velocity.x > 0f);
    }

    [Fact]
    public void InputTurnsTheCrabWhereNothingIsAheadAndKeepsSensorsInFront()
    {
        Host.Reset();
        var crab = MakeCrab(input: true);
        var sensor = crab.GetComponentInChildren<Sensor>();
        var center = crab.GetComponent<Collider>().bounds.center;
        // Airborne: no turning, the sensor goes out along the facing and casts back.
        Assert.Equal(0.69f, sensor.radius);
        Assert.Equal(Vector3.left, sensor.castDirection);
        float reach = 0.69f / 2.4f * 2.6f;
        Assert.Equal(center.x + reach, sensor.transform.position.x, 4);

        crab.SetSpeed(2f);
        crab.ground = true;
        crab.GetComponent<Rigidbody>().velocity = new Vector3(0.5f, 0f, 0f);
        Host.Step();
        Assert.Equal(-2f, crab.movingSpeed);
        Assert.True(crab.GetComponent<Rigidbody>().velocity.x < 0f);
        crab.ground = false;
        Host.Step();
        Assert.True(Vector3.Dot(crab.forward, Vector3.left) > 0.99f);
        Assert.Equal(Vector3.right, sensor.castDirection);
        Assert.Equal(center.x - reach, sensor.transform.position.x, 4);

        sensor.isRay = true;
        Host.Step();
        Assert.Equal(0.4f, sensor.radius);
    }

    [Fact]
    public void FxPicksFallingLandingHeadThenTailIdleAndMovingAndLoopsTheStunSound()
    {
        Host.Reset();
        var crab = MakeCrab(canBeStunned: false);
        var anim = crab.GetComponent<Animation>();
        anim["roll"].wrapMode = WrapMode.Once;
        Host.Step(55);
        Assert.False(anim.isPlaying);
        crab.Flip(null);
        Host.Step();
        Assert.True(anim.IsPlaying("falling"));
        var sfx = crab.GetComponentInChildren<SharedSoundFX>();
        Assert.True(sfx.Player.isPlaying);
        Assert.Equal(3f, crab.GetComponentInChildren<Rotor>().cap);

        crab.ground = true;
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
