using UnityEngine;

// A named robot animation kept in the level (see World.Get): the track and layer that Anim.Apply plays.
public class AnimContext : MonoBehaviour
{
	public string state;
	public int layerIndex = Anim.kTopAnimLayerIndex;
	public bool playOnQueue;
}
