using UnityEngine;

/// Layer masks of the game's casts.
public static class Layers
{
	public const int ToggleableColliders = Physics.DefaultRaycastLayers;
}
