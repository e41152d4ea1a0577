using UnityEngine;

public class GenCubes : MonoBehaviour 
{
	public GUIText fpsDisplay;
	
	// cube textures
	public Texture2D[] textures;					// cube textures
	
	public enum TexEnum { Tex512, Tex1024, Tex2048 };
	public TexEnum currentTexture = TexEnum.Tex512;	// current texture 512x512

	public bool duplicateTexture = false;
	
	// cube count and tracking
	public int cubeCount = 50;						// initial cube creating count
	public int[] texCount = { 0, 0, 0 };			// cube count for the index texture

	// Use this for initialization
	void Start () 
	{
		if(!fpsDisplay)
			enabled = false;
	}
	
	// OnGUI is called for rendering and handling GUI events
	void OnGUI ()
	{
		// compute font and image size
		float magnitude = 1.0f;
		
		int height = Screen.height;
		// Thresholds run in ascending order so the last match wins; a 1080-pixel screen gets 1.5.
		if(height > 512) magnitude = 1.25f;
		if(height > 768) magnitude = 1.5f;
		if(height > 1280) magnitude = 2.0f;
		
		// font size
		GUI.skin.label.fontSize = (int) (15 * magnitude);
		
		// button size
		float w = 150 * magnitude;
		float h = 30 * magnitude;

		if(GUI.Button(new Rect(10, 100, w, h), "Gen 10 Cubes")) 
			for(int i=0; i<10; ++i) GenCube();

		GUI.Label(new Rect(10 * magnitude, 140 * magnitude, w, h),
			"total: " + transform.childCount);

	}

	// Update is called once per frame
	void Update () 
	{
		// Smoothed delta avoids a jumpy readout; Start disables this script when no display is
		// set, so fpsDisplay is never null here.
		float framesPerSec = 1.0f / Time.smoothDeltaTime;
		fpsDisplay.text = "fps: " + (int) framesPerSec;
	}

	public void GenCube() 
	{
		// Compares before incrementing: the call that finds 256 resets the count to zero and
		// destroys every existing cube.
		if(cubeCount++ == 256) 
		{
			cubeCount = 0;
			foreach(Transform child in transform)
				Destroy(child.gameObject);
		}

		GameObject cube = new GameObject("Cube" +cubeCount);
		cube.transform.parent = gameObject.transform;
		cube.transform.position = Random.insideUnitSphere * 5;
		cube.transform.rotation = Random.rotation;
		cube.AddComponent<MeshFilter>().mesh = (Mesh) Instantiate(
			Resources.Load("assets/Geo/Cube"));

		// Select cube texture
		int texIndex = duplicateTexture? 0 : cubeCount%3;
		cube.AddComponent<MeshRenderer>().material.mainTexture = textures[texIndex];
		texCount[texIndex]++;
	}
}
