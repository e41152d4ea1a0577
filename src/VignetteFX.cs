/*
 * A screen-space vignette effect with static calls to hide, enable, hard-disable and redraw beside
 * one static instance field. It keeps a shader, a vignette texture, a material and a RenderTexture
 * surface, counts effects with a showing flag, and has a handler for ScreenRotator orientation
 * changes.
 */
using UnityEngine;

public class VignetteFX : MonoBehaviour {
	public Shader screenSpaceShader;
	public Texture2D vignette;
	int mEffectsCount;
	bool mEffectsShowing;
	bool mHideCordy;
	RenderTexture mSurface;
	Material mMaterial;
	static VignetteFX sInst;
	bool mWasDialogShowing;
	public static void HideCordy(bool flag) {
    }

	public static void Enable(bool flag) {
    }

	public static void HardDisable() {
    }

	void StartEffects() {
    }

	void EndEffects() {
    }

	public static void RedrawScreenshot() {
	    }

	private void Awake() {
    }

	private void Start() {
    }

	void OnOrientationChanged(ScreenRotator.Orientation orientation) {
    }

	private void Update() {
    }

	private void OnDestroy() {
    }

	private void EnableSky(bool flag) {
    }

	public void RenderSurface() {
    }
}
