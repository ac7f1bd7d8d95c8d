/*
 * Tests that build scenes from code laid out like their prefabs, drive the game loop with Step and
 * StepSeconds and simulated Rewired keys and mouse axes, then check the controller hint, hubs,
 * levels, the pause menu, the full-version offer and the score scene. The helpers create
 * GameObjects inactive, fill their fields, and activate them last, so the components wake with
 * every reference set. A scene load is checked by the active scene's name after 0.6 s of steps,
 * and "Untitled" is read as nothing loaded. RunExample runs the Example assembly's entry point
 * with the console captured.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Rewired;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using ID = BugAcademy.LevelScene.LevelID;

namespace BugAcademy.Tests
{
	/// <summary>Controller hint, hubs, levels and the pause menu, joined as their scenes hold them.</summary>
	public class SceneFlowTests : GameTest
	{
		static string ActiveScene => SceneManager.GetActiveScene().name;

		/// <summary>
		/// The key is held for one step and released on the next, so the code sees both a press and
		/// a release.
		/// </summary>
		static void Press(KeyCode key)
		{
			ReInput.controllers.Keyboard.SetKey(key, true);
			Step();
			ReInput.controllers.Keyboard.SetKey(key, false);
			Step();
		}

		/// <summary>A fly as its prefab is built: rigidbody and collider at the root, a body child.</summary>
		static Fly MakeFly(Vector3 position, bool active = true)
		{
			// Kept inactive until body, wings and type are set; with active false the fly stays an
			// unwoken template that hubs clone as the main bug.
			GameObject go = new GameObject("Fly");
			go.SetActive(false);
			go.transform.position = position;
			go.AddComponent<Rigidbody>();
			go.AddComponent<SphereCollider>();
			Fly fly = go.AddComponent<Fly>();
			fly.body = Add<BugBody>("Body", go.transform);
			fly.wings = new List<Wing>();
			fly.type = DynamicObject.Type.Bug;
			go.SetActive(active);
			return fly;
		}

		static LevelPipeActiveObject MakePipe(ID levelId, Vector3 position)
		{
			// localSpawnPoint lifts the spawn one unit above the pipe, so a pipe at (10, 0, 0)
			// spawns at (10, 1, 0). destroyArea is typed Bug so a bug entering it triggers the
			// pipe's level load.
			GameObject go = new GameObject("Pipe " + levelId);
			go.SetActive(false);
			go.transform.position = position;
			LevelPipeActiveObject pipe = go.AddComponent<LevelPipeActiveObject>();
			pipe.levelId = levelId;
			pipe.localSpawnPoint = new Vector3(0f, 1f, 0f);
			pipe.exitObject = new GameObject("Exit");
			pipe.enterObject = new GameObject("Enter");
			pipe.lidObject = Add<ActiveObject>("Lid", go.transform);
			pipe.exitCountArea = Add<ColliderCountArea>("ExitArea", go.transform);
			pipe.enterCountArea = Add<ColliderCountArea>("EnterArea", go.transform);
			pipe.iddleCountArea = Add<ColliderCountArea>("IdleArea", go.transform);
			pipe.destroyArea = Add<DestroyActivator>("DestroyArea", go.transform);
			pipe.destroyArea.type = DynamicObject.Type.Bug;
			go.SetActive(true);
			return pipe;
		}

		/// <summary>A prefab is kept under an inactive holder, so it is active yet never wakes.</summary>
		static GameObject MakePrefab(string name)
		{
			// The child keeps activeSelf true while the inactive holder stops it from waking, so
			// copies instantiated from it come out active.
			GameObject holder = new GameObject("Prefabs");
			holder.SetActive(false);
			GameObject go = new GameObject(name);
			go.transform.SetParent(holder.transform, false);
			return go;
		}

		static MenuPanel MakeMenuPrefab()
		{
			// The single Button item under content is what the open menu selects first.
			GameObject go = MakePrefab("MenuPanel");
			MenuPanel panel = go.AddComponent<MenuPanel>();
			panel.content = new GameObject("Content");
			panel.content.transform.SetParent(go.transform, false);
			Add<Button>("Item", panel.content.transform).gameObject.AddComponent<MenuPanelItemHandler>();
			return panel;
		}

		static T MakeScene<T>(Player player, System.Action<T> setup) where T : PlayableScene
		{
			GameObject go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			T scene = go.AddComponent<T>();
			scene.player = player;
			setup(scene);
			go.SetActive(true);
			return scene;
		}

		static HubScene MakeHub(ID hubId, Fly prefab, params LevelPipeActiveObject[] pipes)
		{
			Add<EventSystem>();
			return MakeScene<HubScene>(Add<Player>(), h =>
			{
				h.levelId = hubId;
				h.mainBugPrefab = prefab;
				h.pipes = new List<LevelPipeActiveObject>(pipes);
				h.pauseMenuPanelPrefab = MakeMenuPrefab();
			});
		}

		/// <summary>A level with its HUD and instructions; its Start runs at the first Step.</summary>
		static LevelScene MakeLevel(ID levelId, System.Action<LevelScene> setup = null)
		{
			Add<EventSystem>();
			Player player = Add<Player>();
			// The player gets a live fly as its main bug before the level wakes.
			player.Init(MakeFly(Vector3.zero));
			return MakeScene<LevelScene>(player, l =>
			{
				l.levelId = levelId;
				l.levelInstructionsPanel = new GameObject("Instructions");
				l.timeStats = Add<StatsPanel>("Time");
				l.timeStats.label = Add<TextMeshProUGUI>("Label", l.timeStats.transform);
				l.finishStats = Add<StatsPanel>("Finish");
				l.finishStats.label = Add<TextMeshProUGUI>("Label", l.finishStats.transform);
				l.pauseMenuPanelPrefab = MakeMenuPrefab();
				setup?.Invoke(l);
			});
		}

		/// <summary>Iris opens, a key closes the instructions, the 22 s countdown runs out.</summary>
		static void PassInstructions()
		{
			// One second lets the iris open, any key closes the instructions, and 22.1 s covers
			// the 22 s countdown with a margin.
			StepSeconds(1f);
			Press(KeyCode.Return);
			StepSeconds(22.1f);
		}

		static string MusicPlaying()
		{
			// Returns the clip name only while the music source is playing, otherwise null.
			AudioSource source = Object.FindObjectOfType<MusicManager>().GetComponent<AudioSource>();
			return source.isPlaying ? source.clip.name : null;
		}

		[Fact]
		public void ControllerHint_MovesDemoBugsOnTimetable_ThenButtonActivatesStartScene()
		{
			// With three timetable entries, both bugs sit at the first position after one step and
			// at the second after 1.2 s. Space starts the load of Start, which is not active yet
			// right away but is after 0.6 s.
			AutonomousBug[] bugs = { MakeFly(Vector3.zero).gameObject.AddComponent<AutonomousBug>(), MakeFly(Vector3.one).gameObject.AddComponent<AutonomousBug>() };
			GameObject go = new GameObject("ControllerScene");
			go.SetActive(false);
			ControllerScene scene = go.AddComponent<ControllerScene>();
			scene.bugs = bugs;
			scene.bugTimes = new[] { 0f, 1f, 2f };
			scene.bugPositions = new[] { new Vector3(1, 0, 0), new Vector3(2, 0, 0), new Vector3(3, 0, 0) };
			go.SetActive(true);

			Step();
			Assert.All(bugs, b => Assert.Equal(new Vector3(1, 0, 0), b.position));
			StepSeconds(1.2f);
			Assert.All(bugs, b => Assert.Equal(new Vector3(2, 0, 0), b.position));
			Press(KeyCode.Space);
			Assert.Equal("Untitled", ActiveScene);
			StepSeconds(0.6f);
			Assert.Equal("Start", ActiveScene);
		}

		[Fact]
		public void ControllerHint_IgnoresButtonWhileMouseMoves_AndTimesOutAtShowDuration()
		{
			GameObject go = new GameObject("ControllerScene");
			go.SetActive(false);
			ControllerScene scene = go.AddComponent<ControllerScene>();
			scene.bugs = new AutonomousBug[0];
			scene.bugTimes = new float[0];
			scene.bugPositions = new Vector3[0];
			go.SetActive(true);

			// While the mouse axis moves, holding Space for 1.5 s loads nothing. With both
			// released, 4.8 s in the scene is still Untitled and by 5.8 s Start has loaded, so the
			// hint times out between those marks.
			ReInput.controllers.Mouse.SetAxis("Mouse Horizontal", 0.5f);
			ReInput.controllers.Keyboard.SetKey(KeyCode.Space, true);
			StepSeconds(1.5f);
			Assert.Equal("Untitled", ActiveScene);
			ReInput.controllers.Mouse.SetAxis("Mouse Horizontal", 0f);
			ReInput.controllers.Keyboard.SetKey(KeyCode.Space, false);
			StepSeconds(3.3f);
			Assert.Equal("Untitled", ActiveScene);
			StepSeconds(1f);
			Assert.Equal("Start", ActiveScene);
		}

		[Fact]
		public void Hub_SpawnsMainBugAtReturnPipe_PlaysLobbyMusic_AndPipeLoadsItsLevel()
		{
			// The last played level is Fly_Cows, so the main bug spawns at the cows pipe plus its
			// spawn offset, and the hub then makes itself the current level id.
			LevelProgress.currentLevelProgress = new LevelProgress(ID.Fly_Cows);
			LevelPipeActiveObject cows = MakePipe(ID.Fly_Cows, new Vector3(10, 0, 0));
			LevelPipeActiveObject tower = MakePipe(ID.Fly_Tower, new Vector3(20, 0, 0));
			Fly prefab = MakeFly(Vector3.zero, false);
			HubScene hub = MakeHub(ID.Hub_Flies, prefab, MakePipe(ID.None, Vector3.zero), cows, tower);
			Step();

			Bug bug = hub.player.mainBug;
			Assert.NotSame(prefab, bug);
			Assert.True(bug.IsMainBug());
			Assert.True(Vector3.Distance(new Vector3(10, 1, 0), bug.transform.position) < 0.1f);
			Assert.Equal(ID.Hub_Flies, LevelProgress.currentLevelProgressID);
			Assert.Equal("Lobby", MusicPlaying());

			// SendMessage calls OnTriggerEnter directly, so no physics contact is needed.
			tower.destroyArea.SendMessage("OnTriggerEnter", bug.GetComponent<Collider>());
			StepSeconds(0.6f);
			Assert.Equal("Fly_Tower", ActiveScene);
		}

		[Theory]
		[InlineData(ID.None, 1)]          // first visit: the pipe with no level
		[InlineData(ID.Final_Bees, 3)]    // any final stage: any final pipe
		[InlineData(ID.Bee_Cows, 0)]      // no matching pipe: the first one
		public void Hub_EntryPipe_FollowsTheLevelPlayedLast(ID lastLevel, int expectedPipe)
		{
			// For ID.None, currentLevelProgress is left as the test found it.
			if (lastLevel != ID.None)
				LevelProgress.currentLevelProgress = new LevelProgress(lastLevel);
			LevelPipeActiveObject[] pipes = { MakePipe(ID.Fly_Cows, Vector3.zero), MakePipe(ID.None, Vector3.one), MakePipe(ID.Fly_Tower, Vector3.up), MakePipe(ID.Final_Flies, Vector3.right) };
			HubScene hub = MakeHub(ID.Hub_Main, MakeFly(Vector3.zero, false), pipes);
			// entryPipe is already chosen when the hub activates, before any Step.
			Assert.Same(pipes[expectedPipe], hub.entryPipe);
		}

		[Fact]
		public void Hub_InSwarmMode_SpawnsTheSwarmBugOfTheMainBugPrefab()
		{
			Fly main = MakeFly(Vector3.zero, false), swarmBug = MakeFly(Vector3.zero, false);
			swarmBug.name = "SwarmFly";
			Add<EventSystem>();
			HubScene hub = MakeScene<HubScene>(Add<Player>(), h =>
			{
				h.levelId = ID.Hub_Swarm;
				h.mainBugPrefab = main;
				h.swarm = true;
				// The first entry's mainBug is a different fly, so only the second entry matches
				// the main bug prefab, and its swarmBug is cloned under Instantiate's "(Clone)"
				// name.
				h.swarmBugData = new[] { new HubScene.SwarmBugData { mainBug = MakeFly(Vector3.zero, false) }, new HubScene.SwarmBugData { mainBug = main, swarmBug = swarmBug } };
			});
			Step();
			Assert.Equal("SwarmFly(Clone)", hub.player.mainBug.name);
		}

		[Fact]
		public void Hub_Logo_HoldsTheMainBugBackThroughAPause_UntilAKey()
		{
			Add<EventSystem>();
			// A logo hub with a PlayerLogo keeps the main bug inactive; the follow camera needs
			// its spring joint set.
			PlayerLogo player = Add<PlayerLogo>();
			player.followCamera = Add<FollowCamera>();
			player.followCamera.springJoint = player.followCamera.gameObject.AddComponent<SpringJoint>();
			MakeScene<HubScene>(player, h =>
			{
				h.levelId = ID.Hub_Main;
				h.mainBugPrefab = MakeFly(Vector3.zero, false);
				h.logo = Add<DynamicObject>("Logo");
			});
			Step();
			Assert.False(player.mainBug.gameObject.activeSelf);

			// A step while paused must produce no entries from Errors, and the bug is only
			// released by a key after unpausing.
			Scene.paused = true;
			Assert.Empty(Errors(() => Step()));
			Scene.paused = false;
			Step();
			Press(KeyCode.Return);
			Assert.True(player.mainBug.gameObject.activeSelf);
		}

		[Fact]
		public void Hub_OnlyTheMainBugLeavingLoadsALevel_AndCongratulationsPlaysMuchy()
		{
			LevelPipeActiveObject pipe = MakePipe(ID.Fly_Cows, Vector3.zero);
			// The Congratulations hub plays Muchy, and a fly that is not the main bug entering the
			// pipe's destroy area loads nothing.
			HubScene hub = MakeHub(ID.Congratulations, MakeFly(Vector3.zero, false), pipe);
			Step();
			Assert.Equal("Muchy", MusicPlaying());

			pipe.destroyArea.SendMessage("OnTriggerEnter", MakeFly(Vector3.one).GetComponent<Collider>());
			StepSeconds(0.6f);
			Assert.Equal("Untitled", ActiveScene);
		}

		[Fact]
		public void Level_InstructionsCountdownPlayFinish_LoadsScoreScene_StoresBest_AndAchievement()
		{
			// The finish activator tracks two objects with threshold 2. Destroying one shows
			// "1/2", and destroying both finishes the level. Step(3) gives Unity's deferred
			// Destroy time to take effect.
			GameObject jewel = new GameObject("Jewel"), vase = new GameObject("Vase");
			LevelScene level = MakeLevel(ID.Fly_Tutorial, l =>
			{
				DestroyFinishActivator finish = Add<DestroyFinishActivator>();
				finish.existingObjects = new List<GameObject> { jewel, vase };
				finish.threshold = 2;
				l.finishActivator = finish;
			});
			// Five seconds in, the instructions still show and physics stays off until a key is
			// pressed.
			StepSeconds(5f);
			Assert.True(level.levelInstructionsPanel.activeSelf);
			Assert.False(Physics.autoSimulation);
			Assert.Equal("Tutorial", MusicPlaying());

			Press(KeyCode.Return);
			StepSeconds(22.1f);
			Assert.False(level.levelInstructionsPanel.activeSelf);
			Assert.True(Physics.autoSimulation);
			// About 20.5 s of play shows "00:20", well inside the tutorial's 3-star time that is
			// stored on finishing.
			StepSeconds(20.5f);
			Assert.Equal("00:20", level.timeStats.label.text);
			Assert.True(level.finishStats.gameObject.activeSelf);
			Assert.Equal("0/2", level.finishStats.label.text);

			Object.Destroy(vase);
			Step(3);
			Assert.Equal("1/2", level.finishStats.label.text);
			Object.Destroy(jewel);
			StepSeconds(0.6f);
			Assert.Equal("Score_Flies", ActiveScene);
			Assert.Equal(3, GameProgress.Load().GetLevelProgress(ID.Fly_Tutorial).stars);
			Assert.True(SteamUserStats.GetAchievement("ACH_LEVEL_FLY_1", out bool achieved) && achieved);
		}

		[Fact]
		public void FinalStage_CarriesPoints_TimesOutIntoNextStage_WithoutStoringIt()
		{
			// The previous final stage's 700 points carry into Final_Flies, which hides its finish
			// stats.
			LevelProgress previous = new LevelProgress(ID.Final_Mosquitoes);
			previous.SetPoints(700f);
			LevelProgress.currentLevelProgress = previous;
			LevelScene level = MakeLevel(ID.Final_Flies);
			Assert.False(level.finishStats.gameObject.activeSelf);
			PassInstructions();
			Assert.Equal(700, LevelProgress.currentLevelProgress.points);

			// Stepping 181 s in 0.25 s steps outruns the stage's countdown, so it moves on to
			// Final_Bees without storing Final_Flies.
			StepSeconds(181f, 0.25f);
			Assert.Equal("Final_Bees", ActiveScene);
			Assert.Null(GameProgress.Instance.GetLevelProgress(ID.Final_Flies));
		}

		[Fact]
		public void PauseMenu_OpensOnMenuKey_FreezesLevelTime_ClosesAgain_AndRestartReloadsLevel()
		{
			LevelScene level = MakeLevel(ID.Fly_Tutorial);
			StepSeconds(1f);
			// Escape during the instructions closes them but opens no menu; only after 23 s, once
			// play runs, does Escape pause.
			Press(KeyCode.Escape);   // any key closes the instructions; the menu waits for play
			Assert.Null(Object.FindObjectOfType<MenuPanel>());
			StepSeconds(23f);
			Press(KeyCode.Escape);
			Assert.True(Scene.paused);
			string time = level.timeStats.label.text;
			// The time label stays frozen while paused.
			StepSeconds(3f);
			Assert.Equal(time, level.timeStats.label.text);

			Press(KeyCode.Escape);
			Assert.False(Scene.paused);
			Assert.Null(Object.FindObjectOfType<MenuPanel>());

			Press(KeyCode.Escape);
			// Restart reloads the same level and clears the pause.
			Object.FindObjectOfType<MenuPanel>().Restart();
			StepSeconds(0.6f);
			Assert.Equal("Fly_Tutorial", ActiveScene);
			Assert.False(Scene.paused);
		}

		[Theory]
		[InlineData("Exit", "Hub_Mosquito")]
		[InlineData("Continue", "Bee_CowShooting")]
		public void PauseMenu_ExitAndContinue_LoadHubOrNextLevelInChain(string button, string expectedScene)
		{
			// Exit goes to the level's hub and Continue to the next level in the chain, here
			// Bee_CowShooting.
			MakeLevel(ID.Mosquito_Painting1);
			PassInstructions();
			Press(KeyCode.Escape);
			MenuPanel menu = Object.FindObjectOfType<MenuPanel>();
			if (button == "Exit") menu.Exit(); else menu.Continue();
			StepSeconds(0.6f);
			Assert.Equal(expectedScene, ActiveScene);
		}

		[Fact]
		public void PauseMenu_SubmenuResetsProgress_CancelClosesSubmenuThenMenu()
		{
			// A stored 10 s run and a listener flag let the test see ResetGame raise
			// GameProgressChanged and clear both the in-memory stars and the saved file.
			LevelProgress run = new LevelProgress(ID.Fly_Tutorial);
			run.UpdateTime(10f);
			GameProgress.Instance.UpdateLevelProgress(run);
			bool changed = false;
			UnityEngine.Events.UnityAction listener = () => changed = true;
			EventManager.instance.StartListening(EventManager.EventId.GameProgressChanged, listener);
			MakeHub(ID.Hub_Main, MakeFly(Vector3.zero, false));
			StepSeconds(0.6f);   // the iris opens first
			Press(KeyCode.Escape);
			MenuPanel menu = Object.FindObjectOfType<MenuPanel>();
			EventSystem events = EventSystem.current;
			Assert.Equal(menu.content.transform.GetChild(0).gameObject, events.currentSelectedGameObject);

			// The submenu becomes the menu's second child and hides the menu content while open.
			menu.AddSubmenuPanel(MakeMenuPrefab());
			Step();
			MenuPanel submenu = menu.transform.GetChild(1).GetComponent<MenuPanel>();
			Assert.False(menu.content.activeSelf);
			submenu.ResetGame();
			// Unhooked before the asserts, so the listener does not outlive this test.
			EventManager.instance.StopListening(EventManager.EventId.GameProgressChanged, listener);
			Assert.True(changed);
			Assert.Equal(0, GameProgress.Instance.stars);
			Assert.Null(GameProgress.Load().GetLevelProgress(ID.Fly_Tutorial));

			// Cancel on the submenu's selection returns to the still-paused menu, and cancel on a
			// menu item closes the menu and unpauses.
			ExecuteEvents.Execute(events.currentSelectedGameObject, new BaseEventData(events), ExecuteEvents.cancelHandler);
			Step();
			Assert.True(menu.content.activeSelf);
			Assert.True(Scene.paused);
			ExecuteEvents.Execute(menu.content.transform.GetChild(0).gameObject, new BaseEventData(events), ExecuteEvents.cancelHandler);
			Step();
			Assert.False(Scene.paused);
			Assert.Null(Object.FindObjectOfType<MenuPanel>());
		}

		[Fact]
		public void FullVersionOffer_OpensItsPanel_AndAsksSteamForTheStorePage()
		{
			// Activating the offer opens its panel and pauses the scene. GetFullGame makes exactly
			// one overlay store request for the full version's app id.
			HubScene hub = MakeHub(ID.Hub_Main, MakeFly(Vector3.zero, false));
			FullVersionActiveObject offer = Add<FullVersionActiveObject>();
			offer.playableScene = hub;
			offer.getFullVersionMenuPanelPrefab = MakeMenuPrefab();
			Step();
			offer.Activate(true);
			Assert.True(Scene.paused);

			Object.FindObjectOfType<MenuPanel>().GetFullGame();
			KeyValuePair<AppId_t, EOverlayToStoreFlag> request = Assert.Single(SteamFriends.overlayToStoreRequests);
			Assert.Equal(SteamManager.fullVersionAppId, request.Key.m_AppId);
		}

		[Theory]
		[InlineData(ID.Menu_Restart, ID.Fly_Cows, "Fly_Cows")]
		[InlineData(ID.Menu_Restart, ID.Final_Bees, "Final_Mosquitoes")]
		[InlineData(ID.Menu_Continue, ID.Fly_Cows, "Mosquito_Rocket")]
		[InlineData(ID.Menu_LevelSelection, ID.Fly_Cows, "Hub_Flies")]
		public void ScoreScene_MenuIds_ActOnTheLevelPlayedLast(ID menuId, ID lastLevel, string expectedScene)
		{
			// The score scene is a HubScene with no bug prefab. Its first LoadLevelScene returns a
			// load and any further call returns null while that load runs. Restart of any final
			// stage goes to Final_Mosquitoes, Continue follows the chain, and Level selection goes
			// to the hub. Only level selection keeps the same currentLevelProgress object.
			LevelProgress played = new LevelProgress(lastLevel);
			LevelProgress.currentLevelProgress = played;
			HubScene score = MakeHub(ID.Score_Flies, null);
			Step();

			Assert.NotNull(score.LoadLevelScene(menuId));
			Assert.Null(score.LoadLevelScene(ID.Fly_Tower));   // one load at a time
			StepSeconds(0.6f);
			Assert.Equal(expectedScene, ActiveScene);
			Assert.Equal(menuId == ID.Menu_LevelSelection, LevelProgress.currentLevelProgress == played);
		}

		// the start
		static int RunExample(out string output, params string[] args)
		{
			TextWriter stdout = System.Console.Out, stderr = System.Console.Error;
			StringWriter text = new StringWriter();
			System.Console.SetOut(text);
			System.Console.SetError(text);
			try { return (int)Assembly.Load("Example").EntryPoint.Invoke(null, new object[] { args }); }
			finally
			{
				System.Console.SetOut(stdout);
				System.Console.SetError(stderr);
				output = text.ToString();
			}
		}

		[Fact]
		public void Start_PlaysFlyTutorialToItsScoreScene_WithTheCameraFollowing_AndStopsOnAnUnknownKey()
		{
			// A run with only the data path exits with 0, reports 3 stars and the Score_Flies
			// scene, and stores them in the progress file.
			Assert.Equal(0, RunExample(out string output, dataPath));
			Assert.Contains("Stars: 3", output);
			Assert.Contains("Next scene: Score_Flies", output);
			Assert.Equal(3, GameProgress.Load().GetLevelProgress(ID.Fly_Tutorial).stars);
			// [^1] takes the last "camera anchor at (x," match, so the x checked is where the
			// camera ended.
			string lastAnchorX = Regex.Matches(output, @"camera anchor at \(([-\d.]+),")[^1].Groups[1].Value;
			Assert.True(float.Parse(lastAnchorX, CultureInfo.InvariantCulture) > 40f); // it followed the fly to the exit pipe

			// An unrecognised argument makes the run exit with 1 and print usage text.
			Assert.Equal(1, RunExample(out output, dataPath, "D+Foo"));
			Assert.Contains("Usage", output);
		}
	}
}
