/*
 * Dropdown whose options are the localized texts for textIds, in list order. It rebuilds its
 * options and re-selects the current value on every language change, while subclasses supply the
 * value and the change handler.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

namespace BugAcademy
{
    public abstract class LocalizedDropdown : Dropdown
    {
        public List<LocalizationManager.TextId> textIds;

        protected override void Awake()
        {
            base.Awake();
            // Subscribed in Awake and removed in OnDestroy, so the event manager does not call
            // into a destroyed dropdown.
            EventManager.instance.StartListening(EventManager.EventId.LanguageChanged, this.UpdateTexts);
        }

        protected virtual void OnDestroy()
        {
            EventManager.instance.StopListening(EventManager.EventId.LanguageChanged, this.UpdateTexts);
        }

        /// <summary>
        /// Rebuilds the options in the new language, then sets the value again so the selected
        /// label is redrawn from the new list.
        /// </summary>
        void UpdateTexts()
        {
            this.dropdown.options = this.GetOptions();
            this.dropdown.value = this.GetValue();
        }

        protected override List<TMP_Dropdown.OptionData> GetOptions()
        {
            List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();
            foreach (var textId in this.textIds)
            {
                // One option per textId, so option i corresponds to textIds[i].
                options.Add(new TMP_Dropdown.OptionData(LocalizationManager.instance.GetText(textId)));
            }
            return options;
        }
    }
}
