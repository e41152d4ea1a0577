/*
 * Declares Anchor, a struct nested in LightningFX with a per-step Update(dt, k).
 */
using UnityEngine;

public partial class LightningFX : MonoBehaviour {
	struct Anchor  {
		public void Update(float dt, float k)
		{
		}
	}
}
