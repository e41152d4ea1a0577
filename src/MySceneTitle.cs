using UnityEngine;

// The title scene's intro: it waits inactive until started, and a Start press before that ends it for good.
public class MySceneTitle : MonoBehaviour
{
	public GameObject intro;

	static MySceneTitle sInst;

	void Awake()
	{
		sInst = this;
	}

	public static void endIfNotYetStarted()
	{
		if (sInst != null && sInst.intro != null && !sInst.intro.activeSelf)
			Destroy(sInst.intro);
	}
}
