/*
 * Handles the title sequence's start press. Start caches the player's input and camera and records
 * when either stop trigger fires. Update treats the first press after a trigger as the launch,
 * handing the platforms, player motion, music and prompts to the ending sequence, while other
 * presses only replay the prompt feedback. Every frame that reaches its end points the camera at
 * the player. Helpers remap render queues and, on the lite platform kind, swap particle emitters
 * for fake particles.
 */
using UnityEngine;

public partial class Title : MonoBehaviour
{
    const string TITLE_PROGRESSION = "TitleProgression";
    
    public enum TitleProgression {
        PreGame,
        Totem,
        TotemFinished,
        Windmill,
        WindmillFinished,
        Balloon,
        BalloonFinished,
        Mountain,
        MountainFinished,
        Core,
        CoreFinished,
        PostGame,
    }

    /// <summary>
    /// The inspector default starts the progression at Totem rather than PreGame.
    /// </summary>
    public TitleProgression progression = TitleProgression.Totem;

    public Transform planet;

    public TagTrigger stopTrigger;
    public TagTrigger fullStopTrigger;

    public Transform standHere;
    public Transform platforms;

    public Transform spaceship;

    public ZapFX totemZap;
    public ZapFX windmillZap;
    public ZapFX balloonZap;
    public ZapFX mountainZap;

    public SpinFX windmillSpin;
    public SpinFX windmillSpin2;
    public SpinFX windmillSpin3;

    public SimpleFloatFX balloonBob1;
    public SimpleFloatFX balloonBob2;
    public SimpleFloatFX balloonBob3;

    public GameObject antigravFX;
    public SpinFX antigravSpin;
    public SpinFX antigravSpin2;

    public GameObject totemFX;

    public GameObject coreFX;
    public GameObject coronaFX;
    public GameObject superCoronaFX;
    public GameObject innerStuff;

    public GameObject confettiPrefab;

    public AudioClip powerupMusic;
    public AudioClip endingMusic;

    public AudioSource rocketSfx;
    public AudioSource pressStartSfx;
    public AudioSource pressedStartSfx;

    public GameObject logo;
    public Anim tapUI;

    public Transform narration;

    bool customIntroStarted = false;

    bool hitStopTrigger = false;
    bool hitFullStopTrigger = false;

    /// <summary>
    /// pressedStart is read by LerpToStart to hold its pose. stopWatchingForStart makes the launch
    /// block below run at most once.
    /// </summary>
    bool pressedStart = false;
    bool pressedStartLeft = false;
    bool stopWatchingForStart = false;

    CordyInput input;
    CordyCamera cordyCamera;

    [System.Serializable]
    public class PlatformInfo { public Platform.Kind platform; }
    public PlatformInfo platformInfo;

    void Start()
    {
        input = Cordy.instance.cordyInput;
        cordyCamera = Cordy.instance.camera;
        // Start must run before the triggers fire, or those hits are never recorded.
        stopTrigger.onSignaled += delegate { hitStopTrigger = true; };
        fullStopTrigger.onSignaled += delegate { hitFullStopTrigger = true; };
    }

    void Update()
    {
        // A press before any stop trigger is left pending, so it only plays the prompt feedback.
        if(!hitStopTrigger && !hitFullStopTrigger && input.PressedStart())
            pressedStartLeft = true;

        // Presses are watched only after a trigger fired or after an early press was recorded, and
        // only until the launch has happened.
        if((hitStopTrigger || hitFullStopTrigger || pressedStartLeft) && !stopWatchingForStart) {
            if(input.PressedStart()) {
                // An early press recorded before any trigger, or any press while no trigger has
                // fired, clears the pending flags and plays the prompt sound and animation instead
                // of launching.
                if( !(hitStopTrigger || hitFullStopTrigger) || pressedStartLeft) {
                    pressedStartLeft = false;
                    pressedStart = false;
                    AudioPlayer.PlayOneShot(pressStartSfx, null);
                    tapUI.GetState("default").PlayA();
                    // Returning here also skips the camera retarget at the end of Update for this
                    // frame.
                    return;
                }

                pressedStart = true;
                // Set before the launch work so later presses never reach this block, and the spin
                // component below is added only once.
                stopWatchingForStart = true;

                var antigravCamSpin = antigravSpin.gameObject.AddComponent<CamDirSpinFX>();
                antigravCamSpin.revolutionsPerSecond = 4.0f;
                antigravCamSpin.enabled = true;

                MySceneTitle.endIfNotYetStarted();
                // Keeps two thirds of the player's current velocity, so a speed of 9 becomes 6.
                Cordy.instance.rigidbody.velocity = Cordy.instance.rigidbody.velocity*2.0f/3.0f;
                GameObject.Find("Title Planet/Map Planet").GetComponent<SpinFX>().enabled = false;
                
                var pi = platforms.GetComponent< PlatformInterpolator >();
                // playOnStart is cleared before Play, so the interpolator is driven only by this
                // call.
                pi.playOnStart = false;
                pi.Play(pi);

                // The full-stop trigger takes priority: it clears the hammer prompt, and otherwise
                // the stop trigger shows the over prompt.
                if(hitFullStopTrigger)
                    TutoDisplay.HammerPromptNone();
                else if(hitStopTrigger)
                    TutoDisplay.HammerPromptOver();

                Cordy.instance.motion.about = Cordy.Autopilot.None;
                Cordy.instance.motion.targetPosition = platforms.position;

                MusicPlayer.SetClip(endingMusic);
                MusicPlayer.volume = 1.0f;
                MusicPlayer.Play();
                
                // Clearing the trigger flags keeps the early-press branch from seeing stale hits.
                hitStopTrigger = false;
                hitFullStopTrigger = false;

                AudioPlayer.PlayOneShot(pressedStartSfx, null);
                tapUI.GetState("pressed").PlayA();
            }
        }

        // Called every frame that reaches here, so other targets set elsewhere are overridden on
        // the next frame.
        cordyCamera.SetTarget(Cordy.instance, CordyCamera.TargetOptions.Cordy, true);
    }

    void OverrideRenderQueuesForCorona()
    {
        Renderer[] renderers = Utils.Get<Renderer>(transform);
        
        // Queues from 2931 to 3063 become 2010. A queue of 3000 matches the second range, and 3010
        // matches the first range because it is tested first.
        foreach(var renderer in renderers) {
            // 2001 = Water and Glass. 2010 is what we want.
            if(3010 <= renderer.material.renderQueue && renderer.material.renderQueue <= 3063)
                renderer.material.renderQueue = 2010;
            else if(2931 <= renderer.material.renderQueue && renderer.material.renderQueue <= 3010)
                renderer.material.renderQueue = 2010;
        }
    }

    /// <summary>
    /// Only the lite platform kind is affected. It disables every particle emitter under this
    /// object and enables every fake-particle component and renderer instead.
    /// </summary>
    void EnableSpinnersInLiteMode()
    {
        if(platformInfo.platform == Platform.OuyaLite) {
            var particleEmitters = Utils.Get<ParticleEmitter>(transform);
            foreach(var pe in particleEmitters)
                pe.enabled = false;
            var fakeParticles = Utils.Get<FakeParticles>(transform);
            foreach(var fp in fakeParticles)
                fp.enabled = true;
            var renderers = Utils.Get<Renderer>(transform);
            foreach(var renderer in renderers)
                renderer.enabled = true;
        }
    }

    /// <summary>
    /// Takes the text but currently leaves the narration transform unchanged.
    /// </summary>
    void SetNarration(string text)
    {
    }
}
