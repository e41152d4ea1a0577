using UnityEngine;

// Knows Cordy's camera, so a scripted sequence can hand the view back to it.
public class ActiveCharacterCamera : MonoBehaviour
{
    public static ActiveCharacterCamera instance;

    public Camera cordyCamera;

    void Awake()
    {
        instance = this;
    }

    public void RestoreCordyCamera()
    {
        foreach (Camera c in FindObjectsOfType(typeof(Camera)))
            c.enabled = c == cordyCamera;
    }
}
