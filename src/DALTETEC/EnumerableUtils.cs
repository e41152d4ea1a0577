using System.Collections;
using UnityEngine;

namespace DALTETEC
{
	// Runs a coroutine for code that is not a MonoBehaviour, on a hidden runner object.
	public static class EnumerableUtils
	{
		class Runner : MonoBehaviour { }
		static Runner sRunner;

		public static Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!sRunner) {
				sRunner = new GameObject("EnumerableUtils").AddComponent<Runner>();
				Object.DontDestroyOnLoad(sRunner.gameObject);
			}
			return sRunner.StartCoroutine(routine);
		}
	}
}
