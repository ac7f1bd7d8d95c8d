/*
 * Localized dropdown for choosing the language. Entry i of languages pairs with option i, so the
 * order of languages must match the order of the textIds options.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

namespace BugAcademy
{
    public class LanguageDropdown : LocalizedDropdown
    {
        public List<LocalizationManager.Language> languages;

        protected override int GetValue()
        {
            // Linear search for the active language; if it is not in the list, the first option is
            // selected.
            for (int i = 0; i < this.languages.Count; i++)
            {
                if (LocalizationManager.instance.language == this.languages[i])
                    return i;
            }
            return 0;
        }

        protected override void OnValueChanged(int i)
        {
            // Setting the language on LocalizationManager applies the change.
            LocalizationManager.instance.language = this.languages[i];
        }
    }
}
