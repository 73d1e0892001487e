using UnityEngine;

namespace Evtelio.Utils
{
    /// <summary>
    /// Tells how the device reaches the internet.
    /// </summary>
    public static class NetworkHelper
    {
        public static bool IsOffline()
        {
            return Application.internetReachability == NetworkReachability.NotReachable;
        }

        public static bool IsWifiOn()
        {
            return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }
}
