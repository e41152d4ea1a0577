using UnityEngine;

/// Renderer helpers.
public static class MeshRendererExtension
{
	/// <summary>
	/// An empty array does nothing. A null array or a null entry throws.
	/// </summary>
	public static void SetVisiblesAll(this MeshRenderer[] renderers, bool yes)
	{
		foreach (var renderer in renderers)
		{
			renderer.enabled = yes;
		}
	}
}
