using UnityEngine;

public class BundleTest : MonoBehaviour {

	// Use this for initialization
	System.Collections.IEnumerator Start () 
	{
		// Loaded from the data folder via file URL; the bundle is read once the request is done.
		WWW www = new WWW("file://" + Application.dataPath + "/test.unity3d");
		yield return www;
		Object asset = www.assetBundle.mainAsset;
		// Unload(false) drops the bundle but keeps the loaded main asset for the instantiate
		// below.
		www.assetBundle.Unload(false);
		GameObject obj = (GameObject)Instantiate(asset);
		obj.AddComponent<AudioListener>();
	}
}
