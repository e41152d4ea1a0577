/*
 * A collectible that the Cordy picks up by touching its trigger. Enable and Disable switch its
 * collider, renderer, light, particle emitter and child particle systems together with activated.
 * On contact while activated, it turns itself off, notifies the Cordy and any onCollected
 * listeners, plays a shared sound and shows its emitter. It then either plays a pickup animation
 * or switches the Cordy's state. Update spins the "rotor" child by degreesPerSecond.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class AppDrop : Dispatcher
{
    public event Callback onCollected;

    public bool activated;
    /// <summary>
    /// When set, a contact while the Cordy reports full charge is ignored and the drop stays
    /// active.
    /// </summary>
    public bool doNotCollectIfAlreadyFullCharge;
    public float degreesPerSecond;
    public string analyticsData;

    private SharedSoundFX mSfx;
    private ParticleEmitter mEmitter;
    private Transform mRotor;

    private AutoActivatorOnVisibility activator;
    private bool scaleCoroActive;
    private float scaleToU;

    public void Enable(Dispatcher d)
    {
        collider.enabled = true;
        renderer.enabled = true;
        light.enabled = true;
        if (mEmitter != null)
        {
            mEmitter.enabled = true;
        }
        EnableFX(true);
        this.activated = true;
    }

    public void Disable(Dispatcher d)
    {
        EnableFX(false);
        if (mEmitter != null)
        {
            mEmitter.enabled = false;
        }
        light.enabled = false;
        renderer.enabled = false;
        collider.enabled = false;
        this.activated = false;
    }

    void Start()
    {
        // A shared sound set is looked up only for drops with an AudioSource: the current World's,
        // or the global one when there is no World.
        if (GetComponent<AudioSource>() != null)
        {
            if (World.current != null)
            {
                mSfx = World.current.GetComponent<SharedSoundFX>();
            }
            else
            {
                mSfx = SharedSoundFX.global;
            }
        }
        mEmitter = GetComponentInChildren<ParticleEmitter>();
        if (mEmitter != null)
        {
            // The emitter stays off until collection.
            mEmitter.enabled = false;
        }
        mRotor = transform.FindChild("rotor");
    }

    void Update()
    {
        if (mRotor != null)
        {
            mRotor.Rotate(0, Time.deltaTime * degreesPerSecond, 0);
        }
    }

    void OnTriggerEnter(Collider c)
    {
        if (!activated)
        {
            return;
        }
        if (doNotCollectIfAlreadyFullCharge && Cordy.inst.CheckFullCharge())
        {
            return;
        }

        // Disabling first turns the collider off and clears activated, so a second contact can't
        // collect it again.
        Disable(null);

        Cordy.inst.NotifyLightAppDrop(this);
        if (onCollected != null)
        {
            onCollected(this);
        }

        if (mSfx != null)
        {
            mSfx.calmBlaze.Play();
        }
        if (mEmitter != null)
        {
            mEmitter.enabled = true;
            renderer.enabled = false;
        }

        var animContext = World.current.Get<AnimContext>("animGotAppDrop");
        if (animContext != null)
        {
            animContext.playOnQueue = true;
            Cordy.inst.anim.Apply(animContext, false);
        }

        // When the world's "animGotAppDrop" flag is true, the particles stop and the rotor and the
        // drop are animated; otherwise the Cordy switches state only if it is in "up".
        if (World.current.Get<bool>("animGotAppDrop"))
        {
            EnableFX(false);
            StartCoroutine(FastAnimCoro.RotateTo(transform.FindChild("rotor"), 780.0f, 60.0f, FastAnimCoro.easeInOutCubic));
            StartCoroutine(FastAnimCoro.ScaleTo(transform, -6.0f, 1.5f, FastAnimCoro.easeInOutSine));
        }
        else if (Cordy.inst.anim.CurrentState == "up")
        {
            Cordy.inst.anim.SwitchState("attack" + UnityEngine.Random.Range(0, 1), Anim.kTopAnimLayerIndex);
        }
    }

    private void EnableFX(bool enable)
    {
        foreach (var ps in GetComponentsInChildren<ParticleSystem>())
        {
            if (enable)
            {
                ps.Play();
            }
            else
            {
                ps.Stop();
            }
        }
    }
}
