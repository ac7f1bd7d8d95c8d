/*
 * Drives menu components through real input and saved progress. Run builds a level result whose
 * time and points are both the given number, and GameProgress.UpdateLevelProgress stores it.
 * Leaderboards, level signs, hub signs and star gates then redraw from that progress. Option
 * pickers and control rebinding are driven by keys pressed on Rewired controllers, and the tests
 * check that values are applied, saved and read back by a reopened menu or a fresh start.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Rewired;
using Rewired.Integration.UnityUI;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;
using LevelID = BugAcademy.LevelScene.LevelID;

namespace BugAcademy.Tests
{
	/// <summary>Leaderboard panel, star-gated signs, options pickers and control rebinding.</summary>
	public class MenuTests : GameTest
	{
		/// <summary>
		/// All key presses in these tests go through the Rewired keyboard, so they reach the UI
		/// input module and ControlsSelection listening in the same way a player's keys do.
		/// </summary>
		static Keyboard keyboard => ReInput.controllers.Keyboard;

		/// <summary>
		/// Time and points are set to the same number, so one helper serves both time-scored and
		/// points-scored levels; each level reads the value that matches its scoring.
		/// </summary>
		static LevelProgress Run(LevelID levelId, float timeOrPoints)
		{
			LevelProgress run = new LevelProgress(levelId);
			run.SetTime(timeOrPoints);
			run.SetPoints(timeOrPoints);
			return run;
		}

		/// <summary>
		/// Names carry the type name and index, so each of the created children is told apart in
		/// the hierarchy.
		/// </summary>
		static T[] Many<T>(int count, Transform parent = null) where T : Component
		{
			return Enumerable.Range(0, count).Select(i => Add<T>(typeof(T).Name + i, parent)).ToArray();
		}

		static TMP_Text Text(Transform parent = null) => Add<TextMeshProUGUI>("Text", parent);

		/// <summary>
		/// A press is split into button down with a Step and button up with another Step, so a
		/// component polling input sees both the press and the release.
		/// </summary>
		static void Press(Controller controller, string element)
		{
			controller.SetButton(element, true);
			Step();
			controller.SetButton(element, false);
			Step();
		}

		// ---------- leaderboard ----------

		static Leaderboard Board(LevelID levelId, int lineCount)
		{
			// Reading SteamManager.instance creates the singleton before the Leaderboard exists.
			_ = SteamManager.instance;
			Leaderboard board = Add<Leaderboard>();
			board.levelId = levelId;
			board.textLines = Many<LeaderboardTextLine>(lineCount);
			foreach (LeaderboardTextLine line in board.textLines)
			{
				line.textNo = Text(line.transform);
				line.textName = Text(line.transform);
				line.textScore = Text(line.transform);
			}
			// Five Steps pass before the board is read, and the assertions depend on its lines
			// being filled by then.
			Step(5);
			return board;
		}

		[Fact]
		public void LeaderboardOfThePlayedLevelUploadsStoredBestAndShowsOwnRank()
		{
			LevelProgress.currentLevelProgress = Run(LevelID.Fly_Tutorial, 65.5f);
			GameProgress.Instance.UpdateLevelProgress(LevelProgress.currentLevelProgress);

			// A board with LevelID.None shows the current run's level. The stored 65.5 s best is
			// shown as 1:05.500 by the one "Player" entry, so the second line stays empty.
			Leaderboard board = Board(LevelID.None, 3);

			LeaderboardTextLine top = board.textLines[0];
			Assert.Equal(new[] { "1.", "Player", "1:05.500" }, new[] { top.textNo.text, top.textName.text, top.textScore.text });
			Assert.Equal("", board.textLines[1].textNo.text);
		}

		/// <summary>
		/// Uploaded times are in milliseconds. 70000 (1:10) is worse than the stored 65.5 s and
		/// leaves 1:05.500, while 60000 replaces it with 1:00.000. On a points level, 400 loses to
		/// 500 and 600 wins.
		/// </summary>
		[Theory]
		[InlineData(LevelID.Fly_Tutorial, 65.5f, 70000, 60000, "1:05.500", "1:00.000")] // time, lower is better
		[InlineData(LevelID.Fly_Tower, 500f, 400, 600, "500", "600")] // points, higher is better
		public void LeaderboardKeepsTheBetterScoreInTheLevelsOrder(LevelID levelId, float stored, int worse, int better, string afterWorse, string afterBetter)
		{
			GameProgress.Instance.UpdateLevelProgress(Run(levelId, stored));
			Leaderboard board = Board(levelId, 1);

			board.UploadLeaderboardScore(worse);
			Step(5);
			Assert.Equal(afterWorse, board.textLines[0].textScore.text);
			board.UploadLeaderboardScore(better);
			Step(5);
			Assert.Equal(afterBetter, board.textLines[0].textScore.text);
			Assert.Equal("1.", board.textLines[0].textNo.text);
		}

		// ---------- star-gated signs ----------

		[Fact]
		public void SignsUnlockAndShowStarsWhenProgressChanges()
		{
			// Each sign is built on an inactive object, and its fields are filled before
			// SetActive(true), so its first refresh sees a complete setup.
			GameObject go = new GameObject("LevelSign");
			go.SetActive(false);
			LevelSign sign = go.AddComponent<LevelSign>();
			sign.nameText = Text(go.transform);
			sign.starsTexts = Many<TextMeshProUGUI>(3, go.transform);
			sign.starsActiveObjects = Many<ActiveObject>(3, go.transform);
			sign.bestText = Text(go.transform);
			sign.lockedText = Text(go.transform);
			sign.lockedGameObject = new GameObject("Locked");
			sign.levelId = LevelID.Fly_Cows;
			// Fly_Cows stays locked until Fly_Tutorial has at least one star, and the locked text
			// shows that required count, "1".
			sign.stars1RequiredLevel = LevelID.Fly_Tutorial;
			sign.stars1RequiredCount = 1;
			go.SetActive(true);

			go = new GameObject("HubSign");
			go.SetActive(false);
			LevelHubSign hub = go.AddComponent<LevelHubSign>();
			hub.starsGameObjects = Many<Transform>(3, go.transform).Select(t => t.gameObject).ToArray();
			hub.starsTexts = Many<TextMeshProUGUI>(3, go.transform);
			hub.lockedText = Text(go.transform);
			hub.lockedGameObject = new GameObject("Locked");
			hub.activeObject = Add<ActiveObject>();
			hub.levelId = LevelID.Hub_Flies;
			// The hub needs 5 stars counted over all star types, so it stays locked while no level
			// has stars.
			hub.requiredStars = 5;
			hub.requiredStarsType = LevelHubSign.StarType.All;
			go.SetActive(true);

			// The demo hub sign activates its object with no progress, unlike the real hub sign
			// above.
			LevelHubSignDemo demo = Add<LevelHubSignDemo>();
			demo.activeObject = Add<ActiveObject>();
			TMP_Text total = Text();
			total.gameObject.AddComponent<StarsText>();
			go = new GameObject("StarsActivator");
			go.SetActive(false);
			StarsActivator gate = go.AddComponent<StarsActivator>();
			gate.starsCount = 5;
			gate.activeObject = Add<ActiveObject>();
			go.SetActive(true);
			StarsSign starsSign = Add<StarsSign>();
			starsSign.stars = 5;
			starsSign.text = Text();
			starsSign.activeObjects = new List<ActiveObject> { Add<ActiveObject>() };
			// Before any progress, every gate and sign stays closed and the star total reads 0.
			Step();

			Assert.Contains("Lesson 1 - 2", sign.nameText.text);
			Assert.True(sign.lockedGameObject.activeSelf);
			Assert.Equal("1", sign.lockedText.text);
			Assert.True(hub.lockedGameObject.activeSelf);
			Assert.False(hub.activeObject.IsActivated());
			Assert.True(demo.activeObject.IsActivated());
			Assert.Equal("0", total.text);
			Assert.False(gate.activeObject.IsActivated());
			Assert.False(starsSign.activeObjects[0].IsActivated());

			// Tutorial at 35 s earns three stars. Cows at 300 s (5:00) beats its 12:00 and 6:00
			// limits but not 3:00, which makes two stars and five in all.
			GameProgress.Instance.UpdateLevelProgress(Run(LevelID.Fly_Tutorial, 35f)); // 3 stars
			GameProgress.Instance.UpdateLevelProgress(Run(LevelID.Fly_Cows, 300f)); // 2 stars
			// Stored progress alone does not refresh the signs; the GameProgressChanged event
			// makes them read it again.
			EventManager.instance.TriggerEvent(EventManager.EventId.GameProgressChanged);
			Step();

			Assert.False(sign.lockedGameObject.activeSelf);
			Assert.Equal(new[] { true, true, false }, sign.starsActiveObjects.Select(s => s.IsActivated()));
			Assert.Equal(new[] { "12:00", "6:00", "3:00" }, sign.starsTexts.Select(t => t.text));
			Assert.Equal("5:00.000", sign.bestText.text);
			Assert.False(hub.lockedGameObject.activeSelf);
			Assert.True(hub.activeObject.IsActivated());
			// The hub counts levels per star tier: both levels hold star one, both hold star two,
			// and only the tutorial holds star three, giving 2, 2, 1.
			Assert.Equal(new[] { "2", "2", "1" }, hub.starsTexts.Select(t => t.text));
			Assert.Equal("5", total.text);
			Assert.True(gate.activeObject.IsActivated());
			Assert.True(starsSign.activeObjects[0].IsActivated());
		}

		/// <summary>
		/// The maximum angle is 180 and both runs fill one tenth of the scale, which puts the arrow
		/// at 18. For the lower-is-better time the arrow runs back from the maximum to 180 - 18 =
		/// 162.
		/// </summary>
		[Theory]
		[InlineData(LevelID.Fly_Tutorial, 100f, -1f, 162f)] // lower-is-better time: board mirrored, arrow runs back from max
		[InlineData(LevelID.Fly_Tower, 150f, 1f, 18f)]
		public void PointsClockTurnsArrowByProgressAndLightsEarnedStars(LevelID levelId, float timeOrPoints, float boardScaleX, float arrowAngle)
		{
			LevelProgress.currentLevelProgress = Run(levelId, timeOrPoints); // one star either way
			PointsClockActivator clock = Add<PointsClockActivator>();
			clock.board = new GameObject("Board");
			clock.arrow = new GameObject("Arrow");
			clock.eulerAnglesMax = new Vector3(0f, 0f, 180f);
			clock.stars = Many<ActiveObject>(3).ToList();
			clock.starIndicators = new List<GameObject>();
			clock.activeObject = Add<ActiveObject>();
			ProgressActivator progress = Add<ProgressActivator>();
			progress.activeObject = Add<ActiveObject>();
			StarsPanel panel = Add<StarsPanel>();
			panel.enabledSprite = new Sprite();
			panel.disabledSprite = new Sprite();
			panel.starsImages = Many<Image>(3).ToList();

			// Three seconds leave the clock room to turn its arrow and light its stars before they
			// are read.
			StepSeconds(3f);

			Assert.Equal(boardScaleX, clock.board.transform.localScale.x);
			Assert.InRange(clock.arrow.transform.localEulerAngles.z, arrowAngle - 0.5f, arrowAngle + 0.5f);
			Assert.Equal(new[] { true, false, false }, clock.stars.Select(s => s.IsActivated()));
			Assert.True(clock.activeObject.IsActivated());
			Assert.True(progress.activeObject.IsActivated());
			Assert.Equal(new[] { panel.enabledSprite, panel.disabledSprite, panel.disabledSprite }, panel.starsImages.Select(i => i.sprite));
		}

		// ---------- options ----------

		static HorizontalSelection Picker<T>(out T data) where T : HorizontalSelectionData
		{
			// Returns the picker and hands back its data component through the out parameter, so a
			// test can set mixer fields before the first Step.
			HorizontalSelection picker = NewPicker(typeof(T));
			data = picker.GetComponent<T>();
			return picker;
		}

		static void Move(Selectable picker, string key)
		{
			(EventSystem.current ?? Add<EventSystem>()).SetSelectedGameObject(picker.gameObject);
			Press(keyboard, key);
		}

		[Fact]
		public void OptionsQualityAndVolumeChangesAreAppliedAndSaved_AndVolumesReachTheMixerAtTheNextStart()
		{
			// The Rewired input module turns keyboard presses into UI move events for the selected
			// picker or slider.
			Add<EventSystem>().gameObject.AddComponent<RewiredStandaloneInputModule>();
			HorizontalSelection quality = Picker<HorizontalSelectionDataQuality>(out _);
			PostProcessingQuality post = Add<PostProcessingBehaviour>().gameObject.AddComponent<PostProcessingQuality>();
			post.profiles = Enumerable.Range(0, 3).Select(i => ScriptableObject.CreateInstance<PostProcessingProfile>()).ToList();
			AudioMixer mixer = new AudioMixer();
			HorizontalSelection music = Picker<HorizontalSelectionDataAudio>(out var musicData);
			musicData.audioMixer = mixer;
			musicData.mixerName = "volume_music";
			// The sound channel starts at 0 dB, which the panel shows as a full slider value of 1.
			mixer.SetFloat("volume_sound", 0f);
			GameObject go = new GameObject("OptionsPanel");
			go.SetActive(false);
			OptionsPanel panel = go.AddComponent<OptionsPanel>();
			panel.audioMixer = mixer;
			panel.soundSlider = Add<Slider>();
			go.SetActive(true);
			Step();
			Assert.Equal("High", quality.text.text);
			Assert.Same(post.profiles[2], post.GetComponent<PostProcessingBehaviour>().profile);
			Assert.Equal("10", music.text.text);
			Assert.Equal(1f, panel.soundSlider.value, 3);

			// Left moves quality from High (index 2) to Medium (index 1) and the music picker from
			// 10 to 9. The slider moves one step from 1 to 0.9.
			Move(quality, "Left Arrow");
			Move(music, "Left Arrow");
			Move(panel.soundSlider, "Left Arrow");
			Assert.Equal(0.9f, panel.soundSlider.value, 3);
			panel.soundSlider.value = 0f;

			Assert.Equal("Medium", quality.text.text);
			Assert.Equal(1, Settings.LoadQuality());
			Assert.Same(post.profiles[1], post.GetComponent<PostProcessingBehaviour>().profile);
			// Music at step 9 lands between -80 and -2.1 dB, and the value written to the mixer is
			// the same one saved under volume_music in PlayerPrefs.
			mixer.GetFloat("volume_music", out float musicVolume);
			Assert.InRange(musicVolume, -80f, -2.1f);
			Assert.Equal(musicVolume, PlayerPrefs.GetFloat("volume_music"));
			HorizontalSelection reopened = Picker<HorizontalSelectionDataAudio>(out var reopenedData);
			reopenedData.mixerName = "volume_music";
			Step();
			// The reopened picker has no mixer set and still shows 9, so it reads the saved music
			// value from PlayerPrefs.
			Assert.Equal("9", reopened.text.text);
			mixer.GetFloat("volume_sound", out float soundVolume);
			// A slider value of 0 maps to the mixer's -80 dB floor.
			Assert.Equal(-80f, soundVolume, 3);

			// The next start: the first scene applies the saved settings from PlayerPrefs.txt once.
			EngineLoop.Reset();
			// settingsLoaded is a static flag that lets Scene apply saved settings once. Resetting
			// it through reflection lets the new Scene act as a first scene again.
			typeof(Scene).GetField("settingsLoaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			GameObject start = new GameObject("Start");
			start.SetActive(false);
			AudioMixer startMixer = start.AddComponent<Scene>().audioMixer = new AudioMixer();
			start.SetActive(true);
			Assert.True(startMixer.GetFloat("volume_music", out float startMusic));
			Assert.Equal(musicVolume, startMusic);
			// The new mixer gets the saved music volume but no volume_sound, since only the music
			// picker saved its value.
			Assert.False(startMixer.GetFloat("volume_sound", out _)); // the slider alone saves nothing
		}

		[Theory]
		[InlineData(typeof(HorizontalSelectionDataVibrations), "Left Arrow", "Off", "Vibrations", 0)]
		[InlineData(typeof(HorizontalSelectionDataVSync), "Left Arrow", "Off", "VSync", 0)]
		[InlineData(typeof(HorizontalSelectionDataFullScreen), "Left Arrow", "No", "FullScreen", 0)]
		[InlineData(typeof(HorizontalSelectionDataResolution), "Right Arrow", "2560 x 1440", "ResolutionHeight", 1440)]
		public void PickerAppliesTheChosenValueAndSavesIt(System.Type dataType, string key, string label, string prefsKey, int saved)
		{
			// Each data type builds a picker that shows its current setting. One key press then
			// changes it: Left turns vibrations, VSync and full screen off, and Right moves the
			// resolution to 2560 x 1440.
			HorizontalSelection picker = NewPicker(dataType);
			Step();
			Move(picker, key);

			Assert.Equal(label, picker.text.text);
			// The -1 default shows the key was written: 0 for the switches and the height, 1440,
			// for the resolution.
			Assert.Equal(saved, PlayerPrefs.GetInt(prefsKey, -1));
			HorizontalSelection reopened = NewPicker(dataType);
			Step();
			Assert.Equal(label, reopened.text.text); // a reopened menu reads the applied value
		}

		static HorizontalSelection NewPicker(System.Type dataType)
		{
			// The HorizontalSelection and its text exist before the data component is added, so
			// the data can reach both when it starts.
			GameObject go = new GameObject(dataType.Name);
			HorizontalSelection picker = go.AddComponent<HorizontalSelection>();
			picker.text = Text(go.transform);
			go.AddComponent(dataType);
			return picker;
		}

		[Fact]
		public void AllStarsOptionStaysOff()
		{
			HorizontalSelection picker = Picker<HorizontalSelectionDataAllStars>(out _);
			Step();
			// Pressing Right on the all-stars picker leaves the cheat off, and both the total and
			// the tier-one star count stay 0.
			Move(picker, "Right Arrow");

			Assert.False(GameProgress.Instance.allStarsCheat);
			Assert.Equal(0, GameProgress.Instance.stars);
			Assert.Equal(0, GameProgress.Instance.GetStars(1));
		}

		// ---------- rebinding ----------

		static ControlsSelection Rebinder(int actionId, out ControlsMenu menu)
		{
			// An EventSystem is added because ControlsSelection works with the current selection
			// and clears it while listening.
			Add<EventSystem>();
			GameObject root = new GameObject("ControlsMenu");
			root.SetActive(false);
			menu = root.AddComponent<ControlsMenu>();
			ControlsSelection selection = Add<Button>("Action", root.transform).gameObject.AddComponent<ControlsSelection>();
			selection.actionId = actionId;
			selection.axisRange = AxisRange.Positive;
			selection.key = Text(selection.transform);
			selection.pressObject = new GameObject("Press");
			// The root is activated only after the selection's action, axis range, key text and
			// press object are set, so ControlsMenu and the selection start with them.
			root.SetActive(true);
			Step();
			return selection;
		}

		static void Click(ControlsSelection selection)
		{
			// Clicking goes through Button.OnPointerClick, which starts the selection's listening
			// the same way a mouse click would.
			selection.GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current));
		}

		static string KeyNames(int actionId) => BugAcademy.Player.Controls.GetActionKeyNames(actionId);

		[Fact]
		public void ControlsMenuRebindsAnActionOnThePickedGamepad()
		{
			Joystick pad = ReInput.controllers.AddJoystick();
			ControlsSelection action1 = Rebinder(BugAcademy.Player.Controls.ActionIdAction1, out ControlsMenu menu);
			HorizontalSelection group = Picker<HorizontalSelectionDataController>(out var groupData);
			groupData.controlsMenu = menu;
			Step();
			// Before a controller is picked, the key text shows the keyboard and mouse bindings of
			// the action.
			Assert.Equal("Space, Left Mouse Button", action1.key.text);

			Move(group, "Right Arrow");
			Assert.Equal("Gamepad", group.text.text);
			// Moving the controller picker to Gamepad makes the key text show the joystick's
			// binding for the action.
			Assert.Equal("Button A", action1.key.text);

			Click(action1);
			Assert.True(action1.pressObject.activeSelf);
			// While waiting for input, the press object is shown and the EventSystem is switched
			// off, so the next button is taken as a binding and not as UI navigation.
			Assert.Null(EventSystem.current);
			Press(pad, "Left Shoulder");

			Assert.False(action1.pressObject.activeSelf);
			// After the gamepad press, listening ends, the EventSystem comes back with the
			// action's button selected, and the new shoulder binding replaces Button A.
			Assert.Same(action1.gameObject, EventSystem.current.currentSelectedGameObject);
			Assert.Equal("Left Shoulder", action1.key.text);
			Assert.Equal("Left Shoulder", KeyNames(BugAcademy.Player.Controls.ActionIdAction1));
			pad.SetButton("Left Shoulder", true);
			Step();
			// Holding the new button on the pad drives Action1 for player 0, so the rebinding
			// reaches Rewired's map and not just the label.
			Assert.True(ReInput.players.GetPlayer(0).GetButton(BugAcademy.Player.Controls.ActionIdAction1));
		}

		[Fact]
		public void RebindRefusesEscapeAndTakesTheKeyOfAnotherAction()
		{
			ControlsSelection action1 = Rebinder(BugAcademy.Player.Controls.ActionIdAction1, out _);

			Click(action1);
			Press(keyboard, "Escape"); // refused as a binding; as UI menu it cancels listening
			Assert.False(action1.pressObject.activeSelf);
			Assert.Equal("Space, Left Mouse Button", action1.key.text);

			Click(action1);
			Press(keyboard, "Left Shift"); // action 2's key
			// Left Shift moves to Action1, replacing its first key, and Action2 loses it, keeping
			// only the right mouse button.
			Assert.Equal("Left Shift, Left Mouse Button", action1.key.text);
			Assert.Equal("Right Mouse Button", KeyNames(BugAcademy.Player.Controls.ActionIdAction2));
		}

		[Fact]
		public void SavedControlsComeBackAfterLoadOnFreshInput()
		{
			ControlsSelection action1 = Rebinder(BugAcademy.Player.Controls.ActionIdAction1, out _);
			Click(action1);
			Press(keyboard, "F");

			EngineLoop.Reset();
			// EngineLoop.Reset brings back the default bindings, and Settings.LoadControls
			// restores the rebound F key that the rebinding saved.
			Assert.Equal("Space / Left Mouse Button", KeyNames(BugAcademy.Player.Controls.ActionIdAction1));
			Settings.LoadControls();
			Assert.Equal("F / Left Mouse Button", KeyNames(BugAcademy.Player.Controls.ActionIdAction1));
		}
	}
}
