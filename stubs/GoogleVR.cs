// Stand-in for the Google VR SDK and Unity's VR settings: no headset or controller here, so the
// types hold state only and report no device.
using UnityEngine;
using UnityEngine.EventSystems;

public class GvrEditorEmulator : MonoBehaviour { public Camera m_camera; }
public class GvrPointerInputModule : BaseInputModule { }

public static class GvrController
{
    public static bool AppButtonUp { get; set; }
}

namespace UnityEngine.VR
{
    public static class VRSettings
    {
        public static bool enabled { get; set; }
        public static float renderScale { get; set; } = 1f;
        public static string[] supportedDevices { get; set; } = { "None", "cardboard" };
        public static string loadedDeviceName { get; private set; } = "None";
        public static void LoadDeviceByName(string deviceName) { loadedDeviceName = deviceName; }
    }

    public static class InputTracking
    {
        public static void Recenter() { }
    }
}
