/*
 * Picker for screen resolution. It shows the distinct width x height pairs from
 * Screen.resolutions, finds the current or saved size among them, and on change applies the chosen
 * size while keeping the full-screen mode and saving it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Rewired;

namespace BugAcademy
{
    public class HorizontalSelectionDataResolution : HorizontalSelectionData
    {
        private List<Resolution> _resolutions;

        /// <summary>
        /// Built once on first use and cached. Screen.resolutions can list one size several times,
        /// once per refresh rate, so an entry matching the previous one in width and height is
        /// removed. For example, 1920x1080, 1920x1080 and 2560x1440 become 1920x1080 and 2560x1440.
        /// Only neighbouring repeats are removed.
        /// </summary>
        public List<Resolution> resolutions
        {
            get
            {
                if (this._resolutions == null)
                {
                    this._resolutions = new List<Resolution>(Screen.resolutions);
                    for (int i = 0; i < this._resolutions.Count; i++)
                    {
                        if (i > 0)
                        {
                            if (this._resolutions[i].width == this.resolutions[i - 1].width)
                            {
                                if (this._resolutions[i].height == this._resolutions[i - 1].height)
                                {
                                    this.resolutions.RemoveAt(i);
                                    // Stepping back makes the next pass look at the entry that
                                    // moved into the removed slot.
                                    i--;
                                }
                            }
                        }
                    }
                }
                return this._resolutions;
            }
        }

        protected override List<string> GetOptions(HorizontalSelection horizontalSelection)
        {
            List<string> options = new List<string>();
            for (int i = 0; i < this.resolutions.Count; i++)
                options.Add(this.resolutions[i].width.ToString() + " x " + this.resolutions[i].height.ToString());
            return options;
        }

        protected override int GetValue(HorizontalSelection horizontalSelection)
        {
            // In full screen the display's current resolution is matched; in windowed mode the
            // saved one is matched.
            Resolution resolution = Screen.fullScreen ? Screen.currentResolution : Settings.LoadResolution();
            for (int i = 0; i < this.resolutions.Count; i++)
            {
                if (this.resolutions[i].width == resolution.width)
                {
                    if (this.resolutions[i].height == resolution.height)
                        return i;
                }
            }
            // A size that is not in the list selects the first entry.
            return 0;
        }

        protected override void OnValueChanged(HorizontalSelection horizontalSelection, int i)
        {
            // Indexes outside the list change nothing.
            if ((i >= 0) && (i < this.resolutions.Count))
            {
                Screen.SetResolution(this.resolutions[i].width, this.resolutions[i].height, Screen.fullScreen);
                Settings.SaveResolution(this.resolutions[i].width, this.resolutions[i].height);
            }
        }
    }
}
