/*
 * No/Yes switch for full-screen mode. Screen.fullScreen is both read for the current index and set
 * on change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Rewired;

namespace BugAcademy
{
    public class HorizontalSelectionDataFullScreen : HorizontalSelectionData
    {
        protected override List<string> GetOptions(HorizontalSelection horizontalSelection)
        {
            List<string> options = new List<string>();
            options.Add(LocalizationManager.instance.GetText(LocalizationManager.TextId.Menu_No));
            options.Add(LocalizationManager.instance.GetText(LocalizationManager.TextId.Menu_Yes));
            return options;
        }

        protected override int GetValue(HorizontalSelection horizontalSelection)
        {
            return Screen.fullScreen ? 1 : 0;
        }

        protected override void OnValueChanged(HorizontalSelection horizontalSelection, int i)
        {
            // Sets Screen.fullScreen to true only for index 1, then saves that same bool.
            Settings.SaveFullScreen(Screen.fullScreen = (i == 1));
        }
    }
}
