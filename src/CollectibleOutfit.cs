using System.Collections;
using UnityEngine;

/// <summary>
/// Outfit pickup. Enable and Disable only toggle mTriggerable, which gates both the spin and the
/// pickup.
/// </summary>
public class CollectibleOutfit : Dispatcher
{
	public bool activated = false;
	
	ParticleEmitter mEmitter;
	Transform mRotor;

	AutoActivatorOnVisibility activator;
	bool scaleCoroActive = false;
	float scaleToU = 0;

	public void Enable(Dispatcher d)
	{
		mTriggerable = true;
	}

	public void Disable(Dispatcher d)
	{
		mTriggerable = false;
	}

	// Use this for initialization
	void Start()
	{
		mRotor = transform.GetChildTransform(PrefabProp.Rotor);
		mEmitter = mRotor.particleEmitter;

		activator = GetComponent<AutoActivatorOnVisibility>();

		// Ensure emitter is invisible but we have a unique
		// material to alter alpha of at run time from the shared GEO_VFX_PartBubble material.
		mEmitter.renderer.material.color =  new Color(1f,1f,1f,0f);
	}
		
	// Update is called once per frame
	void Update ()
	{
		if(!mTriggerable) { return; } // we're done here
		
		// One full turn every Scale(WALL) seconds; a scale of 2 gives 180 degrees per second.
		mRotor.Rotate(0f, (360.0f / TimeCategoryHack.Scale(TimeCategory.WALL)) * Time.deltaTime, 0f);
	}

	void OnTriggerEnter(Collider c)
	{
		if(!mTriggerable) { return; } // we're done here

		// Cleared first, so a second trigger during the same pickup returns early.
		mTriggerable = false;
		activator.BroadcastMessage("Disable", this, SendMessageOptions.DontRequireReceiver);

		OutfitMgr mgr = OutfitMgr.instance;

		if(!mgr.IsUnlocked(activated))
		{
			mgr.UnlockOutfit(activated);
			// A count of 1 right after unlocking means this is the first outfit, so index 0 is
			// equipped.
			if(mgr.outfitList.Count == 1)
			{
				// Forcibly equip the first Bubble as soon as we earn it
				// to align fully with player expectations
				mgr.EquipOutfit(0);
			}

		}
		else
		{			
			StopAllCoroutines();
		}

		EnableFX(true);
		SendDispatcherMessage(gameObject, "Open");
	}

	void EnableFX(bool explode)
	{
		// Plays the pickup sound and particle effects, and whether
		// or not to 'Explode' is based on the input toggle.
		StartCoroutineWithAutoActivator(DoEnableFX(explode));
	}

	/// <summary>
	/// Exploding fades the tint up to 0.6 and back over 0.5 s each, with the geometry scaled to
	/// 1.025, then restores everything. Otherwise it removes the emitter, plays the sound and
	/// waits.
	/// </summary>
	IEnumerator DoEnableFX(bool explode)
	{
		const string soundFX = "firstpickup";
		const float targetU = 0.6f;
		const float bubbleEffectTime = 0.5f;
		const float shrinkEffectTime = 0.75f;
		const float additionalTimeUntilSpinEffectsFinish = 0.5f;
		
		GameObject parent = transform.parent.gameObject;
		// Stops if the parent is inactive. The code expects at least two parent levels above this
		// object.
		if(!parent.activeSelf)
		{
			yield break;
		}
		GameObject outerParent = parent.transform.parent.gameObject;

		if(explode) {
			mEmitter.renderer.enabled = true;
			scaleCoroActive = true;
			outerParent.transform.GetChildTransform(PrefabProp.Geom).transform.localScale =  new Vector3(1.025f, 1.025f, 1.025f);
			OutfitMgr.instance.ExplodeCharacter(true);
			for (float t = 0f; t < bubbleEffectTime; t += Time.deltaTime) {
				float u = t / bubbleEffectTime;
				AnimHelpers.SetTintAlpha(mEmitter.renderer, u * targetU);
				yield return null;
			}
			// The loops can end short of the exact value, so the end alpha is set explicitly.
			AnimHelpers.SetTintAlpha(mEmitter.renderer, targetU);
			for (float t = 0f; t < bubbleEffectTime; t += Time.deltaTime) {
				float u = 1f - (t / bubbleEffectTime);
				AnimHelpers.SetTintAlpha(mEmitter.renderer, u * targetU);
				yield return null;
			}
			AnimHelpers.SetTintAlpha(mEmitter.renderer, 0f);
			scaleCoroActive = false;
			mEmitter.renderer.enabled = false;
			outerParent.transform.GetChildTransform(PrefabProp.Geom).transform.localScale = Vector3.one;
		}
		else {
			// 0.75 + 0.5 = 1.25 s.
			float totalTimeUnscaled = shrinkEffectTime + additionalTimeUntilSpinEffectsFinish;

			AnimHelpers.RemoveParticleEmitter(mEmitter, true);
			sfxManager.instance.PlaySharedSfxAt(soundFX, transform.position, 0.5f, 0.6f, 1.4f);
			yield return new ScaledDelay(shrinkEffectTime,0f);

			// Animate the subsidiary shape around the geometry to simulate 'running away'
			EnableFX(false);

			// Wait until mostly after the thirdpass effects are done
			yield return new ScaledDelay(totalTimeUnscaled);

			outerParent.transform.GetChildTransform(PrefabProp.Geom).localScale =  Vector3.one;

			yield return null;
		}
	}
}
