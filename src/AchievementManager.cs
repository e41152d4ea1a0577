/*
 * Awake sets the shared Instance, so callers reach the most recently awakened manager.
 */
using UnityEngine;

// Unlocks achievements once and keeps them in PlayerPrefs.
public class AchievementManager : MonoBehaviour
{
	public static AchievementManager Instance;

	void Awake()
	{
		Instance = this;
	}

	public void UnlockAchievement(AchievementID id)
	{
		string key = id.ToString();
		// Any nonzero stored flag counts as unlocked, so repeats return before saving or logging.
		if (PlayerPrefs.GetInt(key, 0) != 0) return;
		PlayerPrefs.SetInt(key, 1);
		PlayerPrefs.Save();
		Debug.Log("Achievement unlocked: " + key);
	}
}
