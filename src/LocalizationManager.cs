using UnityEngine;

// The current language's strings, by key.
public class LocalizationManager : MonoBehaviour
{
	public string[] keys;
	public string[] values;

	public static LocalizationManager Instance;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// The text for key; the key itself when the language has none.
	/// </summary>
	public string GetString(string key)
	{
		int index = System.Array.IndexOf(keys, key);
		return index >= 0 ? values[index] : key;
	}
}
