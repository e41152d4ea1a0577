using UnityEngine;

/// Component helpers.
public static class ComponentExtension
{
	/// <summary>
	/// The first T on the component's parents, nearest first; the component's own object is not searched.
	/// </summary>
	public static T GetComponentInParents<T>(this Component component) where T : Component
	{
		var parent = component.transform.parent;
		return parent ? parent.GetComponentInParent<T>() : null;
	}
}
