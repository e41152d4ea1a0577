/*
 * Supplies a FreezeDelegate, set in Awake, that returns true for any caller.
 */
using UnityEngine;

public class FreezeHook : MonoBehaviour
{
    public FreezeDelegate enableFreeze;

    void Awake()
    {
        enableFreeze = delegate { return true; };
    }
}
