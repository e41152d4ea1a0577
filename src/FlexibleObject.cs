using UnityEngine;

/// A surface that gives under a load and springs back once the load is gone.
public class FlexibleObject : MonoBehaviour
{
	public float give = 0.1f;
	public float recovery = 10f;

	private Vector3 mRest;

	private void Awake()
	{
		mRest = transform.localPosition;
	}

	public void Deform(RaycastHit hit)
	{
		transform.localPosition = mRest - transform.InverseTransformDirection(hit.normal) * give;
	}

	private void LateUpdate()
	{
		transform.localPosition = Vector3.Lerp(transform.localPosition, mRest, recovery * Time.deltaTime);
	}
}
