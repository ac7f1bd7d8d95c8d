/*
 * Off/On picker for VSync where the option index is used directly as QualitySettings.vSyncCount.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Rewired;

namespace BugAcademy
{
    public class HorizontalSelectionDataVSync : HorizontalSelectionData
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
            // A vSyncCount of 2 or more is shown as On, because Refresh clamps it to index 1.
            return QualitySettings.vSyncCount;
        }

        protected override void OnValueChanged(HorizontalSelection horizontalSelection, int i)
        {
            // Index 0 turns VSync off and index 1 syncs every frame; the value is saved right
            // away.
            QualitySettings.vSyncCount = i;
            Settings.SaveVSync(i);
        }
    }
}
