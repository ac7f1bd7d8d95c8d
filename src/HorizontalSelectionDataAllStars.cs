/*
 * Two-option Off/On switch for the all-stars cheat in GameProgress.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Rewired;

namespace BugAcademy
{
    public class HorizontalSelectionDataAllStars : HorizontalSelectionData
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
            return GameProgress.Instance.allStarsCheat ? 1 : 0;
        }

        protected override void OnValueChanged(HorizontalSelection horizontalSelection, int i)
        {
            // Only index 1 turns the cheat on, and progress is saved straight away.
            GameProgress.Instance.allStarsCheat = (i == 1);
            GameProgress.Save();
        }
    }
}
