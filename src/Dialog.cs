/*
 * Registers a single Dialog through the static sInst. Awake logs an error if another instance
 * already registered, and OnDestroy clears sInst only when it still points at this object.
 */
using UnityEngine;

public class Dialog : MonoBehaviour
{
    public AudioSource transitionIn;
    public AudioSource transitionOut;
    public AudioSource buttonTap;
    private float transitionInVolume;
    private float transitionOutVolume;

    public Anim alertPrefab;
    public Anim spinnerPrefab;
    public Anim tutorial2Prefab;

    private bool mAlertShowing = false;

    private bool mRequestTutorialFinish = false;
    private string mActiveTutorialMsg;
    private int mTutorialRequestCount = 0; // because more than one thing can request one at a time..
    private bool mTutorialShowing = false;

    private int mSpinnerCount;
    private bool mSpinnerShowing;

    void Awake()
    {
        if (sInst != null)
        {
            Debug.LogError("Two Dialog objects in scene!");
        }
        // A second instance still takes over sInst after the error is logged.
        sInst = this;
    }
    void OnDestroy()
    {
        // This check keeps a destroyed earlier instance from clearing the one that replaced it.
        if (sInst == this)
        {
            sInst = null;
        }
    }

    private static Dialog sInst = null;
}
