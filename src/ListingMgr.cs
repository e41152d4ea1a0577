using System;
using System.Collections.Generic;
using UnityEngine;

// The store's product listing: each product's record and how the player owns it.
public class ListingMgr : MonoBehaviour
{
	public enum State
	{
		NotPurchased,
		Purchased,
		LevelUnlocked
	}

	[Serializable]
	public class Record
	{
		public string id;
	}

	public static ListingMgr inst;

	public Record[] records;

	Dictionary<Record, State> mStates = new Dictionary<Record, State>();

	void Awake()
	{
		inst = this;
	}

	public Record Get(string id)
	{
		// Returns null when no record has that id. With duplicate ids, the first one wins.
		return Array.Find(records, r => r.id == id);
	}

	public State GetStoreState(Record record)
	{
		State state;
		// An unknown record reads as NotPurchased, the enum's zero value.
		mStates.TryGetValue(record, out state);
		return state;
	}

	public void SetStoreState(Record record, State state)
	{
		mStates[record] = state;
	}
}
