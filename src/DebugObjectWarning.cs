/*
 * The Conditional attribute strips every AttachWarning call, arguments included, from builds
 * without UNITY_EDITOR.
 */
using UnityEngine;

public class DebugObjectWarning : MonoBehaviour
{
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void AttachWarning(GameObject obj, string text = "")
    {
    }
}
