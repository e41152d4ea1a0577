using System.Collections.Generic;
using UnityEngine;

// The robot's outfits: which are unlocked, which is worn.
public class OutfitMgr : MonoBehaviour
{
	public static OutfitMgr instance;

	/// <summary>
	/// Unlocked outfits, in unlock order.
	/// </summary>
	public List<object> outfitList = new List<object>();
	public int equippedIndex = -1;
	public bool characterExploded;

	void Awake()
	{
		instance = this;
	}

	public bool IsUnlocked(object outfit)
	{
		return outfitList.Contains(outfit);
	}

	public void UnlockOutfit(object outfit)
	{
		outfitList.Add(outfit);
	}

	public void EquipOutfit(int index)
	{
		equippedIndex = index;
	}

	/// <summary>
	/// Shows the character burst apart (true) or whole again (false).
	/// </summary>
	public void ExplodeCharacter(bool explode)
	{
		characterExploded = explode;
	}
}
