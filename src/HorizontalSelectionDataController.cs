/*
 * Picks which group of controllers the ControlsMenu shows. There is one option per group, labelled
 * with the names of its controllers, and the index is passed straight through to the menu.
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
    public class HorizontalSelectionDataController : HorizontalSelectionData
    {
        public ControlsMenu controlsMenu;

        protected override List<string> GetOptions(HorizontalSelection horizontalSelection)
        {
            // Each group becomes one label of its controllers' names joined with commas, for
            // example "A, B".
            return this.controlsMenu.controllers.Select(x => string.Join(", ", x.Select(y => y.name).ToArray())).ToList();
        }

        protected override int GetValue(HorizontalSelection horizontalSelection)
        {
            return controlsMenu.controllerIndex;
        }

        protected override void OnValueChanged(HorizontalSelection horizontalSelection, int i)
        {
            controlsMenu.SetControllerIndex(i);
        }
    }
}
