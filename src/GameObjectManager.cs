using System.Collections.Generic;
using UnityEngine;

// The scene's shared objects: the Android system-call handler and the robot's behaviour engagement events.
public class GameObjectManager : MonoBehaviour
{
	public class EngagementEvents
	{
		/// <summary>
		/// Behaviours that engaged with the robot since the last look; ControlUI reads and clears it.
		/// </summary>
		public List<MonoBehaviour> mCordyBehaviorEngagementEvents = new List<MonoBehaviour>();
	}

	public static GameObjectManager Instance;

	public AndroidSystemCallHandler androidSystemCallHandler;
	public readonly EngagementEvents cordyBehaviorEngagementEventsManager = new EngagementEvents();

	void Awake()
	{
		Instance = this;
	}
}
