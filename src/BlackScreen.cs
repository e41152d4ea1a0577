/*
 * Start runs as a coroutine; each yield return null waits one frame, so it ends after five frames.
 */
using UnityEngine;
using System.Collections;

public class BlackScreen : MonoBehaviour
{
    IEnumerator Start()
    {
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
    }
}
