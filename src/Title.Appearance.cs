/*
 * Coroutines that animate the title screen's pieces. Each takes a transform and usually an initial
 * delay, then drives position, rotation, scale, material colour, spin or camera look requests
 * frame by frame. Several loop forever and run until their coroutine is stopped or the object goes
 * away. Others run for a fixed time and snap to the final pose at the end. Some use unscaled time
 * so they keep moving when the time scale changes. LerpToStart holds its pose while pressedStart,
 * which Title.Update sets, is true.
 */
using UnityEngine;
using System.Collections;

public partial class Title : MonoBehaviour
{
    bool appeared = false;
    bool goingAway = false;

    /// <summary>
    /// Plays the transform's default animation and waits for logo-tap-loop and then logo-tap-tap to
    /// reach normalizedTime 1, then cross-fades back to the loop clip.
    /// </summary>
    IEnumerator TapAnimCoroutine(Transform t, float initialDelay)
    {
        if(initialDelay > 0.0f)
            yield return new WaitForSeconds(initialDelay);

        t.animation.Play();

        var state = t.animation["logo-tap-loop"];
        // A missing state is treated as unfinished, and since state is not fetched again, the
        // coroutine keeps waiting every frame.
        while(state == null || state.normalizedTime < 1.0f)
            yield return null;
        
        state = t.animation["logo-tap-tap"];
        while(state == null || state.normalizedTime < 1.0f)
            yield return null;
        
        t.animation.CrossFade("logo-tap-loop");
    }

    IEnumerator MoveAndFadeText(Transform t, float initialDelay)
    {
        if(initialDelay > 0.0f)
            yield return new WaitForSeconds(initialDelay);

        Vector3 p0 = t.transform.localPosition;
        // The offset uses this Title's world right and up vectors, added to the text's local
        // position: 3 units along right and 2 units down.
        Vector3 p1 = p0 + transform.right*3.0f - transform.up*2.0f;
        Vector3 p;

        float time = 1.0f;
        float timer = 0.0f;
        Color color = t.renderer.material.color;

        while(timer < time) {
            t.renderer.material.color = Color.Lerp(color, Color.black, timer);

            float u = timer/time;
            p = Vector3.Lerp(p0, p1, timer);
            // Slerps toward a point that itself moves from p0 to p1, so the two interpolations
            // compound; the motion starts slowly and reaches p1 as timer nears 1.
            t.transform.localPosition = Vector3.Slerp(p0, p, u);

            // Unscaled time keeps the fade running even when the game's time scale is slowed or
            // zero.
            timer += Time.unscaledDeltaTime;
            yield return null;
        }
        
        // The loop stops before timer reaches exactly 1, so the colour is snapped to black here.
        t.renderer.material.color = Color.black;
    }

    /// <summary>
    /// Eases the transform from (p0, q0) to (p1, q1) over oneMinusLerpRate seconds using unscaled
    /// time.
    /// </summary>
    IEnumerator LerpToStart(Transform t, Quaternion q0, Quaternion q1, Vector3 p0, Vector3 p1, float oneMinusLerpRate, float initialDelay)
    {
        if(initialDelay > 0.0f)
            yield return new WaitForSeconds(initialDelay);

        float timer = 0.0f;

        float invOneMinusLerpRate = 1.0f/oneMinusLerpRate;
        while(timer < oneMinusLerpRate) {

            // While a start press is pending the pose is held, but timer still advances, so the
            // final snap below still happens on time.
            if(!pressedStart) {
                // With s = timer/duration, u2 = 1-(1-0.975s)^3. At s=0.5, 1-0.5125^3 ≈ 0.865; at
                // s=1 it is just under 1, which is why the pose is snapped after the loop.
                float u2 = 1.0f - Mathf.Pow(1.0f - 0.975f*(timer*invOneMinusLerpRate), 3.0f);
                t.localPosition = Vector3.Slerp(p0, p1, u2);
                t.localRotation = Quaternion.Slerp(q0, q1, u2);
            }
            timer += Time.unscaledDeltaTime;
            yield return null;
        }

        t.localPosition = p1;
        t.localRotation = q1;
    }

    /// <summary>
    /// Loops forever. For the first 0.1 seconds it eases toward the starting pose; p0 equals p1 and
    /// q0 equals q1 at that point, so the pose holds. After that it squashes and rocks the
    /// transform around the pose captured at the lift.
    /// </summary>
    IEnumerator ImpWakingUp(Transform t, float initialDelay, float rotateDegrees)
    {
        if(initialDelay > 0.0f)
            yield return new WaitForSeconds(initialDelay);

        const float pi2 = 6.2832f;

        float rotateRadians = Mathf.Deg2Rad*rotateDegrees;
        const float squash = 0.1f;
        
        const float scaleFreq = 3.0f;
        const float scaleAmp = 0.1f;
        
        float rotateFreq = rotateRadians*0.25f;
        // For rotateDegrees 90, rotateRadians is 1.5708, rotateFreq is 0.3927 and rotateAmp is
        // 0.3/0.3927 ≈ 0.764, used as degrees of Z roll.
        float rotateAmp = scaleFreq*scaleAmp/rotateFreq;

        Quaternion q0 = t.localRotation;
        Quaternion q1 = t.localRotation;

        Vector3 p0 = t.localPosition;
        Vector3 p1 = t.localPosition;

        float oneMinusLerpRate = 0.1f;
        float invOneMinusLerpRate = 1.0f/oneMinusLerpRate;
        float timer = 0.0f;
        float value;
        bool lifted = false;
        while(true) {
            // Captures the pose once, on the first frame past the ease phase, so the wobble below
            // stays centred on it.
            if(timer > oneMinusLerpRate && !lifted) {
                lifted = true;
                q0 = t.localRotation;
                p0 = t.localPosition;
            }

            if(!lifted) {
                float u2 = 1.0f - Mathf.Pow(1.0f - 0.975f*(timer*invOneMinusLerpRate), 3.0f);
                t.localPosition = Vector3.Slerp(p0, p1, u2);
                t.localRotation = Quaternion.Slerp(q0, q1, u2);
            } else {
                value = Mathf.Sin(pi2*scaleFreq*timer);
                // Squash adds 0.1 to Y. At value 1 the scale is (1.1, 1.0, 1.1); at value -1 it is
                // (0.9, 1.2, 0.9).
                t.localScale = new Vector3(1.0f + scaleAmp*value, 1.0f - scaleAmp*value + squash, 1.0f + scaleAmp*value);
                t.localRotation = Quaternion.Euler(0.0f, 0.0f, rotateAmp*Mathf.Sin(pi2*rotateFreq*timer))*q0;
            }
            timer += Time.unscaledDeltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Loops forever, bobbing the transform and tilting it about Y and Z by three slow sines
    /// relative to the starting world rotation.
    /// </summary>
    IEnumerator WaveFX(Transform t, float initialDelay)
    {
        if(initialDelay > 0.0f)
            yield return new WaitForSeconds(initialDelay);

        const float pi2 = 6.2832f;

        const float waveAmp = 0.5f;
        const float waveFreq = 0.3f;
        const float waveSpin = 2.0f*Mathf.PI;

        float timer = 0.0f;
        Quaternion q0 = t.rotation;
        while(true) {

            // The added phase pi2*4 is four whole turns, so u0 starts near zero.
            float u0 = Mathf.Sin(0.1f*0.02f*pi2*waveFreq*timer + pi2*4.0f);
            float u1 = Mathf.Sin(0.1f*     pi2*waveFreq*timer             );
            float u2 = Mathf.Sin(0.1f*1.90f*pi2*waveFreq*timer + pi2*2.0f);

            // Adds to the position every frame instead of setting it, so the offset accumulates
            // over frames and its total depends on the frame count.
            t.localPosition += new Vector3(0.0f, u0, 0.0f)*waveAmp;
            // The angles are Euler degrees, so each tilt reaches about ±6.28 degrees.
            t.rotation = Quaternion.Euler(new Vector3(0.0f, -u2, -u1)*waveSpin)*q0;
                                
            timer += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Loops forever, launching the transform upward with a growing, noisy climb, a fast yaw
    /// jitter, and a camera look request that rises between timer 1 and 3.
    /// </summary>
    IEnumerator LiftUp(Transform t, float initialDelay, float initialSpeed)
    {
        if(initialDelay > 0.0f)
            yield return new WaitForSeconds(initialDelay);

        const float pi2 = 6.2832f;
        const float fakeFrameRate = 60.0f;

        const float speedup = 5.0f;

        float spinTime = 4.0f;
        float countdown = 3.0f;
        
        float maxCamUp = 2.0f;

        Quaternion q0 = t.localRotation;
        
        float timer = 0.0f;
        float oneMinusLerpFactor = 0.975f;
        
        float valueSpinUp_Lerp;

        while(true) {
            // The amplitude falls from 10 to 3 over spinTime, then is multiplied by a factor
            // lerped from 1 toward 1/15 by Easing.Exponential.Out of timer/12.
            float valueAmpMod = Mathf.InverseLerp(0.0f, spinTime, timer);
            float valueAmp = Mathf.Lerp(10.0f, 3.0f, valueAmpMod);
            valueAmp *= Mathf.Lerp(1.0f, 1.0f/15.0f, Easing.Exponential.Out(timer/12.0f));
            

            float valueSpinUp_Sine = Mathf.Sin(timer*40.0f);

            float valueSpinUpMod = 0.0f;

            // Three phases. Up to 4 seconds the value is s^(2-s) with s = timer/4, so timer 2
            // gives 0.5^1.5 ≈ 0.354. From 4 to 7 seconds it restarts at 0 and rises as
            // ((timer-4)/3)^2. After that it stays at 1.
            if(timer < spinTime)
                valueSpinUpMod = Mathf.Pow(Mathf.InverseLerp(0.0f, spinTime, timer), 1.0f + (1.0f - timer/spinTime));
            else if(timer >= spinTime && timer < spinTime + countdown)
                valueSpinUpMod = Mathf.Pow(Mathf.InverseLerp(0.0f, countdown, (timer - spinTime)), 2.0f);
            else {
                valueSpinUpMod = 1.0f;
            }

            float maxSpeed = 850.0f;
            // The spin speed runs from initialSpeed up to the 850 cap as the modifier goes from 0
            // to 1.
            float valueSpinUp = Mathf.Lerp(initialSpeed, maxSpeed, valueSpinUpMod);

            // The wobble weight is nonzero only while the speed is under 170. A speed of 168 gives
            // (170-168)/4 = 0.5, and 166 or less gives 1.
            float valueWobble = Mathf.InverseLerp(0.0f, spinTime, 0.2f*maxSpeed - valueSpinUp);

            // The wobble is faded in by SmoothStep between timer 1 and 7, so it has no effect for
            // the first second.
            valueSpinUp_Lerp = Mathf.Lerp(
                0.0f,
                -(valueSpinUp_Sine * valueWobble * valueWobble * maxSpeed/360.0f),
                Mathf.SmoothStep(0.0f, 1.0f, Mathf.InverseLerp(1.0f, 7.0f, timer)));
            
            Vector3 valueT = new Vector3(
                0.0f,
                valueSpinUp_Lerp + 420.0f * Mathf.PerlinNoise(0.8f + timer*4.0f, 0.0f),
                -0.05f);
            
            valueT *= valueAmp;

            // Each frame adds a fixed 1/60 step regardless of Time.deltaTime, so distance covered
            // per second follows the frame count.
            t.localPosition += valueT/fakeFrameRate;

            // A 5 Hz yaw jitter of ±1 degree applied on top of the starting rotation.
            float valueRig = Mathf.Sin(10.0f*Mathf.PI*timer);

            t.localRotation = Quaternion.Euler(0.0f, valueRig, 0.0f)*q0;

            float u = Mathf.InverseLerp(1.0f, 3.0f, timer);
            // Writes the shared look request on Cordy.instance every frame, overriding any other
            // writer while this runs.
            Cordy.instance.lookRequest = Vector3.Lerp(Vector3.zero, transform.up*maxCamUp, u);

            timer += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// First, when a direction is given, banks the rig ±30 degrees until the player's squared speed
    /// reaches 15, about 3.87 units per second. It then slides the transform 100 units along local
    /// -X over duration.
    /// </summary>
    IEnumerator LerpToEnd(Transform t, Cordy cordy, float duration, Cordy.InputDirection cordyDir)
    {
        // Input Steering hack.
        cordy.cordyFX.block = true;
        if(cordyDir != Cordy.InputDirection.Zero) {
            while(cordy.rigidbody.velocity.sqrMagnitude < 15.0f) {
                // Right gives +30, Left gives -30, and any other direction gives 0.
                cordy.cordyFX.rigBank = (cordyDir == Cordy.InputDirection.Right? 30.0f :
                                         cordyDir == Cordy.InputDirection.Left? -30.0f : 0.0f);
                yield return null;
            }
        }
        cordy.cordyFX.rigBank = 0.0f;

        // Prep for lerping.
        Quaternion q0 = t.localRotation;
        Quaternion q1 = t.localRotation;
        
        Vector3 p0 = t.localPosition;
        Vector3 p1 = t.localPosition + new Vector3(-100.0f, 0.0f, 0.0f);

        float timer = 0.0f;
        while(timer < duration) {
            // The exponent grows with time, so the slide stays near p0 for most of the run. With
            // duration 2 at timer 1, u2 = 0.5^5 = 0.03125.
            float u2 = Mathf.Pow(Mathf.InverseLerp(0.0f, duration, timer), 4.0f + timer);
            t.localPosition = Vector3.Lerp(p0, p1, u2);
            t.localRotation = Quaternion.Slerp(q0, q1, u2);

            timer += Time.deltaTime;
            yield return null;
        }

        // Snaps to the end pose, because the loop exits before u2 reaches 1.
        t.localPosition = p1;
        t.localRotation = q1;
    }

    /// <summary>
    /// Waits, by counting lookMax.y down in real time, until it reaches 2 or less, then lerps the
    /// look request's Y from its current value to that count over 2.5 seconds. With lookMax.y 3.5
    /// the wait is about 1.5 seconds and the end value is about 2.
    /// </summary>
    IEnumerator ReachCameraLookLimit(Transform t)
    {
        const float duration = 2.5f;
        
        float maxCamUp = cordyCamera.attribs.lookMax.y;
        while(maxCamUp > 2.0f) {
            maxCamUp -= Time.deltaTime;    // 2.0f, time limit.
            yield return null;
        }
        
        float timer = 0.0f;
        float v0 = Cordy.instance.lookRequest.y;
        while(timer < duration) {
            Cordy.instance.lookRequest.y = Mathf.Lerp(v0, maxCamUp, Mathf.InverseLerp(0.0f, duration, timer));
            timer += Time.deltaTime;
            yield return null;
        }
        
        Cordy.instance.lookRequest.y = maxCamUp;
    }
    
    /// <summary>
    /// After one 60th of a second, lerps the look request's Y to the larger of lookMax.y and 2 over
    /// half a second. A lookMax.y of 1.2 gives a target of 2.
    /// </summary>
    IEnumerator FindBetterLookAt(Transform t)
    {
        yield return new WaitForSeconds(1.0f/60.0f);
        
        const float duration = 0.5f;
        
        float maxCamUp = cordyCamera.attribs.lookMax.y;
        float v1 = Mathf.Max(maxCamUp, 2.0f);

        float timer = 0.0f;
        float v0 = Cordy.instance.lookRequest.y;
        while(timer < duration) {
            Cordy.instance.lookRequest.y = Mathf.Lerp(v0, v1, Mathf.InverseLerp(0.0f, duration, timer));
            timer += Time.deltaTime;
            yield return null;
        }
        
        Cordy.instance.lookRequest.y = v1;
    }

    IEnumerator PlanetaryRotation(Transform t)
    {
        const float pi2 = 6.2832f;

        yield return new WaitForSeconds(1.0f/60.0f);
        
        Quaternion q0 = t.localRotation;
        
        // phi is the golden ratio, so each frame's Y turn is about 1.618 times its Z turn.
        const float phi = (1.0f + 2.23606f)/2.0f;
        float psi = 1.0f/phi;

        Quaternion planetarySpd;
        
        const float t0 = 2.0f;

        float timer = 0.0f;
        while(timer < t0) {
            float u = Mathf.InverseLerp(0.0f, t0, timer);
            // Mathf.Lerp clamps its factor, and exp(5u)-1 reaches 1 once u passes ln2/5 ≈ 0.139,
            // about 0.28 seconds into the 2 seconds. From then on the turn holds at 0.01 degrees
            // per frame.
            float v = Mathf.Lerp(0.0f, 0.01f, Mathf.Exp(5.0f*u) - 1.0f);
            planetarySpd = Quaternion.Euler(0.0f, 0.0f, v)*
                           Quaternion.Euler(0.0f, v*phi, 0.0f);
            t.localRotation = planetarySpd*t.localRotation;
            
            timer += Time.deltaTime;
            yield return null;
        }

        const float t1 = 1.0f;

        timer = 0.0f;
        while(timer < t1) {
            float u = Mathf.InverseLerp(0.0f, t1, timer);
            u = Mathf.Exp(10.0f*u);
            
            float u0 = 0.01f*Mathf.Exp(0.1f);
            float u1 = Cordy.instance.rigidbody.velocity.magnitude;
            
            // u is at least 1 and u0 is about 0.011, so InverseLerp(u0, 0, u) clamps to 0 and v is
            // 0 throughout this phase.
            float v = Mathf.Lerp(0.0f, u/(u + u1*2.0f), Mathf.InverseLerp(u0, 0.0f, u));
            
            planetarySpd = Quaternion.Euler(0.0f, 0.0f, v)*
                           Quaternion.Euler(0.0f, v*phi, 0.0f);
                           
            t.localRotation = planetarySpd*t.localRotation;
            
            timer += Time.deltaTime;
            yield return null;
        }
    }
    
    /// <summary>
    /// Turns windmillSpin by writing its rotation directly while its own revolutionsPerSecond is
    /// held at 0. Each frame it adds the eased step from halfShutter seconds earlier, and it stops
    /// at duration minus halfShutter.
    /// </summary>
    IEnumerator WindmillSpin(float duration, float halfShutter)
    {
        
        windmillSpin.revolutionsPerSecond = 0.0f;

        const float pi2 = 2.0f*Mathf.PI;
        // 1/(4π) ≈ 0.0796 radians per second before easing.
        const float maxSpeed = 1.0f/(2.0f*pi2);
        
        float angleWindmill = 0.0f;
        float lastSpin = 0.0f;

        float timer = 0.0f;
        while(timer < (duration - halfShutter)) {
            float spinUpU = Mathf.InverseLerp(0.0f, duration, timer);
            
            angleWindmill -= lastSpin;
            angleWindmill += maxSpeed*Time.deltaTime*Easing.Circular.Out(spinUpU);

            if(timer > halfShutter)
                lastSpin = maxSpeed*Time.deltaTime*Easing.Circular.Out(Mathf.InverseLerp(0.0f, duration, timer - halfShutter));

            timer += Time.deltaTime;

            windmillSpin.revolutionsPerSecond = 0.0f;
            // The step is in radians, so it is converted before being added to the SpinFX rotation
            // in degrees.
            windmillSpin.rotation += lastSpin*Mathf.Rad2Deg;
            
            yield return null;
        }
    }
}
