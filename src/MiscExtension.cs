using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Small helpers: components cached by object name, and sequence handles that may be null.
public static class MiscExtension
{
	static readonly Dictionary<string, Component> sCached = new Dictionary<string, Component>();

	public static T GetCachedComponent<T>(string objectName) where T : Component
	{
		Component c;
		if (!sCached.TryGetValue(objectName, out c) || c == null)
			sCached[objectName] = c = GameObject.Find(objectName).GetComponent<T>();
		return (T)c;
	}

	public static void cancel(this CoroutineHandle handle)
	{
		if (handle != null)
			UpdateMgr.inst.StopSequence(handle);
	}

	/// <summary>
	/// Stops this handle's routine and starts the new one, returning its handle.
	/// </summary>
	public static CoroutineHandle work(this CoroutineHandle handle, Func<CacheExtension.Cache, IEnumerator> routine)
	{
		handle.cancel();
		var host = new CacheExtension.Cache();
		host.handle = UpdateMgr.inst.StartSequence(UpdateMgr.inst.gameObject, routine(host));
		return host.handle;
	}
}
