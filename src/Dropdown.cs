/*
 * Base for TMP_Dropdown wrappers: subclasses supply the options, the starting index and the change
 * handler. Start fills the dropdown once, and disabling the object closes any open list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

namespace BugAcademy
{
    [RequireComponent(typeof(TMP_Dropdown))]
    public abstract class Dropdown : MyMonoBehaviour
    {
        protected TMP_Dropdown dropdown;

        protected virtual void Awake()
        {
            this.dropdown = this.GetComponent<TMP_Dropdown>();
        }

        protected virtual void Start()
        {
            // Options go in before the value so the index refers to the new list, and the listener
            // is added last so the starting value is not reported as a change.
            this.dropdown.options = this.GetOptions();
            this.dropdown.value = this.GetValue();
            this.dropdown.onValueChanged.AddListener(this.OnValueChanged);
        }

        void OnDisable()
        {
            // Closes an open option list when the object is disabled, so it does not stay shown.
            this.dropdown.Hide();
        }

        protected abstract List<TMP_Dropdown.OptionData> GetOptions();
        protected abstract int GetValue();
        protected abstract void OnValueChanged(int i);
    }
}
