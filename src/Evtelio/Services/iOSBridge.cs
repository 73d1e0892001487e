/*
 * Declares three native functions that the runtime binds from the app's own statically linked
 * binary ("__Internal"). Because they are marked Conditional on UNITY_IOS, each call to them is
 * compiled away unless that symbol is defined.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Evtelio.Services
{
    public class iOSBridge
    {
        [DllImport("__Internal")]
        [Conditional("UNITY_IOS")]
        public static extern void RegisterPowerButtonEvent();

        [DllImport("__Internal")]
        [Conditional("UNITY_IOS")]
        public static extern void CheckForPowerButtonRestart();

        [DllImport("__Internal")]
        [Conditional("UNITY_IOS")]
        public static extern void HardRestart();
    }
}
