/*
 * Editor-only debug hooks: the Conditional attribute removes every call, arguments included, from
 * builds where UNITY_EDITOR is not defined, so they cost nothing there.
 */
using UnityEngine;

public class DebugUtils
{
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void Assert(bool condition, string assertString = "")
    {
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void AssertFail(string assertString = "")
    {
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void AttachWarning(GameObject obj, string text = "")
    {
    }
}
