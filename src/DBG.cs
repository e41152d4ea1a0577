// The game's debug switches and log.
public static class DBG
{
    public static bool debugMode = false;

    public static void Debug(string message)
    {
        if (UnityEngine.Debug.isDebugBuild) UnityEngine.Debug.Log(message);
    }

    public static void Error(string message)
    {
        UnityEngine.Debug.LogError(message);
    }

    // Draws a mesh at once with one pass of a material; false when that pass can't be set up.
    public static bool DrawMeshNow(UnityEngine.Mesh mesh, UnityEngine.Matrix4x4 matrix, UnityEngine.Material material, int pass, UnityEngine.Camera camera, int submeshIndex, UnityEngine.Color color, UnityEngine.MaterialPropertyBlock properties, UnityEngine.Transform probeAnchor)
    {
        if (mesh == null || material == null || !material.SetPass(pass)) return false;
        UnityEngine.Graphics.DrawMeshNow(mesh, matrix, submeshIndex);
        return true;
    }
}
