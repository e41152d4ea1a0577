/*
 * Forwards pull start and stop to an IPullable found on this object or, failing that, on its
 * parent. With neither found, both calls do nothing.
 */
using UnityEngine;

public class PullHook : MonoBehaviour
{
    IPullable mPullable;

    public void StartPulling(IPuller puller)
    {
        if (mPullable != null)
            mPullable.StartPulling(puller);
    }

    public void StopPulling(IPuller puller)
    {
        if (mPullable != null)
            mPullable.StopPulling(puller);
    }

    void Awake()
    {
        mPullable = gameObject.GetInterface<IPullable>() ?? transform.parent.gameObject.GetInterface<IPullable>();
    }
}
