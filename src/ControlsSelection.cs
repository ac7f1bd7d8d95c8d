/*
 * Lets the player rebind one Rewired action, or one pole of it, by clicking a button and pressing
 * an input. Reload builds one Data per controller, creating an empty map when the player has none,
 * and each Data wraps its own InputMapper aimed at that map. StartMapper starts every mapper,
 * turns off the EventSystem and shows pressObject. The first mapped input stops all the mappers,
 * saves the controls and raises ControlsChanged, which makes every listening ControlsSelection
 * refresh its key label. OnStopped then turns the UI back on and reselects this button; cancel or
 * menu input in LateUpdate stops the mappers without binding.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using System.Linq;
using Rewired;

namespace BugAcademy
{
    [RequireComponent(typeof(Button))]
    public class ControlsSelection : MyMonoBehaviour
    {
        private Button button;
        public TMP_Text key;
        /// <summary>
        /// Action being rebound; together with axisRange it picks which element maps count as this
        /// button's bindings.
        /// </summary>
        public int actionId;
        public AxisRange axisRange;
        public GameObject pressObject;
        /// <summary>
        /// Set in Awake only if Rewired is already ready; while it stays null, LateUpdate never
        /// checks for cancel.
        /// </summary>
        public Rewired.Player player;

        /// <summary>
        /// Stays null until Reload runs, so every loop over it checks for null and StartMapper does
        /// nothing to the mappers before the first Reload.
        /// </summary>
        private List<Data> dataList = null;

        private EventSystem eventSystem;

        void Awake()
        {
            this.button = this.GetComponent<Button>();
            this.button.onClick.AddListener(this.StartMapper);
            this.eventSystem = EventSystem.current;
            this.pressObject.SetActive(false);
            // Any ControlsChanged event, including one raised by another ControlsSelection,
            // refreshes this button's key label.
            EventManager.instance.StartListening(EventManager.EventId.ControlsChanged, this.ReloadNames);
            if (ReInput.isReady == true)
                this.player = ReInput.players.GetPlayer(0);
        }

        void OnDestroy()
        {
            if (this.dataList != null)
            {
                foreach (var data in this.dataList)
                    data.Stop();
            }
            // Mappers are stopped and the listener removed so the event manager does not call back
            // into a destroyed object.
            EventManager.instance.StopListening(EventManager.EventId.ControlsChanged, this.ReloadNames);
        }

        void LateUpdate()
        {
            if (this.player != null)
            {
                // Either the UI cancel or the menu action cancels every running mapper.
                if (this.player.GetButtonDown(Player.Controls.ActionIdUICancel) || this.player.GetButtonDown(Player.Controls.ActionIdUIMenu))
                    this.StopMapper();
            }
        }

        public void StartMapper()
        {
            if (this.dataList != null)
            {
                foreach (var data in this.dataList)
                    data.Start();
            }
            // Turning off the EventSystem keeps menu navigation and submit from acting while the
            // mappers wait for a key; OnStopped turns it back on.
            this.eventSystem.enabled = false;
            this.pressObject.SetActive(true);
        }

        public void StopMapper()
        {
            if (this.dataList != null)
            {
                foreach (var data in this.dataList)
                    data.Stop();
            }
        }

        /// <summary>
        /// Old mappers are stopped before the list is replaced, so no mapper from an earlier
        /// controller set stays running. A null controller list leaves an empty list and an empty
        /// label.
        /// </summary>
        public void Reload(List<ControllerWithMap> controllers, Rewired.Player player)
        {
            if (this.dataList != null)
            {
                foreach (var data in this.dataList)
                    data.Stop();
            }
            this.dataList = new List<Data>();
            if (controllers != null)
            {
                foreach (var controller in controllers)
                {
                    // Uses map category 0 and layout 0; when the player has no such map for this
                    // controller, an empty one is added and fetched again so every controller gets
                    // a Data.
                    var map = player.controllers.maps.GetMap(controller, 0, 0);
                    if (map == null)
                    {
                        player.controllers.maps.AddEmptyMap(controller.type, controller.id, 0, 0);
                        map = player.controllers.maps.GetMap(controller, 0, 0);
                    }
                    this.dataList.Add(new Data(map, this.actionId, this.axisRange, OnInputMapped, OnStopped, IsAllowed));
                }
            }
            this.ReloadNames();
        }

        public void ReloadNames()
        {
            List<string> names = new List<string>();
            if (this.dataList != null)
            {
                foreach (Data data in this.dataList)
                    names.AddRange(data.GetElementMapsNames());
            }
            // Joins the bindings of all controllers, for example two bound keys give "A, B"; with
            // no bindings the label becomes empty.
            this.key.text = string.Join(", ", names.ToArray());
        }

        /// <summary>
        /// A binding from any one controller ends the rebinding, so all mappers are stopped before
        /// the controls are saved and the change is broadcast.
        /// </summary>
        void OnInputMapped(InputMapper.InputMappedEventData eventData)
        {
            if (this.dataList != null)
            {
                foreach (var data in this.dataList)
                    data.Stop();
            }
            Settings.SaveControls();
            EventManager.instance.TriggerEvent(EventManager.EventId.ControlsChanged);
        }

        /// <summary>
        /// Runs on each mapper's StoppedEvent, whether the mapper stopped after a mapping or after
        /// a cancel; it gives control back to the UI with this button selected.
        /// </summary>
        void OnStopped(InputMapper.StoppedEventData data)
        {
            this.eventSystem.enabled = true;
            this.eventSystem.SetSelectedGameObject(this.gameObject);
            this.pressObject.SetActive(false);
        }

        bool IsAllowed(ControllerPollingInfo info)
        {
            // Escape can never be bound on the keyboard; every other keyboard key and every input
            // from other controller types is accepted.
            if (info.controllerType == ControllerType.Keyboard)
                return info.keyboardKey != KeyCode.Escape;
            return true;
        }


        /// <summary>
        /// Holds one controller map plus the InputMapper and context that rebind actionId inside
        /// that map.
        /// </summary>
        private class Data
        {
            private ControllerMap map;
            private InputMapper mapper;
            private InputMapper.Context context;

            public Data(ControllerMap map, int actionId, AxisRange axisRange, Action<InputMapper.InputMappedEventData> onInputMapped, Action<InputMapper.StoppedEventData> onStopped, Predicate<ControllerPollingInfo> isAllowed)
            {
                this.map = map;

                this.mapper = new InputMapper();
                this.mapper.options.timeout = 0;
                // Mouse X and Y movement are ignored so moving the mouse does not count as the
                // pressed input.
                this.mapper.options.ignoreMouseXAxis = true;
                this.mapper.options.ignoreMouseYAxis = true;
                this.mapper.options.allowKeyboardKeysWithModifiers = false;
                this.mapper.options.allowKeyboardModifierKeyAsPrimary = true;
                this.mapper.options.isElementAllowedCallback = isAllowed;

                this.mapper.options.checkForConflicts = true;
                // When the new input is already used by another action, the conflicting binding is
                // replaced with no prompt.
                this.mapper.options.defaultActionWhenConflictFound = InputMapper.ConflictResponse.Replace;

                this.mapper.InputMappedEvent += onInputMapped;
                this.mapper.StoppedEvent += onStopped;

                this.context = new InputMapper.Context();
                this.context.actionId = actionId;
                this.context.controllerMap = this.map;
                this.context.actionRange = axisRange;
            }

            public void Start()
            {
                // The first existing binding for this action and range is looked up again at each
                // start, so a new input overwrites it; with none it is null and a new binding is
                // added.
                this.context.actionElementMapToReplace = GetElementMap();
                this.mapper.Start(this.context);
            }

            public void Stop()
            {
                this.mapper.Stop();
            }

            public ActionElementMap GetElementMap()
            {
                List<ActionElementMap> elementMaps = GetElementMaps();
                // Returns null when the action has no binding in this map for the chosen range.
                return (elementMaps.Count > 0) ? elementMaps[0] : null;
            }

            public List<ActionElementMap> GetElementMaps()
            {
                // Full range keeps every binding of the action; Positive or Negative keeps only
                // bindings whose axisContribution matches that pole.
                return this.map.ElementMapsWithAction(this.context.actionId).Where(x =>
                    (this.context.actionRange == AxisRange.Full) ||
                    ((this.context.actionRange == AxisRange.Positive) && (x.axisContribution == Pole.Positive)) ||
                    ((this.context.actionRange == AxisRange.Negative) && (x.axisContribution == Pole.Negative))
                ).ToList();
            }

            public List<string> GetElementMapsNames()
            {
                return this.GetElementMaps().Select(x => x.elementIdentifierName).ToList();
            }
        }
    }
}
