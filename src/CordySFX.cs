/*
 * Plays the robot's sound effects in response to events from its stun, throw and controller
 * components. OnCordyStarted subscribes once: being stunned, a blocked charge or a blocked plug
 * plays a one-shot and stops the charge sound, a connect or a throw plays a one-shot, and
 * beginning a charge restarts the charge source. Most handlers then rerun OnControllerDidChange
 * with the current controller, as controller changes do. That stops turn or pull-up sounds when
 * leaving walking or swinging and sets them up for the controller entered.
 */
using UnityEngine;

public class CordySFX : MonoBehaviour {

	public AudioSource jump;
	public AudioSource pullUp;
	public AudioSource turnLeft;
	public AudioSource turnRight;
	public AudioSource land;
	public AudioSource throwSound;
	public AudioSource connect;
	public AudioSource charge;
	public AudioSource chargeBlocked;
	public AudioSource throwBlocked;

	private System.Action mOnWalk;

	private void OnCordyStarted(Cordy cordy) {
		CordyStunned cordyStunned = cordy.cordyStunned;
		CordyThrow cordyThrow = cordy.cordyThrow;

		// A null previous controller means only the entry half runs, for the controller current
		// before the event is hooked.
		OnControllerDidChange(null, cordy.controller);
		cordy.onControllerDidChange += OnControllerDidChange;

		if (cordyStunned) {
			cordyStunned.onStunned += (Dispatcher dispatcher) => {
				// The stun one-shot reuses the jump clip, volume and pitch.
				EzSoundFx.Create(gameObject, jump.clip, jump.volume, jump.pitch, 0.0f);
				charge.Stop();
				// Rerunning with a null previous controller re-registers the walk handler, or
				// restarts pull-up, for whatever controller is current.
				OnControllerDidChange(null, cordy.controller);
			};
		}

		if (cordyThrow) {
			cordyThrow.onChargeBlocked += delegate {
				EzSoundFx.Create(gameObject, chargeBlocked.clip, chargeBlocked.volume, chargeBlocked.pitch, 0.0f);
				charge.Stop();
				OnControllerDidChange(null, cordy.controller);
			};

			cordyThrow.onPlugBlocked += delegate {
				EzSoundFx.Create(gameObject, throwBlocked.clip, throwBlocked.volume, throwBlocked.pitch, 0.0f);
				charge.Stop();
				OnControllerDidChange(null, cordy.controller);
			};

			// Passes only the clip, unlike the blocked cases that also pass volume, pitch and a
			// zero.
			cordyThrow.onPlugConnect += () => EzSoundFx.Create(gameObject, connect.clip);

			cordyThrow.onThrow += () => {
				EzSoundFx.Create(gameObject, throwSound.clip);
				OnControllerDidChange(null, cordy.controller);
			};

			cordyThrow.onBeginCharge += () => {
				// Stop then Play makes the charge sound start over on each new charge.
				charge.Stop();
				charge.Play();
				OnControllerDidChange(null, cordy.controller);
			};
		}
	}

	/// <summary>
	/// Each call with a walk controller replaces the onWalk handler that the last one added, so
	/// one handler runs each walk step.
	/// </summary>
	private void OnControllerDidChange(ICordyController prev, ICordyController next) {
		// Leaving walking silences both turn sounds; leaving swinging ends the looping pull-up.
		if (prev is CordyWalk) {
			turnLeft.Stop();
			turnRight.Stop();
		}

		if (prev is CordySwing) {
			pullUp.loop = false;
			pullUp.Stop();
		}

		if (next is CordyWalk) {
			var cordyWalk = (CordyWalk)next;
			// Removing the stored delegate first keeps repeated calls from stacking handlers;
			// removing a null or absent delegate does nothing.
			cordyWalk.onWalk -= mOnWalk;
			cordyWalk.onWalk += mOnWalk = delegate {
				// Input is read on every walk step, so the sounds follow the current stick state.
				var input = cordyWalk.GetComponent<Cordy>().cordyInput;
				if(input.left) {
					// A turn sound plays only when it is not already playing, so it is not
					// restarted each step; the opposite turn sound is stopped first.
					if(!turnLeft.isPlaying) {
						turnRight.Stop();
						turnLeft.Play();
					}
				} else if(input.right) {
					if(!turnRight.isPlaying) {
						turnLeft.Stop();
						turnRight.Play();
					}
				} else {
					turnLeft.Stop();
					turnRight.Stop();
				}
			};
		}

		if (next is CordySwing) {
			// Loop is set here and cleared, with a stop, when the robot leaves the swing
			// controller.
			pullUp.Play();
			pullUp.loop = true;
		}
	}
}
