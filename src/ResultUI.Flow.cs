/*
 * Flow builds one Result from the robot's gear count and play time against the level's goals and
 * keeps the best star total for each level in PlayerPrefs. It then instantiates the result menu,
 * waits a frame, keeps only the star sprites earned, and plays one star sound every half second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// ResultUI's flow: scores the finished level from the robot's status, records its stars and shows the result screen.
public partial class ResultUI
{
	internal const string kStarsKey = "_stars";
	internal const string kLastLevelKey = "lastLevel";

	public LevelData level;

	IEnumerator Flow()
	{
		CordyStatus status = CordyStatus.GetMyCordyStatus();
		Result res = new Result();
		res.gearCount = status.gearCount;
		res.gearMaxCount = level.goalCollection;
		// The gear star needs every goal gear: 10 of 10 gives 1, 9 of 10 gives 0.
		res.gearMaxStars = res.gearStars = res.gearCount >= res.gearMaxCount ? 1 : 0;
		res.playTime = status.playSeconds;
		res.goalTime = level.goalTime;
		res.timeStars = res.playTime <= res.goalTime ? 1 : 0;
		res.completionGainedStars = 1;
		// Completion always counts 1, so the total runs from 1 to 3, and isPerfect needs both the
		// gear star and the time star.
		res.currentStars = res.completionGainedStars + res.gearStars + res.timeStars;
		res.isPerfect = res.currentStars == 3;

		string key = level.levelName + kStarsKey;
		// Only a better score is written, so replaying for fewer stars keeps the earlier best.
		if (res.currentStars > PlayerPrefs.GetInt(key, 0))
			PlayerPrefs.SetInt(key, res.currentStars);
		PlayerPrefs.SetString(kLastLevelKey, level.levelName);

		mResultMenu = Instantiate(resultPrefab);
		yield return null;
		HideUnneeded(res, Earned(AC.Path["RESULT_GEARS_STAR"], res.gearStars), Earned(AC.Path["RESULT_TIME_STAR"], res.timeStars));
		transitionIn.Play();
		if (!cancelPlayMusic)
			Jukebox.PlayMusic(music);

		AudioSource[] starSounds = { starSound1, starSound2, starSound3 };
		// The array holds three sounds, which matches the highest total. With 2 stars, sounds play
		// at 0.5 s and 1.0 s.
		for (int i = 0; i < res.currentStars; ++i)
		{
			yield return new WaitForSeconds(0.5f);
			starSounds[i].Play();
		}
		if (res.isPerfect)
			ribbonSound.Play();
	}

	/// <summary>
	/// The sprites of the first count star layers named with the prefix.
	/// </summary>
	Sprite[] Earned(string prefix, int count)
	{
		var earned = new List<Sprite>();
		// Layers are taken in LayerOrderCopy order, up to count of them. A count of 0 gives an
		// empty array.
		foreach (AnimLayer layer in mResultMenu.LayerOrderCopy)
			if (layer.name.StartsWith(prefix) && earned.Count < count)
				earned.Add(layer.sprite);
		return earned.ToArray();
	}
}
