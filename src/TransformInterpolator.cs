/*
 * Signal sink that places this object between nodeFrom and nodeTo. Interpolate(u) lerps the world
 * position, and the local scale too when alsoDoScale is set, so u = 0.5 puts the object midway.
 * Vector3.Lerp clamps u to [0,1].
 */
using UnityEngine;

[AddComponentMenu("Signals/Transform Interpolator Sink")]
public class TransformInterpolator : MonoBehaviour
{
    public Transform nodeFrom;
    public Transform nodeTo;

    public bool alsoDoScale;
    Transform mRoot;
	
	void Awake()
	{
        // Interpolate relies on this cached transform, so it must not be called before Awake.
        mRoot = transform;
	}
	
    public void Interpolate(float u)
    {
        mRoot.position = Vector3.Lerp(nodeFrom.position, nodeTo.position, u);

        if(alsoDoScale) {
            mRoot.localScale = Vector3.Lerp(nodeFrom.localScale, nodeTo.localScale, u);
        }

    }
}
