/*
 * Sets the warning text once at start: the Oculus-specific localized string on an Oculus device,
 * and the general warning string on every other device.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Evtelio.UI
{
    public class ExperienceWarningLocalization : MonoBehaviour
    {
        [SerializeField]
        private Text WarningText;

        // Use this for initialization
        private void Start()
        {
            if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Oculus)
            {
                WarningText.text = LocalizationSupport.GetString("experienceWarningOculus");
            }
            else
            {
                WarningText.text = LocalizationSupport.GetString("experienceWarning");
            }
        }
    }
}
