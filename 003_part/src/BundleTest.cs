using UnityEngine;

public class BundleTest : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		// Loaded from the data folder via file URL; the bundle is read before any wait for the
		// request.
		WWW www = new WWW("file://" + Application.dataPath + "/test.unity3d");
		Object asset = www.assetBundle.mainAsset;
		// Unload(false) drops the bundle but keeps the loaded main asset for the instantiate
		// below.
		www.assetBundle.Unload(false);
		GameObject obj = (GameObject)Instantiate(asset);
		obj.AddComponent<AudioListener>();
	}
}
