/*
 * Runs one playable level. Awake creates a fresh LevelProgress, publishes it as
 * LevelProgress.currentLevelProgress, wires up the optional counters, stats panels and finish
 * activator, and sets zero gravity for some levels. Start pauses physics and shows the
 * instructions panel. In Update, any controller button starts the countdown animation, which hides
 * the panel and turns physics back on; only while physics runs does Update feed points and time
 * into the progress. Finish, Exit, Restart and Continue each ask the base scene to load a
 * follow-up scene chosen by the static lookups, and the finished flag lets only the first accepted
 * load count.
 */
using UnityEngine;
using Rewired;

namespace BugAcademy {
    public class LevelScene : PlayableScene {

		#region Data

        /// <summary>
        /// Values come in blocks of a thousand per bug type or scene kind, with general scenes from
        /// 10000 up. Because levelId is a public field that Unity serializes as its number,
        /// changing a value here changes which level an existing scene is set to, so new entries
        /// should take unused numbers.
        /// </summary>
        public enum LevelID {
			None = -1,

			#region Tutorial and gameplay levels

			Fly_Tutorial = 0,
			Fly_Cows = 1,
			Fly_FridgeDelivery = 2,
			Fly_Tower = 3,
			Fly_ThrowCows = 4,
			Fly_Mushrooming = 5,
			Fly_Castle1 = 100,

			Firefly_Mines = 1000,
			Firefly_Tutorial = 1001,
			Firefly_Heist = 1002,
			Firefly_Haunted_Mansion = 1003,
			Firefly_Castle1 = 1004,
			Firefly_Tower = 1005,
			Firefly_SpaceDelivery = 1006,

			Mosquito_Painting1 = 2000,
			Mosquito_Painting2 = 2001,
			Mosquito_Rocket = 2100,
			Mosquito_Fire = 2101,
			Mosquito_Tutorial = 2102,
			Mosquito_Race = 2103,
			Mosquito_Pizza = 2104,

			Bee_Cows = 3000,
            Bee_Tutorial = 3001,
			Bee_SpaceCows = 3002,
			Bee_CowShooting = 3003,
			Bee_CoverOps = 3004,
			Bee_SpaceBattle = 3005,
			Bee_Tower = 3006,
			
			Final_Flies = 4001,
			Final_Fireflies = 4002,
			Final_Mosquitoes = 4003,
			Final_Bees = 4004,

			Swarm_Flies = 5000,
			Swarm_Fireflies = 5001,
			Swarm_Mosquitoes = 5002,
			Swarm_Bees = 5003,

			#endregion

			#region General scenes and levels

			Menu_LevelSelection = 10000,
			Menu_Restart = 10001,
			Menu_Continue = 10002,

			Hub_Main = 11000,
			Hub_Flies = 11001,
			Hub_Fireflies = 11002,
			Hub_Bees = 11003,
			Hub_Mosquito = 11004,
			Hub_Hats = 11005,
			Hub_Credits = 11006,
			Hub_Swarm = 11007,

			Score_Flies = 12000,
			Score_Fireflies = 12001,
			Score_Bees = 12002,
			Score_Mosquitoes = 12003,
			Score_Swarm_Flies = 12004,
			Score_Swarm_Fireflies = 12005,
			Score_Swarm_Bees = 12006,
			Score_Swarm_Mosquitoes = 12007,
			Score_Final = 12008,

			Start = 13000,
			Congratulations = 13001
        
			#endregion
        };


		/// <summary>
		/// Order that Continue follows through GetNextLevelInChain. It starts with two levels of
		/// each bug type (fly, mosquito, bee, firefly), then cycles the same four types one level
		/// at a time, for 28 entries in all. Final, swarm, hub and menu IDs are not in it, so
		/// Continue from any of them goes to the first entry.
		/// </summary>
		public static LevelID[] levelsChain = new LevelID[]{
			LevelID.Fly_Tutorial,
			LevelID.Fly_FridgeDelivery,
			LevelID.Mosquito_Tutorial,
			LevelID.Mosquito_Fire,
			LevelID.Bee_Tutorial,
			LevelID.Bee_SpaceCows,
			LevelID.Firefly_Tutorial,
			LevelID.Firefly_Mines,
			LevelID.Fly_Tower,
			LevelID.Mosquito_Painting1,
			LevelID.Bee_CowShooting,
			LevelID.Firefly_Heist,
			LevelID.Fly_Cows,
			LevelID.Mosquito_Rocket,
			LevelID.Bee_CoverOps,
			LevelID.Firefly_Castle1,
			LevelID.Fly_ThrowCows,
			LevelID.Mosquito_Race,
			LevelID.Bee_SpaceBattle,
			LevelID.Firefly_Haunted_Mansion,
			LevelID.Fly_Mushrooming,
			LevelID.Mosquito_Pizza,
			LevelID.Bee_Tower,
			LevelID.Firefly_SpaceDelivery,
			LevelID.Fly_Castle1,
			LevelID.Mosquito_Painting2,
			LevelID.Bee_Cows,
			LevelID.Firefly_Tower,
		};
        #endregion

		#region Public vars

		/// <summary>
		/// Must be set on each scene, because it selects the progress record, the score and hub
		/// scenes, the music and the gravity. Left at None, GetScoreLevelID returns None and
		/// GetNextLevelInChain falls back to the first chain entry.
		/// </summary>
		public LevelID levelId = LevelID.None;
		/// <summary>
		/// Optional. When set, Update copies its points into levelProgress on each frame of play,
		/// replacing what is stored there rather than adding to it.
		/// </summary>
		public PointsCounter pointsCounter = null;
		/// <summary>
		/// Optional. When set, its time overrides the progress time on each frame of play;
		/// otherwise the progress accumulates Time.deltaTime itself.
		/// </summary>
		public TimeCounter timeCounter = null;
		/// <summary>
		/// Optional. Awake hooks Finish into its onFinish callback, and during play its label text
		/// fills finishStats.
		/// </summary>
		public FinishActivator finishActivator = null;
		/// <summary>
		/// The three stats panels are optional. Awake shows the time and points panels only when
		/// this level's progress enables them, and the finish panel only when a finishActivator
		/// exists.
		/// </summary>
		public StatsPanel timeStats = null;
		public StatsPanel pointsStats = null;
		public StatsPanel finishStats = null;
		/// <summary>
		/// Shown in Start and hidden by the countdown callback. Start and Update use it without a
		/// null check, so it must be assigned on every level scene.
		/// </summary>
		public GameObject levelInstructionsPanel = null;

		#endregion


		#region Protected vars

		/// <summary>
		/// Set once Finish, Exit, Restart or Continue gets an accepted scene load. From then on,
		/// Update stops changing the progress and those four methods do nothing, so a second
		/// transition cannot start.
		/// </summary>
		protected bool finished = false;
		/// <summary>
		/// After Awake this is the same object as LevelProgress.currentLevelProgress; Finish hands
		/// it to GameProgress.
		/// </summary>
		protected LevelProgress levelProgress = null;

        #endregion


        #region Monobehaviours

		protected override void Awake() {
			base.Awake();
			switch(levelId) {
				case LevelID.Final_Flies:
				case LevelID.Final_Fireflies:
				case LevelID.Final_Bees:
					LevelProgress previousProgress = LevelProgress.currentLevelProgress;
					// Final_Flies, Final_Fireflies and Final_Bees keep the points of the level
					// progress that was current before this one, so points add up across the final
					// stages. Final_Mosquitoes is not listed, so it always starts from the fresh
					// progress. The old progress is read into previousProgress before it is replaced,
					// because the assignment on this line overwrites LevelProgress.currentLevelProgress.
					levelProgress = LevelProgress.currentLevelProgress = new LevelProgress(levelId);
					// previousProgress is null when no progress was current before this level; the
					// new progress then keeps whatever points its constructor gives it.
					if (previousProgress != null) levelProgress.SetPoints(previousProgress.points);
					break;
				default:
					levelProgress = LevelProgress.currentLevelProgress = new LevelProgress(levelId);
					break;
			}

			// Update stats and activate them if necessary
			if (timeStats != null) {
				// Visibility comes from the flags the LevelProgress constructor sets for this
				// levelId. The text is filled now because Update does not refresh it until physics
				// runs, so the panel shows the starting value while the instructions are up.
				timeStats.gameObject.SetActive(levelProgress.timeEnabled);
				timeStats.text = levelProgress.timeString;
			}
			if (pointsStats != null) {
				pointsStats.gameObject.SetActive(levelProgress.pointsEnabled);
				pointsStats.text = levelProgress.pointsString;
			}
			if (finishStats != null) {
				finishStats.gameObject.SetActive(finishActivator != null);
			}

			if (finishActivator != null) {
				// Assigning replaces any callback already on the activator, so the activator ends
				// the level through the same Finish path as a finished player.
				finishActivator.onFinish = Finish;
			}

			switch(levelId) {
				case LevelID.Bee_SpaceCows:
				case LevelID.Bee_SpaceBattle:
					// Physics.gravity is a global Unity setting, not a per-scene one, so this zero
					// stays in effect after the level ends unless other code sets gravity again.
					Physics.gravity = Vector3.zero;
					break;
				case LevelID.Firefly_SpaceDelivery:
					// Firefly_SpaceDelivery gets the same zero gravity as the two bee space
					// levels.
					Physics.gravity = Vector3.zero;
					break;
			}
		}


		protected override void Start () {
			base.Start();

			// Every gameplay, final and swarm ID has a track in MusicIdForLevelId; any other ID
			// passes MusicId.None.
			MusicManager.Play(MusicIdForLevelId(levelId));

			// Stop the physics, as we want the level to be stopped while we show the instructions
			Physics.autoSimulation = false;

			// With autoSimulation off, the play branch of Update is skipped, so neither time nor
			// points advance while the instructions are on screen.
			levelInstructionsPanel.gameObject.SetActive(true);
		}

		protected override void Update () {
			base.Update ();

			// Level is in play mode
			if(!finished && !animatedPanels.isPlaying && !paused && Physics.autoSimulation) {

				// Update points and time
				if (pointsCounter != null) {
					// The counter's value replaces the stored points on every play frame, so the
					// counter must hold the running total rather than a per-frame amount.
					levelProgress.SetPoints(pointsCounter.GetPoints());
				}
				if (timeCounter != null) {
					// The counter's time is copied as is. Without a counter, UpdateTime adds this
					// frame's deltaTime, and because that happens only inside the play branch,
					// paused, animating and instruction time is left out.
					levelProgress.SetTime(timeCounter.GetTime());
				} else {
					levelProgress.UpdateTime(Time.deltaTime);
				}

				// Update stats
				if (timeStats != null) {
					timeStats.text = levelProgress.timeString;
				}
				if (pointsStats != null) {
					pointsStats.text = levelProgress.pointsString;
				}
				if (finishStats != null && finishActivator != null) {
					// Refreshed only when both objects exist, since finishStats has no source text
					// without the activator.
					finishStats.text = finishActivator.GetLabelText();
				}

				// Check times up
				if((player.finished) || 
						((LevelProgress.GetScoreMode(levelProgress.levelId) == LevelProgress.ScoreMode.TimeBackwardAndPoints) && levelProgress.time <= 0.0f)) {
						
						// The level ends when the player's finished flag is set, for example by
						// OnPipeExit, or when a TimeBackwardAndPoints level's time reaches zero or
						// below. If the scene load inside Finish fails, finished stays false and
						// this call repeats on later frames.
						Finish();
				}
			}

			// Any button on any controller Rewired knows starts the countdown. The panel stays
			// active until the callback hides it, so the isPlaying guard is what stops further
			// presses from starting the countdown again while it runs.
			if (levelInstructionsPanel.activeSelf && !animatedPanels.isPlaying && ReInput.controllers.GetAnyButtonDown()) {
				// The callback compares progress with fractions of 22. For example, at progress
				// 0.1 it is past 1.5/22 (about 0.068), so the panel is hidden, but below 15/22
				// (about 0.682), so physics stays off until a later call. Each check tests the
				// current state first, so repeated calls act only once.
				animatedPanels.PlayLevelCountdown(null, 
					(progress) => {
					// Disable instructions panel when close panel is done (at 1.5s?)
					if(levelInstructionsPanel.activeSelf && progress > 1.5f/22.0f) levelInstructionsPanel.SetActive(false);
					
					// Restart physics when close to the end of the close panel animation (at 15s?)
					if(!Physics.autoSimulation && progress > 15.0f/22.0f) Physics.autoSimulation = true;
					}
				);
			}
		}


		/// <summary>
		/// Only the main bug counts; any other object leaving a level end pipe is ignored. Setting
		/// player.finished does not end the level by itself: Update sees the flag on its next play
		/// frame and calls Finish.
		/// </summary>
		protected override void OnPipeExit(LevelPipeActiveObject pipe, DynamicObject obj) {
			// When the owner exits a level end pipe, the owner bee wins
			if(obj is Bug && (obj as Bug).IsMainBug()) {
                (obj as Bug).player.finished = true;
			}
		}
        #endregion


        #region Public methods

		/// <summary>
		/// Loads the score scene for this level and records the progress with GameProgress only
		/// when the load call returns non-null. The load is requested before the record, so a null
		/// return leaves nothing saved and finished still false. For final stages the target is the
		/// next final stage, so each stage's progress is recorded as it is passed.
		/// </summary>
		public virtual void Finish() {
            // Should be overrided by any scene that can finish, like LevelScene
			if(!finished && LoadLevelScene(GetScoreLevelID(levelId), null) != null) {

				// Update level progress
				GameProgress.Instance.UpdateLevelProgress(levelProgress);

                finished = true;
            }
        }


        /// <summary>
        /// Returns to this level's hub. Progress is not handed to GameProgress here, so leaving
        /// early records nothing.
        /// </summary>
        public override void Exit() {
			if(!finished && LoadLevelScene(GetHubLevelID(levelId), null) != null) 
                finished = true;
        }


        /// <summary>
        /// Reloads this level, or Final_Mosquitoes for any final stage, without recording progress.
        /// </summary>
        public override void Restart() {
			if (!finished && LoadLevelScene(GetRestartLevelID(levelId), null) != null)
                finished = true;
        }


        /// <summary>
        /// Moves to the next entry of levelsChain. The load result is used directly as the
        /// condition instead of being compared with null; finished is then set as in the other
        /// transitions.
        /// </summary>
        public override void Continue() {
			if (!finished && LoadLevelScene(GetNextLevelInChain(levelId), null))
                finished = true;
		}

		#endregion


		#region Static methods

		/// <summary>
		/// Resolves the text through LocalizationManager.instance, so that instance has to exist.
		/// IDs with no name text ask for TextId.None.
		/// </summary>
		public static string GetLevelName(LevelID levelId) {
			return LocalizationManager.instance.GetText(GetLevelNameTextId(levelId));
		}


		/// <summary>
		/// Each swarm level reuses the name of a normal level: Swarm_Flies that of
		/// Fly_FridgeDelivery, Swarm_Fireflies Firefly_Mines, Swarm_Mosquitoes Mosquito_Fire and
		/// Swarm_Bees Bee_CoverOps. All four final stages share Level_Final, and the main hub,
		/// menus and score scenes get None.
		/// </summary>
		public static LocalizationManager.TextId GetLevelNameTextId(LevelID levelId) {
            switch(levelId) {
                case LevelID.Fly_Tutorial:
                    return LocalizationManager.TextId.Level_Fly_Tutorial;
                case LevelID.Fly_Cows:
                    return LocalizationManager.TextId.Level_Fly_Cows;
                case LevelID.Fly_FridgeDelivery:
                case LevelID.Swarm_Flies:
                    return LocalizationManager.TextId.Level_Fly_Fridge;
                case LevelID.Fly_Tower:
                    return LocalizationManager.TextId.Level_Fly_Tower;
                case LevelID.Fly_ThrowCows:
                    return LocalizationManager.TextId.Level_Fly_ThrowCows;
                case LevelID.Fly_Mushrooming:
                    return LocalizationManager.TextId.Level_Fly_Mushrooming;
				case LevelID.Fly_Castle1:
					return LocalizationManager.TextId.Level_Fly_Castle1;
                case LevelID.Firefly_Mines:
				case LevelID.Swarm_Fireflies:
					return LocalizationManager.TextId.Level_Firefly_Mines;
                case LevelID.Firefly_Tutorial:
                    return LocalizationManager.TextId.Level_Firefly_Tutorial;
                case LevelID.Firefly_Heist:
                    return LocalizationManager.TextId.Level_Firefly_Heits;
                case LevelID.Firefly_Haunted_Mansion:
                    return LocalizationManager.TextId.Level_Firefly_Haunted_Mansion;
				case LevelID.Firefly_Castle1:
					return LocalizationManager.TextId.Level_Firefly_Castle1;
				case LevelID.Firefly_Tower:
					return LocalizationManager.TextId.Level_Firefly_Tower;
				case LevelID.Firefly_SpaceDelivery:
					return LocalizationManager.TextId.Level_Firefly_SpaceDelivery;
                case LevelID.Mosquito_Tutorial:
                    return LocalizationManager.TextId.Level_Mosquito_Tutorial;
                case LevelID.Mosquito_Painting1:
                    return LocalizationManager.TextId.Level_Mosquito_Painting1;
                case LevelID.Mosquito_Painting2:
                    return LocalizationManager.TextId.Level_Mosquito_Painting2;
                case LevelID.Mosquito_Rocket:
                    return LocalizationManager.TextId.Level_Mosquito_Rocket;
                case LevelID.Mosquito_Fire:
				case LevelID.Swarm_Mosquitoes:
					return LocalizationManager.TextId.Level_Mosquito_Fire;
                case LevelID.Mosquito_Race:
                    return LocalizationManager.TextId.Level_Mosquito_Race;
                case LevelID.Mosquito_Pizza:
                    return LocalizationManager.TextId.Level_Mosquito_Pizza;
                case LevelID.Bee_Tutorial:
                    return LocalizationManager.TextId.Level_Bee_Tutorial;
                case LevelID.Bee_Cows:
                    return LocalizationManager.TextId.Level_Bee_Cows;
				case LevelID.Bee_SpaceCows:
					return LocalizationManager.TextId.Level_Bee_SpaceCows;
                case LevelID.Bee_CowShooting:
                    return LocalizationManager.TextId.Level_Bee_CowShooting;
                case LevelID.Bee_CoverOps:
				case LevelID.Swarm_Bees:
					return LocalizationManager.TextId.Level_Bee_CoverOps;
				case LevelID.Bee_SpaceBattle:
					return LocalizationManager.TextId.Level_Bee_SpaceBattle;
				case LevelID.Bee_Tower:
					return LocalizationManager.TextId.Level_Bee_Tower;
				case LevelID.Final_Flies:
				case LevelID.Final_Fireflies:
				case LevelID.Final_Mosquitoes:
				case LevelID.Final_Bees:
					return LocalizationManager.TextId.Level_Final;
				case LevelID.Hub_Flies:
					return LocalizationManager.TextId.Level_Hub_Flies;
				case LevelID.Hub_Fireflies:
					return LocalizationManager.TextId.Level_Hub_Fireflies;
				case LevelID.Hub_Mosquito:
					return LocalizationManager.TextId.Level_Hub_Mosquitoes;
				case LevelID.Hub_Bees:
					return LocalizationManager.TextId.Level_Hub_Bees;
				case LevelID.Hub_Swarm:
					return LocalizationManager.TextId.Level_Hub_Swarm;
                default:
                	return LocalizationManager.TextId.None;
            }
        }


		/// <summary>
		/// Same lookup path as GetLevelName, but for the instructions text.
		/// </summary>
		public static string GetLevelInstructions(LevelID levelId) {
			return LocalizationManager.instance.GetText(GetLevelInstructionsTextId(levelId));
		}


		/// <summary>
		/// Swarm levels share instructions with the same normal levels whose names they borrow.
		/// Unlike the names, each final stage has its own instructions, and no hub has any.
		/// </summary>
		public static LocalizationManager.TextId GetLevelInstructionsTextId(LevelID levelId) {
			switch(levelId) {
				case LevelID.Fly_Tutorial:
					return LocalizationManager.TextId.Instructions_Fly_Tutorial;
				case LevelID.Fly_Cows:
					return LocalizationManager.TextId.Instructions_Fly_Cows;
				case LevelID.Fly_FridgeDelivery:
				case LevelID.Swarm_Flies:
					return LocalizationManager.TextId.Instructions_Fly_Fridge;
				case LevelID.Fly_Tower:
					return LocalizationManager.TextId.Instructions_Fly_Tower;
				case LevelID.Fly_ThrowCows:
					return LocalizationManager.TextId.Instructions_Fly_ThrowCows;
				case LevelID.Fly_Mushrooming:
					return LocalizationManager.TextId.Instructions_Fly_Mushrooming;
				case LevelID.Fly_Castle1:
					return LocalizationManager.TextId.Instructions_Fly_Castle;
				case LevelID.Firefly_Mines:
				case LevelID.Swarm_Fireflies:
					return LocalizationManager.TextId.Instructions_Firefly_Mines;
				case LevelID.Firefly_Tutorial:
					return LocalizationManager.TextId.Instructions_Firefly_Tutorial;
				case LevelID.Firefly_Heist:
					return LocalizationManager.TextId.Instructions_Firefly_Heits;
				case LevelID.Firefly_Haunted_Mansion:
					return LocalizationManager.TextId.Instructions_Firefly_Haunted_Mansion;
				case LevelID.Firefly_Castle1:
					return LocalizationManager.TextId.Instructions_Firefly_Castle1;
				case LevelID.Firefly_Tower:
					return LocalizationManager.TextId.Instructions_Firefly_Tower;
				case LevelID.Firefly_SpaceDelivery:
					return LocalizationManager.TextId.Instructions_Firefly_SpaceDelivery;
				case LevelID.Mosquito_Tutorial:
					return LocalizationManager.TextId.Instructions_Mosquito_Tutorial;
				case LevelID.Mosquito_Painting1:
					return LocalizationManager.TextId.Instructions_Mosquito_Painting1;
				case LevelID.Mosquito_Painting2:
					return LocalizationManager.TextId.Instructions_Mosquito_Painting2;
				case LevelID.Mosquito_Rocket:
					return LocalizationManager.TextId.Instructions_Mosquito_Rocket;
				case LevelID.Mosquito_Fire:
				case LevelID.Swarm_Mosquitoes:
					return LocalizationManager.TextId.Instructions_Mosquito_Fire;
				case LevelID.Mosquito_Race:
					return LocalizationManager.TextId.Instructions_Mosquito_Race;
				case LevelID.Mosquito_Pizza:
					return LocalizationManager.TextId.Instructions_Mosquito_Pizza;
				case LevelID.Bee_Tutorial:
					return LocalizationManager.TextId.Instructions_Bee_Tutorial;
				case LevelID.Bee_Cows:
					return LocalizationManager.TextId.Instructions_Bee_Cows;
				case LevelID.Bee_SpaceCows:
					return LocalizationManager.TextId.Instructions_Bee_SpaceCows;
				case LevelID.Bee_CowShooting:
					return LocalizationManager.TextId.Instructions_Bee_CowShooting;
				case LevelID.Bee_CoverOps:
				case LevelID.Swarm_Bees:
					return LocalizationManager.TextId.Instructions_Bee_CoverOps;
				case LevelID.Bee_SpaceBattle:
					return LocalizationManager.TextId.Instructions_Bee_SpaceBattle;
				case LevelID.Bee_Tower:
					return LocalizationManager.TextId.Instructions_Bee_Tower;
				case LevelID.Final_Mosquitoes:
					return LocalizationManager.TextId.Instructions_Final_Mosquitoes;
				case LevelID.Final_Fireflies:
					return LocalizationManager.TextId.Instructions_Final_Fireflies;
				case LevelID.Final_Flies:
					return LocalizationManager.TextId.Instructions_Final_Flies;
				case LevelID.Final_Bees:
					return LocalizationManager.TextId.Instructions_Final_Bees;
				default:
					return LocalizationManager.TextId.None;	
			}
		}


		/// <summary>
		/// The displayed "world - stage" label is written out by hand rather than derived from the
		/// enum values, so it has to be kept in step when levels move. For example, Fly_Castle1
		/// (value 100) is "1 - 5" while Fly_ThrowCows (value 4) is "1 - 6". Swarm levels use X as
		/// world, hubs return only their world, every final stage returns "5", and anything else
		/// returns "0".
		/// </summary>
		public static string GetLevelNumber(LevelID levelId) {
            switch(levelId) {
                case LevelID.Fly_Tutorial:
                    return "1 - 1";
                case LevelID.Fly_Cows:
                    return "1 - 2";
                case LevelID.Fly_FridgeDelivery:
                    return "1 - 3";
                case LevelID.Fly_Tower:
                    return "1 - 4";
                case LevelID.Fly_ThrowCows:
                    return "1 - 6";
                case LevelID.Fly_Castle1:
                    return "1 - 5";
                case LevelID.Fly_Mushrooming:
                    return "1 - 7";
                case LevelID.Firefly_Mines:
                    return "2 - 2";
                case LevelID.Firefly_Tutorial:
                    return "2 - 1";
                case LevelID.Firefly_Heist:
                    return "2 - 3";
                case LevelID.Firefly_Haunted_Mansion:
                    return "2 - 7";
                case LevelID.Firefly_Castle1:
                    return "2 - 5";
				case LevelID.Firefly_Tower:
					return "2 - 6";
				case LevelID.Firefly_SpaceDelivery:
					return "2 - 4";
                case LevelID.Mosquito_Tutorial:
                    return "3 - 1";
                case LevelID.Mosquito_Painting1:
                    return "3 - 3";
                case LevelID.Mosquito_Painting2:
                    return "3 - 7";
                case LevelID.Mosquito_Rocket:
                    return "3 - 4";
                case LevelID.Mosquito_Fire:
                    return "3 - 2";
                case LevelID.Mosquito_Race:
                    return "3 - 5";
                case LevelID.Mosquito_Pizza:
                    return "3 - 6";
                case LevelID.Bee_Tutorial:
                    return "4 - 1";
                case LevelID.Bee_Cows:
                    return "4 - 2";
                case LevelID.Bee_SpaceCows:
                    return "4 - 3";
                case LevelID.Bee_CowShooting:
                    return "4 - 4";
                case LevelID.Bee_CoverOps:
                    return "4 - 6";
				case LevelID.Bee_SpaceBattle:
					return "4 - 7";
				case LevelID.Bee_Tower:
					return "4 - 5";
				case LevelID.Swarm_Flies:
					return "X - 1";
				case LevelID.Swarm_Fireflies:
					return "X - 2";
				case LevelID.Swarm_Mosquitoes:
					return "X - 3";
				case LevelID.Swarm_Bees:
					return "X - 4";
                case LevelID.Hub_Flies:
                   return "1";
                case LevelID.Hub_Fireflies:
                    return "2";
                case LevelID.Hub_Mosquito:
                    return "3";
				case LevelID.Hub_Bees:
                    return "4";
				case LevelID.Hub_Swarm:
					return "X";
				case LevelID.Final_Flies:
				case LevelID.Final_Fireflies:
				case LevelID.Final_Mosquitoes:
				case LevelID.Final_Bees:
					return "5";
                default:
                    return "0";
            }
        }


        /// <summary>
        /// Decides where Finish goes. Normal and swarm levels go to their group's score scene. The
        /// final stages instead chain Final_Mosquitoes, Final_Fireflies, Final_Flies, Final_Bees,
        /// then Score_Final, which is why Awake carries points into the later three. Any other ID
        /// returns None.
        /// </summary>
        public static LevelID GetScoreLevelID(LevelID levelId) {
            switch(levelId) {                
				case LevelID.Fly_Tutorial:
				case LevelID.Fly_Cows:
				case LevelID.Fly_FridgeDelivery:
				case LevelID.Fly_Tower:
				case LevelID.Fly_ThrowCows:
				case LevelID.Fly_Mushrooming:
				case LevelID.Fly_Castle1:
					return LevelID.Score_Flies;
				case LevelID.Firefly_Mines:
				case LevelID.Firefly_Tutorial:
				case LevelID.Firefly_Heist:
				case LevelID.Firefly_Haunted_Mansion:
				case LevelID.Firefly_Castle1:
				case LevelID.Firefly_Tower:
				case LevelID.Firefly_SpaceDelivery:
					return LevelID.Score_Fireflies;
				case LevelID.Mosquito_Rocket:
				case LevelID.Mosquito_Fire:
				case LevelID.Mosquito_Tutorial:
				case LevelID.Mosquito_Race:
				case LevelID.Mosquito_Pizza:
				case LevelID.Mosquito_Painting1:
				case LevelID.Mosquito_Painting2:
					return LevelID.Score_Mosquitoes;
				case LevelID.Bee_Cows:
				case LevelID.Bee_Tutorial:
				case LevelID.Bee_SpaceCows:
				case LevelID.Bee_CowShooting:
				case LevelID.Bee_CoverOps:
				case LevelID.Bee_SpaceBattle:
				case LevelID.Bee_Tower:
					return LevelID.Score_Bees;
				case LevelID.Final_Mosquitoes:
					return LevelID.Final_Fireflies;
				case LevelID.Final_Fireflies:
					return LevelID.Final_Flies;
				case LevelID.Final_Flies:
					return LevelID.Final_Bees;
				case LevelID.Final_Bees:
					return LevelID.Score_Final;
				case LevelID.Swarm_Flies:
					return LevelID.Score_Swarm_Flies;
				case LevelID.Swarm_Fireflies:
					return LevelID.Score_Swarm_Fireflies;
				case LevelID.Swarm_Mosquitoes:
					return LevelID.Score_Swarm_Mosquitoes;
				case LevelID.Swarm_Bees:
					return LevelID.Score_Swarm_Bees;
                default:
                    return LevelID.None;
            }
        }

        /// <summary>
        /// Exit target. Final stages and every unlisted ID, hubs included, go to Hub_Main.
        /// </summary>
        public static LevelID GetHubLevelID(LevelID levelId) {
            switch(levelId) {
                case LevelID.Fly_Tutorial:
                case LevelID.Fly_Cows:
                case LevelID.Fly_FridgeDelivery:
				case LevelID.Fly_Tower:
				case LevelID.Fly_ThrowCows:
				case LevelID.Fly_Mushrooming:
				case LevelID.Fly_Castle1:
					return LevelID.Hub_Flies;
                case LevelID.Firefly_Mines:
                case LevelID.Firefly_Tutorial:
                case LevelID.Firefly_Heist:
                case LevelID.Firefly_Haunted_Mansion:
                case LevelID.Firefly_Castle1:
				case LevelID.Firefly_Tower:
				case LevelID.Firefly_SpaceDelivery:
					return LevelID.Hub_Fireflies;
                case LevelID.Mosquito_Rocket:
                case LevelID.Mosquito_Fire:
                case LevelID.Mosquito_Tutorial:
                case LevelID.Mosquito_Race:
                case LevelID.Mosquito_Pizza:
                case LevelID.Mosquito_Painting1:
                case LevelID.Mosquito_Painting2:
					return LevelID.Hub_Mosquito;
                case LevelID.Bee_Cows:
                case LevelID.Bee_Tutorial:
                case LevelID.Bee_SpaceCows:
                case LevelID.Bee_CowShooting:
                case LevelID.Bee_CoverOps:
				case LevelID.Bee_SpaceBattle:
				case LevelID.Bee_Tower:
					return LevelID.Hub_Bees;
				case LevelID.Final_Flies:
				case LevelID.Final_Fireflies:
				case LevelID.Final_Mosquitoes:
				case LevelID.Final_Bees:
					return LevelID.Hub_Main;
				case LevelID.Swarm_Flies:
				case LevelID.Swarm_Fireflies:
				case LevelID.Swarm_Mosquitoes:
				case LevelID.Swarm_Bees:
					return LevelID.Hub_Swarm;
                default:
                    return LevelID.Hub_Main;
            }           
        }


        /// <summary>
        /// Any final stage restarts the final run from Final_Mosquitoes, the first stage of the
        /// chain in GetScoreLevelID and the one Awake gives no carried points. Every other ID
        /// restarts itself.
        /// </summary>
        public static LevelID GetRestartLevelID(LevelID levelId) {
            switch(levelId) {
				case LevelID.Final_Flies:
				case LevelID.Final_Fireflies:
				case LevelID.Final_Mosquitoes:
				case LevelID.Final_Bees:
					return LevelID.Final_Mosquitoes;
                default:
                    return levelId;
            }
        }


        /// <summary>
        /// Achievement ids for the per-level and final achievements. Swarm levels and non-gameplay
        /// scenes return null, so callers must handle null.
        /// </summary>
        public static string SteamAchievementIdForLevelId(LevelID levelId) {
            switch(levelId){
                case LevelID.Fly_Tutorial:
                    return "ACH_LEVEL_FLY_1";
                case LevelID.Fly_Cows:
                    return "ACH_LEVEL_FLY_2";
                case LevelID.Fly_FridgeDelivery:
                    return "ACH_LEVEL_FLY_3";
				case LevelID.Fly_Tower:
					return "ACH_LEVEL_FLY_4";
				case LevelID.Fly_ThrowCows:
					return "ACH_LEVEL_FLY_5";
				case LevelID.Fly_Castle1:
					return "ACH_LEVEL_FLY_6";
				case LevelID.Fly_Mushrooming:
					return "ACH_LEVEL_FLY_7";
				case LevelID.Firefly_Tutorial:
					return "ACH_LEVEL_FIREFLY_1";
				case LevelID.Firefly_Mines:
                    return "ACH_LEVEL_FIREFLY_2";
                case LevelID.Firefly_Heist:
                    return "ACH_LEVEL_FIREFLY_3";
                case LevelID.Firefly_Haunted_Mansion:
                    return "ACH_LEVEL_FIREFLY_4";
				case LevelID.Firefly_Castle1:
					return "ACH_LEVEL_FIREFLY_5";
				case LevelID.Firefly_Tower:
					return "ACH_LEVEL_FIREFLY_6";
				case LevelID.Firefly_SpaceDelivery:
					return "ACH_LEVEL_FIREFLY_7";
				case LevelID.Mosquito_Tutorial:
					return "ACH_LEVEL_MOSQUITO_1";
				case LevelID.Mosquito_Painting1:
					return "ACH_LEVEL_MOSQUITO_2";
				case LevelID.Mosquito_Painting2:
					return "ACH_LEVEL_MOSQUITO_3";
                case LevelID.Mosquito_Rocket:
					return "ACH_LEVEL_MOSQUITO_4";
                case LevelID.Mosquito_Fire:
					return "ACH_LEVEL_MOSQUITO_5";
                case LevelID.Mosquito_Race:
					return "ACH_LEVEL_MOSQUITO_6";
				case LevelID.Mosquito_Pizza:
					return "ACH_LEVEL_MOSQUITO_7";
				case LevelID.Bee_Tutorial:
					return "ACH_LEVEL_BEE_1";
                case LevelID.Bee_Cows:
					return "ACH_LEVEL_BEE_2";
                case LevelID.Bee_SpaceCows:
					return "ACH_LEVEL_BEE_3";
                case LevelID.Bee_CowShooting:
					return "ACH_LEVEL_BEE_4";
                case LevelID.Bee_CoverOps:
					return "ACH_LEVEL_BEE_5";
				case LevelID.Bee_SpaceBattle:
					return "ACH_LEVEL_BEE_6";
				case LevelID.Bee_Tower:
					return "ACH_LEVEL_BEE_7";
				case LevelID.Final_Flies:
				case LevelID.Final_Fireflies:
				case LevelID.Final_Mosquitoes:
				case LevelID.Final_Bees:
					return "ACH_LEVEL_FINAL";
                default:
                    return null;
            }
        }


        /// <summary>
        /// Follows the same pattern as the achievement ids, except that swarm levels also have
        /// leaderboards. Any other ID returns null.
        /// </summary>
        public static string SteamLeaderboardNameForLevelId(LevelID levelId) {
            switch(levelId){
                case LevelID.Fly_Tutorial:
                    return "LEADERBOARD_LEVEL_FLY_1";
                case LevelID.Fly_Cows:
                    return "LEADERBOARD_LEVEL_FLY_2";
                case LevelID.Fly_FridgeDelivery:
                    return "LEADERBOARD_LEVEL_FLY_3";
				case LevelID.Fly_Tower:
					return "LEADERBOARD_LEVEL_FLY_4";
				case LevelID.Fly_ThrowCows:
					return "LEADERBOARD_LEVEL_FLY_5";
				case LevelID.Fly_Castle1:
					return "LEADERBOARD_LEVEL_FLY_6";
				case LevelID.Fly_Mushrooming:
					return "LEADERBOARD_LEVEL_FLY_7";
				case LevelID.Firefly_Tutorial:
					return "LEADERBOARD_LEVEL_FIREFLY_1";
				case LevelID.Firefly_Mines:
                    return "LEADERBOARD_LEVEL_FIREFLY_2";
                case LevelID.Firefly_Heist:
                    return "LEADERBOARD_LEVEL_FIREFLY_3";
                case LevelID.Firefly_Haunted_Mansion:
                    return "LEADERBOARD_LEVEL_FIREFLY_4";
				case LevelID.Firefly_Castle1:
					return "LEADERBOARD_LEVEL_FIREFLY_5";
				case LevelID.Firefly_Tower:
					return "LEADERBOARD_LEVEL_FIREFLY_6";
				case LevelID.Firefly_SpaceDelivery:
					return "LEADERBOARD_LEVEL_FIREFLY_7";
				case LevelID.Mosquito_Tutorial:
					return "LEADERBOARD_LEVEL_MOSQUITO_1";
				case LevelID.Mosquito_Painting1:
					return "LEADERBOARD_LEVEL_MOSQUITO_2";
				case LevelID.Mosquito_Painting2:
					return "LEADERBOARD_LEVEL_MOSQUITO_3";
                case LevelID.Mosquito_Rocket:
					return "LEADERBOARD_LEVEL_MOSQUITO_4";
                case LevelID.Mosquito_Fire:
					return "LEADERBOARD_LEVEL_MOSQUITO_5";
                case LevelID.Mosquito_Race:
					return "LEADERBOARD_LEVEL_MOSQUITO_6";
				case LevelID.Mosquito_Pizza:
					return "LEADERBOARD_LEVEL_MOSQUITO_7";
				case LevelID.Bee_Tutorial:
					return "LEADERBOARD_LEVEL_BEE_1";
                case LevelID.Bee_Cows:
					return "LEADERBOARD_LEVEL_BEE_2";
                case LevelID.Bee_SpaceCows:
					return "LEADERBOARD_LEVEL_BEE_3";
                case LevelID.Bee_CowShooting:
					return "LEADERBOARD_LEVEL_BEE_4";
                case LevelID.Bee_CoverOps:
					return "LEADERBOARD_LEVEL_BEE_5";
				case LevelID.Bee_SpaceBattle:
					return "LEADERBOARD_LEVEL_BEE_6";
				case LevelID.Bee_Tower:
					return "LEADERBOARD_LEVEL_BEE_7";
				case LevelID.Final_Flies:
				case LevelID.Final_Fireflies:
				case LevelID.Final_Mosquitoes:
				case LevelID.Final_Bees:
					return "LEADERBOARD_LEVEL_FINAL";
				case LevelID.Swarm_Flies:
					return "LEADERBOARD_LEVEL_SWARM_FLIES";
				case LevelID.Swarm_Fireflies:
					return "LEADERBOARD_LEVEL_SWARM_FIREFLIES";
				case LevelID.Swarm_Mosquitoes:
					return "LEADERBOARD_LEVEL_SWARM_MOSQUITOES";
				case LevelID.Swarm_Bees:
					return "LEADERBOARD_LEVEL_SWARM_BEES";
				default:
					return null;
            }
        }

		/// <summary>
		/// Used only by Start. Levels share tracks by theme, and every ID outside the gameplay,
		/// final and swarm groups gets None.
		/// </summary>
		private static MusicManager.MusicId MusicIdForLevelId(LevelID levelId) {
			switch (levelId) {
				case LevelID.Bee_Tutorial: case LevelID.Fly_Tutorial: case LevelID.Mosquito_Tutorial:
					return MusicManager.MusicId.Tutorial;
				case LevelID.Fly_Cows: case LevelID.Final_Mosquitoes: case LevelID.Mosquito_Painting2:
					return MusicManager.MusicId.Forest;
				case LevelID.Bee_CowShooting: case LevelID.Fly_FridgeDelivery: case LevelID.Mosquito_Pizza: case LevelID.Swarm_Flies:
					return MusicManager.MusicId.City;
				case LevelID.Firefly_Tower: case LevelID.Bee_Tower: case LevelID.Fly_Tower:
					return MusicManager.MusicId.Tower;
				case LevelID.Firefly_Castle1: case LevelID.Fly_Castle1:
					return MusicManager.MusicId.Medieval;
				case LevelID.Firefly_Tutorial: case LevelID.Firefly_Haunted_Mansion:
					return MusicManager.MusicId.Night;
				case LevelID.Firefly_Mines: case LevelID.Final_Fireflies: case LevelID.Swarm_Fireflies:
					return MusicManager.MusicId.Mines;
				case LevelID.Firefly_Heist: case LevelID.Bee_CoverOps: case LevelID.Swarm_Bees:
					return MusicManager.MusicId.Heist;
				case LevelID.Bee_SpaceBattle: case LevelID.Mosquito_Rocket:
					return MusicManager.MusicId.Rocket;
				case LevelID.Mosquito_Fire: case LevelID.Swarm_Mosquitoes:
					return MusicManager.MusicId.Fire;
				case LevelID.Fly_ThrowCows: case LevelID.Final_Flies: case LevelID.Mosquito_Painting1:
					return MusicManager.MusicId.Race;
				case LevelID.Bee_Cows: case LevelID.Fly_Mushrooming: case LevelID.Mosquito_Race: case LevelID.Final_Bees:
					return MusicManager.MusicId.Spring;
				case LevelID.Firefly_SpaceDelivery: case LevelID.Bee_SpaceCows:
					return MusicManager.MusicId.Space;
				default:
					return MusicManager.MusicId.None;
			}
		}


		/// <summary>
		/// Searches levelsChain linearly for levelID and returns the entry after it, with the
		/// modulo wrapping the last one back to the start. For example, Firefly_Tower at index 27
		/// gives (27+1) % 28 = 0, which is Fly_Tutorial. If an ID appeared more than once, the
		/// first match would win.
		/// </summary>
		public static LevelID GetNextLevelInChain(LevelID levelID) {
			for(int i=0; i<levelsChain.Length; i++) {
				if(levelsChain[i] == levelID) {
					return levelsChain[(i+1) % levelsChain.Length];
				}
			}
			// Any ID not in the chain, such as a final, swarm or hub scene, continues to the first
			// chain level.
			return levelsChain[0];
		}

        #endregion
    }
}
