/*
 * Visuals for an Outlet. On plug it plays the outlet's unfold animation and puts the lit-up
 * texture on its material. On charge it copies that material's texture into a glowing charging
 * material and a blend material, fades the glow in over chargeUpDuration, then spawns a sparkle
 * and fades both out over chargeDownDuration. Start keeps the renderer's own material instance in
 * mMat before any swap, so mMat still holds the texture after the renderer's material changes.
 */
using UnityEngine;
using Play;

public partial class OutletFX : MonoBehaviour {

	public const float chargeUpDuration = 0.1f;
	public const float chargeDownDuration = 0.3f;

	public Texture2D litUpTexture;

	private Material mMat;

	void Start() {
		var notifier = GetComponent<Outlet>();
		notifier.onPlugged += delegate { StartCoroutine(Unfold()); };
		// Two handlers on the same event, so both coroutines start in the same plug call.
		notifier.onPlugged += delegate { StartCoroutine(Light()); };

		var renderer = GetComponent<Renderer>();
		mMat = renderer.material;

		var chargingMat = new Material(Shader.Find("Unlit/AlphaSelfIllumAdd"));
		// Both materials are created once here and reused by every later charge.
		var wearoffMat = new Material(Shader.Find("AlphaBlend"));

		notifier.onCharged += delegate {
			// Textures are copied when charging, so a lit-up texture set by an earlier plug is the
			// one used.
			chargingMat.SetTexture("_MainTex", mMat.GetTexture("_MainTex"));
			chargingMat.SetVector("_Aspect", new Vector4(1f, 1f, 0f, 0f));
			chargingMat.SetColor("_Tint", new Color(0.7f, 0.7f, 0.7f));
			wearoffMat.SetTexture("_MainTex", mMat.GetTexture("_MainTex"));
			wearoffMat.SetVector("_Aspect", new Vector4(1f, 1f, 0f, 0f));
			wearoffMat.SetColor("_Tint", new Color(0.7f, 0.7f, 0.7f));
			const float alpha = 0.8f;
			// With alpha 0.8 the glow tint rises from 0.2 alpha to full.
			Color a = new Color(1, 1, 1, 1 - alpha);
			Color b = new Color(1, 1, 1, 1);
			FinAnim.Start(chargeUpDuration, 1f - alpha).onUpdate += (val) =>
				chargingMat.SetColor("_TintColor", Color.Lerp(a, b, val));
			// After the charge-up, a 0.3 s fade runs. The sparkle gets one Material, tinted on each
			// update.
			this.AfterSeconds(chargeUpDuration, delegate {
				// Assigning to a Vector2 drops the bounds' z size.
				Vector2 size = renderer.bounds.size;
				var sparkle = NiceObject.Sparkle(renderer.bounds.center, size, 0.5f);
				var sparkleRenderer = sparkle.AddComponent<MeshRenderer>();
				var mat = new Material(wearoffMat);
				FinAnim.Start(chargeDownDuration, 1f - alpha).onUpdate += (val) => {
					// Updates do nothing once mMat no longer exists.
					if (mMat) {
						chargingMat.SetColor("_TintColor", Color.Lerp(a, b, val));
						Color c = new Color(1, 1, 1, alpha);
						Color d = new Color(1, 1, 1, 0);
						// The renderer's tint fades from 0.8 alpha to 0, and the sparkle's copy of
						// the blend material follows the same values and is reassigned on each
						// update.
						renderer.material.SetColor("_TintColor", Color.Lerp(c, d, val));
						mat.SetColor("_TintColor", Color.Lerp(c, d, val));
						sparkleRenderer.material = mat;
					}
				};
				FinAnim.Start(chargeDownDuration, 1f - alpha, sparkle);
			});
			// The charging material is applied at once, before the delayed fade-out; mMat still
			// holds the original.
			renderer.material = chargingMat;
			NiceObject.Sparkle(renderer.bounds.center, renderer.bounds.size, chargeUpDuration);
		};
	}

	/// <summary>
	/// Plays the outlet's own unfolding animation, if it has one, to its end.
	/// </summary>
	System.Collections.IEnumerator Unfold() {
		var anim = GetComponent<Animation>();
		// Play returns false when there is no default clip, so then nothing waits.
		if (anim && anim.Play()) {
			while (anim.isPlaying) {
				yield return null;
			}
		}
	}

	/// <summary>
	/// Shows the lit-up texture on the outlet's material.
	/// </summary>
	System.Collections.IEnumerator Light() {
		if (litUpTexture) {
			// Changes mMat's main texture, which the charge handlers later copy.
			mMat.mainTexture = litUpTexture;
		}
		yield break;
	}

	private void ShortCircuit() {
	}

	private void FadeIn(Dispatcher sender) {
		var renderer = GetComponent<Renderer>();
		// A new material with the current one's properties gives the fade a material of its own.
		var next = new Material(renderer.material.shader);
		next.CopyPropertiesFromMaterial(renderer.material);
		renderer.material = next;
		// Alpha rises from 0 to 1 as the animation value goes from 0 to 1.
		FinAnim.Start(10.3f, 2f).onUpdate += (delegate(float val) {
			next.color = Color.Lerp(new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), val);
		});
		renderer.material = next;
		// Each FadeIn call adds one more Unfold handler to onPlugged.
		GetComponent<Outlet>().onPlugged += (delegate(Dispatcher d) {
			StartCoroutine(Unfold());
		});
	}
}
