using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

// Store, analytics, level table and rating prompt (issue 5), on the native stand-in.
public class StoreTests
{
	[DllImport("__Internal")] static extern void Native_Test_Reset();
	[DllImport("__Internal")] static extern void IAP_Test_PushMessage(string message);
	[DllImport("__Internal")] static extern string IAP_Test_ProductRequest();
	[DllImport("__Internal")] static extern string IAP_Test_Notified();
	[DllImport("__Internal")] static extern string GA_Test_Log();
	[DllImport("__Internal")] static extern int RM_Test_LaunchCount();

	public StoreTests() { Host.Reset(); Native_Test_Reset(); }

	// Builds an object as a scene would: fields are in place before Awake.
	static T Make<T>(System.Action<T> set = null) where T : MonoBehaviour
	{
		var go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		var c = go.AddComponent<T>();
		if (set != null) set(c);
		go.SetActive(true);
		return c;
	}

	[Fact]
	public void RateMeReportsTheLaunch()
	{
		Make<RateMe>();
		Host.Step(3);
		Assert.Equal(1, RM_Test_LaunchCount());
	}
}
