/*
 * Shows one of three localized legal texts, impressum, AGB and privacy, in a paginated text
 * component, with a tab button for each. Start checks the references and sets the button labels.
 * Each enable switches to the impressum text at the end of the frame, and disabling clears the
 * text. Each tab handler passes its text through SetSpecialChars before display and marks its own
 * button as selected by making it non-interactive.
 */
using System.Collections;
using Evtelio.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Evtelio.UI
{
    public class ImpressumController : ViewController
    {
        [SerializeField]
        private TextWithPaginator impressumTxt;

        [SerializeField]
        private Button btnAgb;

        [SerializeField]
        private Text btnAgbText;

        [SerializeField]
        private Button btnImpressum;

        [SerializeField]
        private Text btnImpressumText;

        [SerializeField]
        private Button btnPrivacy;

        [SerializeField]
        private Text btnPrivacyText;

        /// <summary>
        /// Initialisise required variables.
        /// </summary>
        public void Start()
        {
            if (impressumTxt == null)
            {
                throw new System.NullReferenceException("Impressums text property is empty. Please drag a text component to the " + this.GetType() + " prefab.");
            }
            if (btnImpressum == null)
            {
                throw new System.MissingFieldException("ImpressumController", "btnImpressum");
            }
            if (btnAgb == null)
            {
                throw new System.MissingFieldException("ImpressumController", "btnAgb");
            }
            if (btnPrivacy == null)
            {
                throw new System.MissingFieldException("ImpressumController", "btnPrivacy");
            }
            
            btnAgbText.text = LocalizationSupport.GetString("settings_legal_agb");
            btnImpressumText.text = LocalizationSupport.GetString("settings_legal_impressum");
            btnPrivacyText.text = LocalizationSupport.GetString("settings_legal_privacy");

        }

        protected override void OnEnable()
        {
            base.OnEnable();
            StartCoroutine(loadImpressDelayed());
        }

        private IEnumerator loadImpressDelayed()
        {
            // Filling the text waits until the end of the frame in which the screen was enabled.
            yield return new WaitForEndOfFrame();
            OnImpressumButtonClicked();
        }

        public void OnDisable()
        {
            // Because the text is cleared on disable, the next enable starts empty and then shows
            // the impressum, not the last selected text.
            impressumTxt.OriginalText = string.Empty;
        }

        public void OnImpressumButtonClicked()
        {
            string localized = LanguageSystemExtension.SetSpecialChars(LocalizationSupport.GetString("settings_impressum_txt"));
            impressumTxt.OriginalText = localized;
            UpdateButtons(0);
        }

        public void OnAgbButtonClicked()
        {
            string localized = LanguageSystemExtension.SetSpecialChars(LocalizationSupport.GetString("settings_agb_txt"));
            impressumTxt.OriginalText = localized;
            UpdateButtons(1);
        }

        public void OnPrivacyButtonClicked()
        {
            var localized = LanguageSystemExtension.SetSpecialChars(LocalizationSupport.GetString("settings_privacy_txt"));
            impressumTxt.OriginalText = localized;
            UpdateButtons(2);
        }



        private void UpdateButtons(int selectedIndex)
        {
            // Indices 0, 1 and 2 stand for impressum, AGB and privacy; for 1, only btnAgb turns
            // non-interactive and the other two stay clickable.
            this.btnImpressum.interactable = (selectedIndex != 0);
            this.btnAgb.interactable = (selectedIndex != 1);
            this.btnPrivacy.interactable = (selectedIndex != 2);
        }
    }
}
