/*
 * Fills placeholders in a TMP text with localized strings and redoes it on every language change.
 * The text first set on the component is kept as a template and is copied back before each round
 * of replacements.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

namespace BugAcademy
{
    public class LocalizedRichText : MonoBehaviour
    {
        [Serializable]
        public class LocalizedRichTextData
        {
            public LocalizationManager.TextId textId;
            public string replaceString;
        }

        public LocalizedRichTextData[] localizedTexts;

        private TMP_Text text;
        private string originalText;

        void Awake()
        {
            this.text = this.GetComponent<TMP_Text>();
            // Keeping the template is what makes later updates possible, since after the first
            // round the placeholders are gone from the live text.
            this.originalText = this.text.text;
            EventManager.instance.StartListening(EventManager.EventId.LanguageChanged, this.UpdateTexts);
            // Applied straight away in Awake, so the text is localized before the first frame.
            this.UpdateTexts();
        }

        void OnDestroy()
        {
            EventManager.instance.StopListening(EventManager.EventId.LanguageChanged, this.UpdateTexts);
        }

        public void UpdateTexts()
        {
            this.text.text = this.originalText;
            for (int i = 0; i < this.localizedTexts.Length; i++)
            {
                // Replacements run in array order on the running result, so a later placeholder
                // can also match text inserted by an earlier one.
                this.text.text = this.text.text.Replace(this.localizedTexts[i].replaceString, LocalizationManager.instance.GetText(localizedTexts[i].textId));
            }
        }
    }
}
