/*
 * Base for the settings that drive a HorizontalSelection on the same object. Awake wires the three
 * abstract methods into the selection's delegates, and each subclass maps option indexes onto one
 * setting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Rewired;

namespace BugAcademy
{
    [RequireComponent(typeof(HorizontalSelection))]
    public abstract class HorizontalSelectionData : MyMonoBehaviour
    {
        private HorizontalSelection horizontalSelection;

        protected virtual void Awake()
        {
            this.horizontalSelection = this.GetComponent<HorizontalSelection>();
            // Wired in Awake so the delegates are set before HorizontalSelection.Start calls
            // Reload for objects active at scene load.
            this.horizontalSelection.onGetOptions = GetOptions;
            this.horizontalSelection.onGetValue = GetValue;
            this.horizontalSelection.onValueChanged = OnValueChanged;
        }

        protected abstract List<string> GetOptions(HorizontalSelection horizontalSelection);
        protected abstract int GetValue(HorizontalSelection horizontalSelection);
        protected abstract void OnValueChanged(HorizontalSelection horizontalSelection, int i);
    }
}
