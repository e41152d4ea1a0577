using UnityEngine;

/// Debug overlay of a screen; ShowBuildInfo turns its build line on.
public class DebugUI : MonoBehaviour
{
    public bool ShowBuildInfo;
}
