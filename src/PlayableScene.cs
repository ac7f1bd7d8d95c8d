using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BugAcademy
{
	/// <summary>
	/// Base of the scenes the player plays in (hubs and levels): spawns the main bug at the entry
	/// pipe, listens to the pipes, loads other scenes behind the iris and runs the pause menu.
	/// </summary>
	public abstract class PlayableScene : Scene
	{
		[Header("Player")]
		public Player player;
		public Bug mainBugPrefab;
		public Bug swarmBugPrefab;
		public bool swarm = false;
		/// <summary>
		/// Shown first when the player is a PlayerLogo (the start screen), until any button.
		/// </summary>
		public DynamicObject logo;
		[Header("Pipes")]
		public LevelPipeActiveObject entryPipe;
		public List<LevelPipeActiveObject> pipes = new List<LevelPipeActiveObject>();
		[Header("Menus")]
		public MenuPanel pauseMenuPanelPrefab;

		private LevelProgress previousLevelProgress;
		private AsyncOperation asyncLoad;
		private MenuPanel menuPanel;
		private bool showingLogo = false;
		private Rewired.Player rePlayer;

		protected override void Awake()
		{
			base.Awake();
			RestoreDefaults();
			// Kept before HubScene and LevelScene replace it: the menu ids act on the level played
			// last.
			previousLevelProgress = LevelProgress.currentLevelProgress;
		}

		/// <summary>
		/// Done in Start, as HubScene.Awake picks the entry pipe and the swarm prefab after
		/// base.Awake.
		/// </summary>
		protected override void Start()
		{
			base.Start();
			if (pipes != null)
				foreach (LevelPipeActiveObject pipe in pipes)
					if (pipe != null)
						pipe.onExit = OnPipeExit;

			if (player != null)
			{
				Bug prefab = (swarm && swarmBugPrefab != null) ? swarmBugPrefab : mainBugPrefab;
				Bug bug = player.mainBug;
				if (prefab != null)
					bug = Instantiate(prefab, entryPipe != null ? entryPipe.worldSpawnPoint : prefab.transform.position, prefab.transform.rotation);
				player.Init(bug);

				PlayerLogo playerLogo = player as PlayerLogo;
				if (playerLogo != null && logo != null && player.mainBug != null && player.followCamera != null)
				{
					showingLogo = true;
					playerLogo.onLogoClosed = OnLogoClosed;
					playerLogo.ShowLogo(logo);
				}
			}
		}

		/// <summary>
		/// The menu action opens the pause menu, or closes the open one. It does not open while a
		/// panel animation plays (countdown, iris), physics is stopped (instructions), the logo is
		/// shown or another scene is loading.
		/// </summary>
		protected virtual void Update()
		{
			if (rePlayer == null)
				rePlayer = ReInput.players.GetPlayer(0);
			if (rePlayer == null || !rePlayer.GetButtonDown(Player.Controls.ActionIdUIMenu))
				return;
			if (menuPanel != null)
				menuPanel.ClosePanel();
			else if (pauseMenuPanelPrefab != null && asyncLoad == null && !showingLogo && !animatedPanels.isPlaying && Physics.autoSimulation)
				OpenMenuPanel(pauseMenuPanelPrefab);
		}

		/// <summary>
		/// Loads the level's scene behind the iris; callback runs when the iris has closed, just
		/// before the switch. Returns null when refused: another load is under way or the id has no
		/// scene. Menu ids are taken relative to the level played last: Menu_Restart restarts it,
		/// Menu_Continue goes on with the chain after it, Menu_LevelSelection goes back to its hub
		/// (which then opens at that level's pipe).
		/// </summary>
		public Object LoadLevelScene(LevelScene.LevelID levelId, System.Action callback = null)
		{
			LevelScene.LevelID lastLevelId = previousLevelProgress != null ? previousLevelProgress.levelId : LevelScene.LevelID.None;
			LevelScene.LevelID sceneLevelId = levelId;
			switch (levelId)
			{
				case LevelScene.LevelID.Menu_Restart:
					sceneLevelId = lastLevelId == LevelScene.LevelID.None ? LevelScene.LevelID.None : LevelScene.GetRestartLevelID(lastLevelId);
					break;
				case LevelScene.LevelID.Menu_Continue:
					sceneLevelId = LevelScene.GetNextLevelInChain(lastLevelId);
					break;
				case LevelScene.LevelID.Menu_LevelSelection:
					sceneLevelId = LevelScene.GetHubLevelID(lastLevelId);
					break;
			}
			if (asyncLoad != null || sceneLevelId == LevelScene.LevelID.None)
				return null;
			if (levelId == LevelScene.LevelID.Menu_LevelSelection)
				LevelProgress.currentLevelProgress = previousLevelProgress;

			asyncLoad = SceneManager.LoadSceneAsync(GetLevelSceneName(sceneLevelId));
			asyncLoad.allowSceneActivation = false;
			animatedPanels.PlayIrisIn(delegate
			{
				// The open menu goes with the scene, without closing.
				paused = false;
				RestoreDefaults();
				if (callback != null)
					callback();
				asyncLoad.allowSceneActivation = true;
			});
			return this;
		}

		public void QuitGame()
		{
			Application.Quit();
		}

		public void GetFullGame(MenuPanel getFullVersionMenuPanelPrefab)
		{
			if (menuPanel == null && getFullVersionMenuPanelPrefab != null)
				OpenMenuPanel(getFullVersionMenuPanelPrefab);
		}

		public abstract void Exit();

		public abstract void Restart();

		public abstract void Continue();

		protected abstract void OnPipeExit(LevelPipeActiveObject pipe, DynamicObject obj);

		private void OpenMenuPanel(MenuPanel menuPanelPrefab)
		{
			menuPanel = Instantiate(menuPanelPrefab);
			menuPanel.onClosed = OnMenuPanelClosed;
			menuPanel.onRestart = Restart;
			menuPanel.onExit = Exit;
			menuPanel.onContinue = Continue;
			menuPanel.onReset = ResetProgress;
			menuPanel.gameObject.SetActive(true);
			paused = true;
		}

		private void OnMenuPanelClosed()
		{
			menuPanel = null;
			paused = false;
		}

		private void ResetProgress()
		{
			GameProgress.Reset();
			EventManager.instance.TriggerEvent(EventManager.EventId.GameProgressChanged);
		}

		private void OnLogoClosed()
		{
			showingLogo = false;
		}

		/// <summary>
		/// Global settings a level may leave changed: space levels zero the gravity, levels stop
		/// the physics for their instructions, the queen bee slows time (and the fixed step with
		/// it) while aiming.
		/// </summary>
		private static void RestoreDefaults()
		{
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
			Physics.autoSimulation = true;
			if (Time.timeScale != 1f)
			{
				if (Time.timeScale > 0f)
					Time.fixedDeltaTime /= Time.timeScale;
				Time.timeScale = 1f;
			}
		}
	}
}
