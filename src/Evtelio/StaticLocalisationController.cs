/*
 * Localises static UI text once, in Start, by setting each serialized Text component to the string
 * looked up for its key and passed through SetSpecialChars.
 */
using Evtelio.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Evtelio {
    public class StaticLocalisationController : MonoBehaviour {

        [SerializeField, Tooltip("Keys of the mapping table.")]
        private string[] keys;

        [SerializeField, Tooltip("Keys of the mapping table.")]
        private Text[] textComponents;

        private void Start() {
            // Keys and texts pair by index, so the lengths must match; with 3 keys and 2 texts
            // nothing is set and only the error is logged.
            if (keys.Length != textComponents.Length) {
                Debug.LogError("Can't set translations. The length of key list not maps the given text components.");
            }
            else {
                for (int i = 0; i < keys.Length; i++) {
                    textComponents[i].text = LocalizationSupport.GetString(keys[i]).SetSpecialChars();
                }
            }
        }

    }
}
