using UnityEngine;

public class Conveyor : MonoBehaviour
{
	public float motionSpeed = 1.0f;
	public float autoScrollUVsFactor = 1.0f;

	Material mMaterial = null;
	Renderer mRenderer;

	// Use this for initialization
	void Start()
	{
		mRenderer = renderer;	
	}

	void Update()
	{
		// Automatically update the UV animation properties
		mRenderer.material.SetVector("_DirOfMotion", new Vector4(transform.forward.x * autoScrollUVsFactor, transform.forward.z * autoScrollUVsFactor, 0.0f, motionSpeed));

	}
	
	void OnDrawGizmos()
	{
		// Visualize conveyor direction; we need the addition of this vector since we use only it to compute the
		// actual motion vector for body push
		Vector3 combinedReferenceVector = Vector3.forward + Vector3.up;
		
		Vector3 worldDirection = transform.TransformDirection(combinedReferenceVector);
		
		Gizmos.DrawLine(transform.position, (transform.position + (transform.forward / 2.0f)));
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(transform.position, (transform.position + (transform.up/2.0f)));
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(transform.position, (transform.position + worldDirection));
	}
}
