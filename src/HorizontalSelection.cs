/*
 * Left/right option picker built on Selectable that reads the Rewired UI horizontal action each
 * frame while selected. Options and the starting index are pulled through the delegates in Reload,
 * which runs at Start and on every language change. Each step left or right moves the index by one
 * within the list, reports it through onValueChanged, and then redraws the label and arrows. Input
 * is only read while this control is selected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Rewired;

namespace BugAcademy
{
    /// <summary>
    /// Left/right picker driven by the Rewired UI horizontal action. Options, current value and
    /// change handling come from the three delegates, usually set by a HorizontalSelectionData.
    /// </summary>
    public class HorizontalSelection : Selectable
    {
        public delegate List<string> OptionsDelegate(HorizontalSelection horizontalSelection);
        public delegate void ValueChangedDelegate(HorizontalSelection horizontalSelection, int value);
        public delegate int ValueDelegate(HorizontalSelection horizontalSelection);

        public TMPro.TMP_Text text;
        public GameObject indicatorLeft;
        public GameObject indicatorRight;

        private List<string> options;
        /// <summary>
        /// Index into options; Refresh clamps it, so values from onGetValue outside the list are
        /// pulled back into range.
        /// </summary>
        private int index;
        private Rewired.Player rePlayer;

        /// <summary>
        /// Set by OnSelect and cleared by OnDeselect; Update ignores input while false.
        /// </summary>
        private bool selected;

        public OptionsDelegate onGetOptions;

        public ValueDelegate onGetValue;

        public ValueChangedDelegate onValueChanged;

        protected override void Awake()
        {
            base.Awake();
            // Reloading on language change fetches freshly translated option labels.
            EventManager.instance.StartListening(EventManager.EventId.LanguageChanged, this.Reload);
        }

        protected override void OnDestroy()
        {
            EventManager.instance.StopListening(EventManager.EventId.LanguageChanged, this.Reload);
        }

        protected override void Start()
        {
            base.Start();
            this.Reload();
        }

        void Update()
        {
            // The Rewired player is fetched lazily because Rewired may not be ready when Awake
            // runs; until then input is ignored.
            if (this.rePlayer == null)
            {
                if (ReInput.isReady == true)
                    rePlayer = ReInput.players.GetPlayer(0);
            }
            if ((this.selected == true) && (this.rePlayer != null))
            {
                // Stepping left stops at index 0, so pressing left on the first option does
                // nothing.
                if ((this.index > 0) && (this.rePlayer.GetNegativeButtonDown(Player.Controls.ActionIdUIHorizontal) == true))
                {
                    this.index--;
                    if (this.onValueChanged != null)
                        this.onValueChanged(this, this.index);
                    this.Refresh();
                }
                else if ((this.index < this.options.Count - 1) && (this.rePlayer.GetButtonDown(Player.Controls.ActionIdUIHorizontal) == true))
                {
                    this.index++;
                    if (this.onValueChanged != null)
                        this.onValueChanged(this, this.index);
                    this.Refresh();
                }
            }
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            this.selected = true;
            this.Refresh();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            this.selected = false;
            this.Refresh();
        }

        /// <summary>
        /// Does nothing when options are null or empty; otherwise clamps the index, shows its label
        /// and shows each arrow only if a step that way is possible, e.g. index 0 of 3 hides the
        /// left arrow.
        /// </summary>
        protected void Refresh()
        {
            if ((this.options != null) && (this.options.Count > 0))
            {
                this.index = Mathf.Clamp(this.index, 0, this.options.Count - 1);
                if (this.text != null)
                    this.text.text = this.options[this.index];
                if (this.indicatorLeft != null)
                    this.indicatorLeft.gameObject.SetActive(this.index > 0);
                if (this.indicatorRight != null)
                    this.indicatorRight.gameObject.SetActive(this.index < this.options.Count - 1);
            }
        }

        /// <summary>
        /// Callbacks left null keep the previous options or index; the display is redrawn either
        /// way.
        /// </summary>
        public void Reload()
        {
            if (this.onGetOptions != null)
                this.options = this.onGetOptions(this);
            if (this.onGetValue != null)
                this.index = this.onGetValue(this);
            this.Refresh();
        }
    }
}
