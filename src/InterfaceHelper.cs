/*
 * Finds Unity objects that implement a given interface by scanning objects or components and
 * keeping those whose as-cast succeeds. Each method is a lazy iterator, so the search runs only
 * when enumerated and reruns on every enumeration.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InterfaceHelper
{
	/// <summary>
	/// The class constraint is needed because the as operator only works with reference types.
	/// </summary>
	public static IEnumerable<InterfaceType> FindMonoInterfaces<InterfaceType> () where InterfaceType : class
	{
		foreach (GameObject go in GameObject.FindObjectsOfType (typeof(GameObject))) {
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) {
				InterfaceType it = mb as InterfaceType;
				if (it != null) {
					yield return it;
				}
			}
		}
	}

	/// <summary>
	/// FindObjectsOfTypeIncludingAssets also returns inactive objects and loaded assets such as
	/// prefabs, so matches may lie outside any scene.
	/// </summary>
	public static IEnumerable<InterfaceType> FindDisabledMonoInterfaces<InterfaceType> () where InterfaceType : class
	{
		foreach (GameObject go in GameObject.FindObjectsOfTypeIncludingAssets (typeof(GameObject))) {
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) {
				InterfaceType it = mb as InterfaceType;
				if (it != null) {
					yield return it;
				}
			}
		}
	}

	/// <summary>
	/// Searches go itself and its descendants; without an argument GetComponentsInChildren skips
	/// inactive ones.
	/// </summary>
	public static IEnumerable<InterfaceType> FindMonoInterfacesInChildren<InterfaceType> (GameObject go) where InterfaceType : class
	{
		foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>()) {
			InterfaceType it = mb as InterfaceType;
			if (it != null) {
				yield return it;
			}
		}
	}

	/// <summary>
	/// Scans every loaded Object, not just MonoBehaviours, so ScriptableObjects can also match.
	/// </summary>
	public static IEnumerable<InterfaceType> FindInterfaces<InterfaceType> () where InterfaceType : class
	{
		foreach (Object obj in GameObject.FindObjectsOfType(typeof(Object))) {
			InterfaceType it = obj as InterfaceType;
			if (it != null) {
				yield return it;
			}
		}
	}
}
