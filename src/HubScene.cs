/*
 * Sets up a hub scene. At Awake it picks an entry pipe, starts a new progress record for its own
 * level id and, when the inherited swarm flag is set, takes the swarm prefab paired with the
 * current main bug prefab. Start picks music by level id, and a main bug leaving a pipe loads that
 * pipe's level. Exit quits the game, while Restart and Continue do nothing.
 */
using UnityEngine;

namespace BugAcademy
{
		public class HubScene : PlayableScene
		{
				[Header("Hub")]
				public LevelScene.LevelID levelId;
				public SwarmBugData[] swarmBugData;

				[System.Serializable]
				public class SwarmBugData
				{
						public Bug mainBug;
						public Bug swarmBug;
				}



				protected override void Awake()
				{
						base.Awake();

						// This runs before the next step replaces currentLevelProgress, so
						// GetEntryPipe still sees the level the player came from.
						if (entryPipe == null)
								entryPipe = GetEntryPipe();

						LevelProgress.currentLevelProgress = new LevelProgress(levelId);

						// The first pair whose main bug matches wins; with no match,
						// swarmBugPrefab keeps its current value.
						if (swarm)
								for (int s = 0; s < this.swarmBugData.Length; s++)
										if (this.swarmBugData[s].mainBug == this.mainBugPrefab)
										{
												this.swarmBugPrefab = this.swarmBugData[s].swarmBug;
												break;
										}
				}

				protected override void Start()
				{
						base.Start();

						switch (levelId)
						{
								case LevelScene.LevelID.Congratulations:
										MusicManager.Play(MusicManager.MusicId.Muchy);
										break;
								default:
										MusicManager.Play(MusicManager.MusicId.Lobby);
										break;
						}
				}

				protected override void OnPipeExit(LevelPipeActiveObject pipe, DynamicObject obj)
				{
						if (obj is Bug && (obj as Bug).IsMainBug())
						{
								LoadLevelScene(pipe.levelId);
						}
				}

				public override void Exit()
				{
						QuitGame();
				}

				public override void Restart()
				{
				}

				public override void Continue()
				{
				}

				/// <summary>
				/// With no progress record, the first pipe with LevelID None is chosen; otherwise
				/// it chooses the pipe of the level just left. It falls back to pipes[0], and
				/// returns null when there are no pipes.
				/// </summary>
				private LevelPipeActiveObject GetEntryPipe()
				{
						if (pipes != null && pipes.Count > 0)
						{
								if (LevelProgress.currentLevelProgress == null)
								{
										for (int i = 0; i < pipes.Count; i++)
										{
												if (pipes[i].levelId == LevelScene.LevelID.None)
														return pipes[i];
										}
								}
								else
								{
										LevelScene.LevelID currentLevel = LevelProgress.currentLevelProgressID;
										for (int i = 0; i < pipes.Count; i++)
										{
												// Any of the four Final levels matches a pipe for
												// any Final level, so leaving one Final level
												// returns the player at the first Final pipe in the
												// list.
												if (currentLevel == pipes[i].levelId || ((currentLevel == LevelScene.LevelID.Final_Bees || currentLevel == LevelScene.LevelID.Final_Fireflies || currentLevel == LevelScene.LevelID.Final_Flies || currentLevel == LevelScene.LevelID.Final_Mosquitoes) && (pipes[i].levelId == LevelScene.LevelID.Final_Bees || pipes[i].levelId == LevelScene.LevelID.Final_Fireflies || pipes[i].levelId == LevelScene.LevelID.Final_Flies || pipes[i].levelId == LevelScene.LevelID.Final_Mosquitoes)))
														return pipes[i];
										}
								}
								return pipes[0];
						}
						return null;
				}
		}
}
