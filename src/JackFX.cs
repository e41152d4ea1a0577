/*
 * Builds a swept mesh along a random spline and, each frame, moves it so the spline point for a
 * looping parameter sits at the camera. Start places segmentCount jittered points a quarter radius
 * apart along z, each with a random color. Update eases the mesh toward the tangent and position
 * at u, then refreshes its vertices.
 */
using UnityEngine;

public class JackFX : MonoBehaviour {

	public int resolutionAlong = 75;
	public int resolutionAround = 25;
	public float radius = 50;
	public Material mat;
	public float period = 4f;
	public int segmentCount = 10;

	private SweptSpline spline;
	private Transform root, cam;
	private float u = 0;
	private Quaternion targetRotation;

	// Use this for initialization
	void Start () 
	{
		Vector3[] points = new Vector3[segmentCount];
		Color[] colors = new Color[segmentCount];

		for(int i = 0; i < segmentCount; i++){
			points[i] = new Vector3(Random.Range(-0.25f, 0.25f), Random.Range(-0.25f, 0.25f), i*0.25f)*radius;
			colors[i] = new Color(Random.value, Random.value, Random.value);
		}

		spline = new SweptSpline(points, colors, radius);

		spline.CreateSweptMesh(resolutionAlong, resolutionAround, radius);
		spline.gameObject.transform.parent = transform;
		spline.gameObject.transform.localPosition = -Vector3.forward*(period-1)*radius;
		spline.gameObject.renderer.material = mat;

		root = spline.gameObject.transform;
		cam = camera.transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// One full pass takes period seconds; with period 4, a 0.02s frame adds 0.005, and u wraps
		// back to 0 at 1.
		u += Time.deltaTime/period;
		u %= 1;

		Vector3 tangent = spline.GetTangentAtSolution(u);

		root.localRotation = Quaternion.Lerp(root.localRotation, Quaternion.LookRotation(tangent, Vector3.up), 0.1f);
		root.localPosition = Vector3.Lerp(root.localPosition, cam.position-spline.GetSolution(u), 0.1f);

		spline.UpdateSweptMeshVertices(resolutionAlong, resolutionAround, root.localPosition, u, radius);

	}
}
