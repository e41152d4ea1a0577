using System.Collections.Generic;
using UnityEngine;

// Registers its object under an id, so that tweens and work routines can reach it by CacheID.
public class CacheExtension : MonoBehaviour
{
	/// <summary>
	/// The host of one work routine (see MiscExtension.work).
	/// </summary>
	public class Cache
	{
		public CoroutineHandle handle;
	}

	static readonly Dictionary<int, CacheExtension> sCache = new Dictionary<int, CacheExtension>();
	static int sNextID;

	public int CacheID { get; private set; }

	void Awake()
	{
		CacheID = ++sNextID;
		sCache[CacheID] = this;
	}

	void OnDestroy()
	{
		sCache.Remove(CacheID);
	}

	public static Transform Get(int id)
	{
		CacheExtension c;
		return sCache.TryGetValue(id, out c) ? c.transform : null;
	}
}
