/*
 * Decides whether an animated UI element is suppressed on the current device; AnimatedUiObject
 * asks it when enabled and deactivates itself on true.
 */
using UnityEngine;
using UnityEngine.UI;
using Evtelio.Services;

public class AnimatedUiObjectLimiterPlugin : MonoBehaviour {

	public bool LimitAllIos			   = false;
	public bool LimitOnIPhone5Download = false;
	public bool LimitOnIPhone5Stream   = false;
	public bool LimitOnIPhone5SDownload = false;
	public bool LimitOnIPhone5SStream   = false;
	public bool LimitOnIPhone6Download = false;
	public bool LimitOnIPhone6Stream   = false;
	public bool LimitOnIPhone6SDownload = false;
	public bool LimitOnIPhone6SStream   = false;
	public bool LimitOnStandalone 		= false;
	public bool LimitOnOculus 		= false;
	public bool LimitOnNotOculus 	= false;

	/// <summary>
	/// LimitOnOculus matches an Oculus camera device and LimitOnNotOculus matches every other one,
	/// so with both set every device is limited.
	/// </summary>
	public bool IsFeatureLimitedOnThisDevice() {
		if (LimitOnOculus && lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Oculus) {
			return true;
		}
		if (LimitOnNotOculus && lanroLia_CameraManager.CurrentDeviceUSED != lanroLia_CameraManager.SupportedCameraTypes.Oculus) { 
			return true;
		}
		return false;
	}
}
