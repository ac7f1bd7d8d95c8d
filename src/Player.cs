/*
 * Lets player 0's Rewired input steer a group of Bug objects. Update fetches the Rewired player
 * when needed and reads one Controls snapshot per frame. It passes that snapshot, or null when
 * input is blocked, to UpdateControls, which can detach a non-main bug and then hands the same
 * snapshot to every listed bug. AddBug and RemoveBug keep the bugs list, each bug's player and
 * follow target, and the shared audio and firefly light hookups in step with each other. Init sets
 * the main bug, and static helpers give joysticks, keyboard and mouse to free Rewired players.
 */
using Rewired;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace BugAcademy
{
    public class Player : MonoBehaviour
    {
        /// <summary>
        /// Rewired player 0. Update fetches it lazily and OnResetControls drops it so it is looked
        /// up again next frame; while it is null no input reaches the bugs.
        /// </summary>
        private Rewired.Player rePlayer;

        [HideInInspector]
        public Bug mainBug;
        [HideInInspector]
        public List<Bug> bugs = new List<Bug>();
        [HideInInspector]
        public bool finished = false;
        public FollowCamera followCamera;
        [Header("Audio")]
        public MultiSourceAudio audioWings;
        public MultiSourceAudio audioMosquitoFill;
        public MultiSourceAudio audioMosquitoRelease;
        [Header("Lights")]
        public MultiSourceLight firefliesLight;

        /// <summary>
        /// Pause state from the previous frame; Update compares it so the bugs get no input on the
        /// frame a pause ends, only from the frame after.
        /// </summary>
        private bool lastPaused = false;

        private void Awake()
        {
            // OnDestroy removes this subscription with a fresh delegate, which compares equal to
            // this one because it wraps the same method on the same instance.
            EventManager.instance.StartListening(EventManager.EventId.ResetControls, new UnityAction(OnResetControls));
        }

        private void OnDestroy()
        {
            EventManager.instance.StopListening(EventManager.EventId.ResetControls, new UnityAction(OnResetControls));
        }

        void OnResetControls()
        {
            rePlayer = null;
        }

        /// <summary>
        /// Adds mainBug through AddBug, points the camera at it and activates it. It then resets
        /// every listed bug, including ones added earlier, to the Normal body state and points bugs
        /// without a follow target at it. With a null mainBug only the reset runs, and those bugs
        /// keep a null target.
        /// </summary>
        public void Init(Bug mainBug)
        {
            this.mainBug = mainBug;
            if (this.mainBug != null)
            {
                AddBug(this.mainBug);
                if (followCamera != null)
                {
                    followCamera.SetObjectToFollow(this.mainBug, false);
                }
                this.mainBug.gameObject.SetActive(true);
            }
            foreach (Bug bug in bugs)
            {
                bug.player = this;
                bug.body.state = BugBody.State.Normal;
                if (bug.bugToFollow == null)
                {
                    bug.bugToFollow = this.mainBug;
                }
            }
        }

        protected void Update()
        {
            // Retried each frame until Rewired returns player 0, and again after OnResetControls
            // cleared it.
            if (rePlayer == null)
            {
                rePlayer = ReInput.players.GetPlayer(0);
            }
            // A snapshot is built only when the scene is unpaused now and was unpaused last frame,
            // and physics steps automatically; otherwise the bugs still get a null snapshot every
            // frame. Example: paused on frame 1 and unpaused on frame 2 gives null on frame 2,
            // because lastPaused is still true, and real controls on frame 3.
            if (!Scene.paused && !lastPaused && Physics.autoSimulation && rePlayer != null)
            {
                Controls controls = new Controls(rePlayer);
                UpdateControls(controls);
            }
            else
            {
                UpdateControls(null);
            }
            lastPaused = Scene.paused;
        }

        /// <summary>
        /// Overridable handler for one frame's input, where null means no input; subclasses pass
        /// null to hold the bugs still while something else is driven.
        /// </summary>
        protected virtual void UpdateControls(Controls controls)
        {
            if (controls != null && controls.action4KeyDown && !Scene.paused && Physics.autoSimulation)
            {
                // Action 4 detaches the first listed bug that is not the main bug and sleeps it;
                // with only the main bug listed nothing happens.
                Bug bug = bugs.FirstOrDefault(x => x != mainBug);
                if (bug != null)
                {
                    RemoveBug(bug);
                    bug.Sleep();
                }
            }
            // Runs after the removal, so a bug detached this frame does not receive the snapshot.
            foreach (Bug bug in bugs)
            {
                bug.UpdateControls(controls);
            }
        }

        /// <summary>
        /// A bug already listed is not added twice, but its player, follow target and hookups are
        /// assigned again. Bugs without a follow target follow mainBug, which may still be null.
        /// The three type checks are independent, so a bug matching several of them gets every
        /// matching hookup.
        /// </summary>
        public virtual void AddBug(Bug bug)
        {
            if (!bugs.Contains(bug))
            {
                bugs.Add(bug);
            }
            bug.player = this;
            if (bug.bugToFollow == null)
            {
                bug.bugToFollow = mainBug;
            }

            if (bug is WingedBug)
            {
                WingedBug wingedBug = bug as WingedBug;
                wingedBug.wingsAudio = audioWings;
            }

            if (bug is Mosquito)
            {
                Mosquito mosquito = bug as Mosquito;
                mosquito.fillAudio = audioMosquitoFill;
                mosquito.releaseAudio = audioMosquitoRelease;
            }

            if (bug is Firefly)
            {
                Firefly firefly = bug as Firefly;
                // The second argument is true only when this firefly is the main bug.
                firefliesLight.AddLight(firefly.GetLight(), firefly == mainBug);
            }
        }

        /// <summary>
        /// The list-side cleanup (player, follow target, a final null input) runs only for listed
        /// bugs, while clearing mainBug and detaching audio and light run for any bug passed in.
        /// </summary>
        public virtual void RemoveBug(Bug bug)
        {
            if (bugs != null && bugs.Contains(bug))
            {
                bugs.Remove(bug);
                bug.player = null;
                bug.bugToFollow = null;
                bug.UpdateControls(null);
            }
            // Removing the main bug leaves no leader, so bugs added afterwards get a null follow
            // target until Init sets a new one.
            if (mainBug == bug)
            {
                mainBug = null;
            }

            if (bug is WingedBug)
            {
                WingedBug wingedBug = bug as WingedBug;
                // Its wing sound leaves the shared audio before the link is cleared.
                if (wingedBug.wingsAudio != null)
                {
                    wingedBug.wingsAudio.Stop(wingedBug.mainRigidbody.transform);
                }
                wingedBug.wingsAudio = null;
            }

            if (bug is Mosquito)
            {
                Mosquito mosquito = bug as Mosquito;
                mosquito.fillAudio = null;
                mosquito.releaseAudio = null;
            }

            if (bug is Firefly)
            {
                Firefly firefly = bug as Firefly;
                firefliesLight.RemoveLight(firefly.GetLight());
            }
        }

        /// <summary>
        /// Teleports every listed bug and the main bug to one point by setting transforms directly,
        /// skipping null entries; the main bug is set separately so it moves even when it is not in
        /// the list.
        /// </summary>
        public void MoveBugs(Vector3 position)
        {
            if (bugs != null)
            {
                foreach (Bug bug in bugs)
                {
                    if (bug != null)
                    {
                        bug.gameObject.transform.position = position;
                    }
                }
            }
            if (mainBug != null)
            {
                mainBug.transform.position = position;
            }
        }

        /// <summary>
        /// Zero-based slot check: with playersCount 2, orders 0 and 1 are enabled and order 2 is
        /// disabled.
        /// </summary>
        public void SetEnabled(int order, int playersCount)
        {
            SetEnabled(order < playersCount);
        }

        /// <summary>
        /// Switches this object, the main bug and the camera's whole object together; the OnEnable
        /// and OnDisable handlers below then run as well.
        /// </summary>
        public void SetEnabled(bool enabled)
        {
            gameObject.SetActive(enabled);
            if (mainBug != null)
            {
                mainBug.gameObject.SetActive(enabled);
            }
            if (followCamera != null)
            {
                followCamera.gameObject.SetActive(enabled);
            }
        }

        /// <summary>
        /// Reports this object's own active flag, regardless of whether a parent is active.
        /// </summary>
        public bool IsEnabled()
        {
            return gameObject.activeSelf;
        }

        /// <summary>
        /// A positive strength is clamped to 0..1 and scaled by 0.1, then passed as the third
        /// argument for motor 0 with a fixed 1.0; for example 0.5 gives 0.05 and 3 gives 0.1. Zero
        /// or negative stops vibration, and nothing happens before player 0 has been fetched.
        /// </summary>
        public void SetVibration(float strength)
        {
            if (rePlayer != null)
            {
                if (strength > 0.0f)
                {
                    rePlayer.SetVibration(0, 1.0f, 0.1f * Mathf.Clamp01(strength));
                }
                else
                {
                    rePlayer.StopVibration();
                }
            }
        }

        /// <summary>
        /// Hides the main bug and turns off only the camera component, not its object; OnEnable
        /// mirrors this.
        /// </summary>
        private void OnDisable()
        {
            if (mainBug != null)
            {
                mainBug.gameObject.SetActive(false);
            }
            if (followCamera != null)
            {
                followCamera.enabled = false;
            }
        }

        private void OnEnable()
        {
            if (mainBug != null)
            {
                mainBug.gameObject.SetActive(true);
            }
            if (followCamera != null)
            {
                followCamera.enabled = true;
            }
        }

        /// <summary>
        /// False until Update has fetched player 0.
        /// </summary>
        public bool GetAnyButton()
        {
            return rePlayer != null && rePlayer.GetAnyButton();
        }

        /// <summary>
        /// Holds one frame's player input, read once so every bug sees the same values; the
        /// parameterless constructor leaves everything zero or false.
        /// </summary>
        public class Controls
        {
            public Rewired.Player rePlayer;

            public Vector3 moveVector;
            public Vector3 mouseVector;

            /// <summary>
            /// Rewired action ids used both for reading input here and for GetActionKeyNames; they
            /// must match the actions in the Rewired input setup.
            /// </summary>
            public const int ActionIdMoveHorizontal = 0;
            public const int ActionIdMoveVertical = 1;
            public const int ActionIdAction1 = 2;
            public const int ActionIdAction2 = 3;
            public const int ActionIdAction3 = 17;
            public const int ActionIdAction4 = 18;

            public const int ActionIdUISubmit = 11;
            public const int ActionIdUICancel = 12;
            public const int ActionIdUIHorizontal = 13;
            public const int ActionIdUIVertical = 14;
            public const int ActionIdUIMenu = 15;

            public const int ActionIdMouseHorizontal = 20;
            public const int ActionIdMouseVertical = 21;

            public bool action1Key = false;
            public bool action1KeyDown = false;
            public float action1KeyValue = 0.0f;
            public bool action2Key = false;
            public bool action2KeyDown = false;
            public float action2KeyValue = 0.0f;
            public bool action3Key = false;
            public bool action3KeyDown = false;
            public float action3KeyValue = 0.0f;
            public bool action4Key = false;
            public bool action4KeyDown = false;
            public float action4KeyValue = 0.0f;
            public bool anyKey = false;

            public Controls()
            {
            }

            public Controls(Rewired.Player rePlayer)
            {
                this.rePlayer = rePlayer;
                if (rePlayer != null)
                {
                    // Move axes are clamped to -1..1, mouse axes are left unclamped, and z stays 0
                    // for both.
                    moveVector = new Vector3(
                        Mathf.Clamp(rePlayer.GetAxis(ActionIdMoveHorizontal), -1.0f, 1.0f),
                        Mathf.Clamp(rePlayer.GetAxis(ActionIdMoveVertical), -1.0f, 1.0f),
                        0.0f);
                    mouseVector = new Vector3(
                        rePlayer.GetAxis(ActionIdMouseHorizontal),
                        rePlayer.GetAxis(ActionIdMouseVertical),
                        0.0f);
                    // For each action, Key is true while held, KeyDown only on the frame the press
                    // began, and KeyValue is the action's analog value.
                    action1Key = rePlayer.GetButton(ActionIdAction1);
                    action1KeyDown = rePlayer.GetButtonDown(ActionIdAction1);
                    action1KeyValue = rePlayer.GetAxis(ActionIdAction1);
                    action2Key = rePlayer.GetButton(ActionIdAction2);
                    action2KeyDown = rePlayer.GetButtonDown(ActionIdAction2);
                    action2KeyValue = rePlayer.GetAxis(ActionIdAction2);
                    action3Key = rePlayer.GetButton(ActionIdAction3);
                    action3KeyDown = rePlayer.GetButtonDown(ActionIdAction3);
                    action3KeyValue = rePlayer.GetAxis(ActionIdAction3);
                    action4Key = rePlayer.GetButton(ActionIdAction4);
                    action4KeyDown = rePlayer.GetButtonDown(ActionIdAction4);
                    action4KeyValue = rePlayer.GetAxis(ActionIdAction4);
                    anyKey = rePlayer.GetAnyButton();
                }
            }

            /// <summary>
            /// Joins the names of the inputs bound to an action for player 0 with " / ", so two
            /// bindings named A and B give "A / B". If the last active controller is the keyboard
            /// or mouse, it lists both keyboard and mouse bindings; another controller lists only
            /// its own, and with none active every binding is listed. An action with no bindings
            /// gives an empty string.
            /// </summary>
            public static string GetActionKeyNames(int actionId)
            {
                List<string> names = new List<string>();
                Rewired.Player player = ReInput.players.GetPlayer(0);
                Controller lastController = player.controllers.GetLastActiveController();
                if (lastController != null && (lastController.type == ControllerType.Keyboard || lastController.type == ControllerType.Mouse))
                {
                    names.AddRange(player.controllers.maps.ElementMapsWithAction(ControllerType.Keyboard, actionId, true).Select(item => item.elementIdentifierName));
                    names.AddRange(player.controllers.maps.ElementMapsWithAction(ControllerType.Mouse, actionId, true).Select(item => item.elementIdentifierName));
                }
                else if (lastController != null)
                {
                    names.AddRange(player.controllers.maps.ElementMapsWithAction(lastController, actionId, true).Select(item => item.elementIdentifierName));
                }
                else
                {
                    names.AddRange(player.controllers.maps.ElementMapsWithAction(actionId, true).Select(item => item.elementIdentifierName));
                }
                return String.Join(" / ", names.ToArray());
            }
        }

        /// <summary>
        /// Each unassigned joystick with a button pressed this frame goes to the first non-system
        /// player with no controllers. A keyboard press assigns keyboard and mouse together, while
        /// a mouse click alone assigns nothing. Presses are dropped once every player has a
        /// controller.
        /// </summary>
        public static void AssignControllerOnAnyButtonDown()
        {
            foreach (Joystick joystick in ReInput.controllers.Joysticks)
            {
                if (joystick.GetAnyButtonDown() && !ControllerIsAddedToAnyPlayer(joystick))
                {
                    // Assign first joystick to the first Player that doesn't have any Controllers
                    Rewired.Player rePlayer = GetFirstRewiredPlayerWithoutControllers();
                    if (rePlayer != null)
                    {
                        rePlayer.controllers.AddController(joystick, true);
                    }
                }
            }
            if (ReInput.controllers.Keyboard.GetAnyButtonDown() && !ControllerIsAddedToAnyPlayer(ReInput.controllers.Keyboard))
            {
                // Assign keyboard and mouse to the first Player that doesn't have any Controllers
                Rewired.Player rePlayer = GetFirstRewiredPlayerWithoutControllers();
                if (rePlayer != null)
                {
                    rePlayer.controllers.AddController(ReInput.controllers.Keyboard, true);
                    rePlayer.controllers.AddController(ReInput.controllers.Mouse, true);
                }
            }
        }

        /// <summary>
        /// Scans in Rewired's player order; a player is free only with no joystick, keyboard or
        /// mouse. Returns null when all are taken.
        /// </summary>
        public static Rewired.Player GetFirstRewiredPlayerWithoutControllers()
        {
            foreach (Rewired.Player player in ReInput.players.AllPlayers)
            {
                // Skip system player
                if (player == ReInput.players.SystemPlayer) continue;

                // Return this player if it has no Controllers
                if (player.controllers.joystickCount == 0 && !player.controllers.hasKeyboard && !player.controllers.hasMouse)
                {
                    return player;
                }
            }
            return null;
        }

        /// <summary>
        /// A player owning only a mouse is left out, since only joysticks and keyboard are checked.
        /// </summary>
        public static List<Rewired.Player> GetListOfRewiredPlayersWithControllers()
        {
            List<Rewired.Player> playerList = new List<Rewired.Player>();
            foreach (Rewired.Player player in ReInput.players.AllPlayers)
            {
                // Skip system player
                if (player == ReInput.players.SystemPlayer) continue;

                if (player.controllers.joystickCount > 0 || player.controllers.hasKeyboard)
                {
                    playerList.Add(player);
                }
            }
            return playerList;
        }

        /// <summary>
        /// Only non-system players are checked, so a controller held just by the system player
        /// counts as unassigned.
        /// </summary>
        public static bool ControllerIsAddedToAnyPlayer(Controller controller)
        {
            foreach (Rewired.Player player in ReInput.players.AllPlayers)
            {
                // Skip system player
                if (player == ReInput.players.SystemPlayer) continue;
                if (player.controllers.ContainsController(controller))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
