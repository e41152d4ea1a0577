using System.Collections;
using UnityEngine;

// Moves its object by offset over duration once played, at Start when playOnStart.
public class PlatformInterpolator : Dispatcher
{
	public bool playOnStart = true;
	public Vector3 offset;
	public float duration = 1f;

	void Start()
	{
		if (playOnStart)
			Play(this);
	}

	public void Play(Dispatcher sender)
	{
		StartCoroutine(Move(transform.localPosition));
	}

	IEnumerator Move(Vector3 from)
	{
		for (float t = 0f; t < duration; t += Time.deltaTime)
		{
			transform.localPosition = Vector3.Lerp(from, from + offset, t / duration);
			yield return null;
		}
		transform.localPosition = from + offset;
	}
}
