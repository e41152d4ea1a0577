/*
 * Component exposing an interval in seconds, set in the Inspector and defaulting to 5.
 */
using UnityEngine;

public class DebugLevelLoader : MonoBehaviour
{
    public float intervalInSec = 5.0f;
}
