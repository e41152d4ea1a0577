/*
 * Holds a GoToMarket method that takes a Dispatcher and has an empty body.
 */
using UnityEngine;
using System.Collections;
using TDCoroutine = System.Collections.IEnumerator;

public class GoToMarketTest : MonoBehaviour {

	public void GoToMarket (Dispatcher dispatcher)
	{

	}
}
