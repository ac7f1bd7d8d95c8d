/*
 * Off/On switch for controller vibration stored in Settings.vibrations.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Rewired;

namespace BugAcademy
{
    public class HorizontalSelectionDataVibrations : HorizontalSelectionData
    {
        protected override List<string> GetOptions(HorizontalSelection horizontalSelection)
        {
            List<string> options = new List<string>();
            options.Add(LocalizationManager.instance.GetText(LocalizationManager.TextId.Menu_Off));
            options.Add(LocalizationManager.instance.GetText(LocalizationManager.TextId.Menu_On));
            return options;
        }

        protected override int GetValue(HorizontalSelection horizontalSelection)
        {
            // Index 0 means off and 1 means on, matching the order of the options.
            return Settings.vibrations ? 1 : 0;
        }

        protected override void OnValueChanged(HorizontalSelection horizontalSelection, int i)
        {
            // Only index 1 turns vibration on.
            Settings.vibrations = (i == 1);
        }
    }
}
