using System;
using System.Globalization;
using UnityEngine;

// The running level's world: its title and index.
public class World : MonoBehaviour
{
	public static World current;

	public string songTitle;
	public int levelIndex;

	[Serializable]
	public class Entry
	{
		public string name;
		public string value;
		public GameObject gameObject;
	}

	/// <summary>
	/// The level's named settings, read through Get.
	/// </summary>
	public Entry[] entries = new Entry[0];

	void Awake()
	{
		current = this;
	}

	/// <summary>
	/// The named setting as T (an object, a component on it, or its value text converted), or T's default when absent.
	/// </summary>
	public T Get<T>(string name)
	{
		foreach (var e in entries)
		{
			if (e.name == name)
			{
				if (typeof(Component).IsAssignableFrom(typeof(T)))
				{
					return e.gameObject ? (T)(object)e.gameObject.GetComponent(typeof(T)) : default(T);
				}
				return typeof(T) == typeof(GameObject) ? (T)(object)e.gameObject : (T)Convert.ChangeType(e.value, typeof(T), CultureInfo.InvariantCulture);
			}
		}
		return default(T);
	}
}
