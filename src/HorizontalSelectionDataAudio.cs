/*
 * Volume picker with steps 0 to 10 for the exposed AudioMixer parameter named by mixerName. The
 * value is applied to the mixer and stored in PlayerPrefs under the same key, and the stored value
 * is turned back into a step on load.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Audio;
using Rewired;

namespace BugAcademy
{
    public class HorizontalSelectionDataAudio : HorizontalSelectionData
    {
        public AudioMixer audioMixer;
        public string mixerName;

        protected override List<string> GetOptions(HorizontalSelection horizontalSelection)
        {
            List<string> options = new List<string>();
            options.Add("0");
            options.Add("1");
            options.Add("2");
            options.Add("3");
            options.Add("4");
            options.Add("5");
            options.Add("6");
            options.Add("7");
            options.Add("8");
            options.Add("9");
            options.Add("10");
            return options;
        }

        protected override int GetValue(HorizontalSelection horizontalSelection)
        {
            // With no saved key the value 0 is used; VolumeToValue(0) gives 11, which
            // HorizontalSelection.Refresh clamps to the last step, 10.
            return VolumeToValue((PlayerPrefs.HasKey(this.mixerName) == true) ? PlayerPrefs.GetFloat(this.mixerName) : 0);
        }

        protected override void OnValueChanged(HorizontalSelection horizontalSelection, int i)
        {
            var volume = ValueToVolume(i);
            this.audioMixer.SetFloat(this.mixerName, volume);
            PlayerPrefs.SetFloat(this.mixerName, volume);
            PlayerPrefs.Save();
        }

        private float ValueToVolume(int value)
        {
            // Logarithmic step curve: step 0 gives -(100 - 10) / 90 * 80 = -80, and step 10 gives
            // 10^(2 - 10/11) ≈ 12.33, so -(2.33) / 90 * 80 ≈ -2.07.
            return (-(Mathf.Pow(10, 2 - (value / 11.0f)) - 10.0f) / 90.0f) * 80;
        }

        private int VolumeToValue(float volume)
        {
            // Inverse of ValueToVolume: -80 gives 80 / 80 * 90 + 10 = 100, and (2 - log10(100)) *
            // 11 = 0; the result is rounded to the nearest step.
            return Mathf.RoundToInt((2 - Mathf.Log10(-volume / 80 * 90 + 10)) * 11.0f);
        }
    }
}
