// Engine stand-in (not Unity): UnityEngine.VR.VRSettings (no VR device).
namespace UnityEngine.VR
{
    public static class VRSettings
    {
        public static bool enabled;
        // Read-only in Unity; settable here for the host.
        public static bool isDeviceActive;
        public static string loadedDeviceName = "";
        public static float renderScale = 1f;
    }
}
