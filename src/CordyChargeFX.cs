/*
 * Holds the settings for the charge visuals: a lightning vapor-trail prefab, a flash speed and the
 * outline thickness and opacity for breakable indicators. It also keeps the body material and
 * outline values it saves so they can be restored later. The OnCordyStarted, OnCharge and
 * OnBeforeGather message handlers tie it to the character.
 */
using UnityEngine;


#pragma warning disable 0219





public class CordyChargeFX : MonoBehaviour {
	
	public LightningController vaporTrailPrefab;

	public float flashSpeed;
	public float breakableIndicatorThickness;
	public float breakableIndicatorThicknessThin;
	public float breakableindicatorFadeOutFactor;
	public float breakableOutlineOpacity;

	private Cordy mCordy;
	private BreakerHook mBreaker;
    
    private bool mIsActive;
    private LightningController[] mInst;
    private bool mFlashing;


    private Material mBodyMaterial;
	private Material mOrigBodyMaterial;

	private bool mCurHasCustomOutlineColor = false;
	private float mOrigOutlineThickness=0f;
	private float mOrigOutlineOpacity=0f;
	private float mCurOrigOutlineThickness;
	private float mCurOrigOutlineOpacity;
	private float mBreakableIndicatorCurrent;

	public Shader liteModeCordyShader;

    private ZapFX mZapFX;
	
	void InitCordyBeforeFirstMaterialChange(Cordy c) {

	}

	void OnCordyStarted(Cordy c) {

	}
	
	public void OnGotNewMaterial(bool initial=false) {

	}

	void OnDestroy() {

	}

	void Update() {

	}

	void OnBeforeGather() {
		
	}
	
	void OnCharge(int c) {
		
	}

    void AddEffects() {
		
	}

    void RemoveEffects() {
		
	}

	void SetBackOriginalColors()
	{

	}
}
#pragma warning restore 0219
