/*
 * Low/Medium/High picker for Unity's quality level. After changing the level it re-applies the
 * saved VSync and announces the change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Rewired;

namespace BugAcademy
{
    public class HorizontalSelectionDataQuality : HorizontalSelectionData
    {
        protected override List<string> GetOptions(HorizontalSelection horizontalSelection)
        {
            List<string> options = new List<string>();
            options.Add(LocalizationManager.instance.GetText(LocalizationManager.TextId.Menu_Low));
            options.Add(LocalizationManager.instance.GetText(LocalizationManager.TextId.Menu_Medium));
            options.Add(LocalizationManager.instance.GetText(LocalizationManager.TextId.Menu_High));
            return options;
        }

        protected override int GetValue(HorizontalSelection horizontalSelection)
        {
            // The quality level is used as the index; any level above 2 is clamped to High by
            // HorizontalSelection.Refresh.
            return QualitySettings.GetQualityLevel();
        }

        protected override void OnValueChanged(HorizontalSelection horizontalSelection, int i)
        {
            // The second argument applies the expensive changes as well.
            QualitySettings.SetQualityLevel(i, true);
            // Each quality level has its own vSyncCount, so switching levels can change it; the
            // saved VSync setting is restored afterwards.
            QualitySettings.vSyncCount = Settings.LoadVSync();
            EventManager.instance.TriggerEvent(EventManager.EventId.QualityChanged);
            Settings.SaveQuality(i);
        }
    }
}
