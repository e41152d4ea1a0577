/*
 * Imports the native rate-this-app prompt functions; the component itself only reports an app
 * launch when it starts.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class RateMe : MonoBehaviour {
    
    [DllImport("__Internal")]
    public static extern void RM_AppLaunched();

    [DllImport("__Internal")]
    public static extern void RM_Pause(bool pause);

    [DllImport("__Internal")]
    public static extern bool RM_DidSignificantEvent();

    [DllImport("__Internal")]
    public static extern bool RM_IsRating();

    [DllImport("__Internal")]
    public static extern void RM_RateNow();

    void Start() {
        RM_AppLaunched();
    }
}
