/*
 * Changes the main camera's properties while the player is inside the sibling PlayerTrigger's
 * volume. On entry it pushes attribs, or with doPushPop off simply sets them; on exit it pops only
 * in push mode, so set properties stay in effect after the player leaves. Start must run before
 * the first entry, because it caches the camera and subscribes the handlers.
 */
using UnityEngine;

// Applies a properties Template to the camera, like 3rd-person or 2nd-person.
[AddComponentMenu("Triggers/Camera Trigger")]
[RequireComponent(typeof(PlayerTrigger))]
public class CameraTrigger : MonoBehaviour
{
    public CordyCamera.Attribs attribs;

    public bool doPushPop = true;

    CordyCamera mCamera;

    void Start()
    {
        mCamera = Cameras.main;
        var trigger = GetComponent<PlayerTrigger>();
        trigger.onPlayerEnter += OnPlayerEnter;
        trigger.onPlayerExit += OnPlayerExit;
    }

    #region Event handlers

    void OnPlayerEnter(Dispatcher sender)
    {
        if(doPushPop) {
            mCamera.PushProperties(attribs);
        } else {
            mCamera.SetProperties(attribs);
        }
    }

    void OnPlayerExit(Dispatcher sender)
    {
        if(doPushPop)
            mCamera.PopProperties();
    }

    #endregion
}
