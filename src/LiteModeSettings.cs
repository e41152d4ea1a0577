/*
 * Settings for a lite mode: hiding the skybox and decorations, fog start and end distances, a far
 * clip plane and a shader LOD.
 */
using UnityEngine;
public class LiteModeSettings : MonoBehaviour {
	public bool hideSkybox;
	public bool overrideFog;
	public bool allowFogIfNotOverriden;
	public float fogStartDist;
	public float fogEndDist;
	public bool setClipPlane;
	public float farClipPlane;
	public bool hideDecorations;
	public int liteShaderLOD;
}
