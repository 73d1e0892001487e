// Stand-in for the Oculus SDK's OVRManager: no headset here, so the focus events are never raised.
using System;

public class OVRManager
{
    public static event Action VrFocusAcquired;
    public static event Action VrFocusLost;
}
