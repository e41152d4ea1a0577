using System.Collections;
using UnityEngine;

// Moves the robot onto a prop's anchor.
public class CordyAnchorTransform : MonoBehaviour
{
	public static CordyAnchorTransform instance;

	public Transform anchor;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Moves who to the place and rotation of to over duration seconds.
	/// </summary>
	public void GoToTransform(Transform who, Transform to, float duration)
	{
		StopAllCoroutines();
		StartCoroutine(GoTo(who, to, duration));
	}

	IEnumerator GoTo(Transform who, Transform to, float duration)
	{
		var from = who.position;
		var fromRotation = who.rotation;
		for (float t = 0f; t < duration; t += Time.deltaTime)
		{
			who.position = Vector3.Lerp(from, to.position, t / duration);
			who.rotation = Quaternion.Slerp(fromRotation, to.rotation, t / duration);
			yield return null;
		}
		who.position = to.position;
		who.rotation = to.rotation;
	}
}
