/*
 * Plays an intro screen that moves a group of bugs through timed positions while the scene named
 * for LevelID.Start loads in the background, then switches to it. Start begins the preload with
 * activation held back and records the start time. Update moves the bugs by elapsed time and, once
 * showDuration has passed or a button is pressed, plays an iris-in whose callback releases the
 * loaded scene.
 */
using System.Collections;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BugAcademy
{
		public class ControllerScene : Scene
		{
				public AutonomousBug[] bugs;

				public float[] bugTimes;

				public Vector3[] bugPositions;

				public float showDuration = 5f;

				private Rewired.Player rePlayer;

				private AsyncOperation asyncLoad;

				private float startTime;

				protected override void Start()
				{
						base.Start();
						StartCoroutine(PreloadScene(GetLevelSceneName(LevelScene.LevelID.Start)));
						startTime = Time.time;
				}

				protected void Update()
				{
						float t = Time.time - startTime;
						// Each entry whose time has passed is applied in index order every frame,
						// so the last passed entry sets the final position; e.g. times {0, 2} at t
						// = 3 apply position 0, then position 1.
						for (int b = 0; b < bugPositions.Length && b < bugTimes.Length; b++)
						{
								if (t >= bugTimes[b])
								{
										SetBugsPosition(bugPositions[b]);
								}
						}

						if (rePlayer == null)
						{
								rePlayer = ReInput.players.GetPlayer(0);
						}

						// A button press only counts while both mouse axes read zero.
						if (asyncLoad != null && !asyncLoad.allowSceneActivation && (t > showDuration || (rePlayer != null && rePlayer.GetAnyButton() && rePlayer.GetAxis(Player.Controls.ActionIdMouseHorizontal) == 0f && rePlayer.GetAxis(Player.Controls.ActionIdMouseVertical) == 0f)))
						{
								animatedPanels.PlayIrisIn(delegate
								{
										asyncLoad.allowSceneActivation = true;
								});
						}
				}

				private IEnumerator PreloadScene(string name)
				{
						asyncLoad = SceneManager.LoadSceneAsync(name);
						// Holding activation keeps the loaded scene from replacing this one until
						// the iris callback sets the flag.
						asyncLoad.allowSceneActivation = false;

						while (!asyncLoad.isDone)
						{
								yield return null;
						}
				}

				private void SetBugsPosition(Vector3 position)
				{
						for (int b = 0; b < bugs.Length; b++)
						{
								bugs[b].position = position;
						}
				}
		}
}
