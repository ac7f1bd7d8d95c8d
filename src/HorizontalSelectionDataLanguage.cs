/*
 * Language picker whose options follow the order of LocalizationManager.languages, so the option
 * index is the language index.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Rewired;

namespace BugAcademy
{
    public class HorizontalSelectionDataLanguage : HorizontalSelectionData
    {
        protected override List<string> GetOptions(HorizontalSelection horizontalSelection)
        {
            // Each language's name is shown in the currently active language.
            return LocalizationManager.languages.Select(x => LocalizationManager.instance.GetText(LocalizationManager.GetLanguageTextId(x))).ToList();
        }

        protected override int GetValue(HorizontalSelection horizontalSelection)
        {
            return LocalizationManager.instance.languageIndex;
        }

        protected override void OnValueChanged(HorizontalSelection horizontalSelection, int i)
        {
            // Sets the language index directly on LocalizationManager.
            LocalizationManager.instance.languageIndex = i;
        }
    }
}
