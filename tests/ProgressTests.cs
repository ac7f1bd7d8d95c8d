/*
 * Tests how a run of a level is rated into a score, stars, strings and relative values, and how
 * GameProgress keeps the best run per level. They also check that GameProgress saves to gp.dat
 * under dataPath and reads it back, and how the static LevelScene tables map each level id to its
 * chain successor, score scene, hub, restart level, number, names and Steam ids. Run builds a
 * LevelProgress that most tests feed into GameProgress.Instance before reading stars per hub or
 * reloading from disk. Achieved reads Steam achievement state.
 */
using System.IO;
using Steamworks;
using Xunit;
using ID = BugAcademy.LevelScene.LevelID;

namespace BugAcademy.Tests
{
	/// <summary>Rating a run, the stored progress and the level tables.</summary>
	public class ProgressTests : GameTest
	{
		/// <summary>
		/// Builds a rated run: a negative time skips SetTime, so the run keeps whatever time its
		/// constructor gave the level, while points are always set, defaulting to 0.
		/// </summary>
		static LevelProgress Run(ID levelId, float time = -1f, float points = 0f)
		{
			LevelProgress run = new LevelProgress(levelId);
			// The Mosquito_Pizza case passes -1 here so the countdown keeps its starting time and
			// only the points decide the stars.
			if (time >= 0f)
				run.SetTime(time);
			run.SetPoints(points);
			return run;
		}

		static bool Achieved(string id)
		{
			// GetAchievement reports success through its return value, so the && makes a failed
			// lookup read as not achieved.
			return SteamUserStats.GetAchievement(id, out bool achieved) && achieved;
		}

		[Fact]
		public void Progress_BestRunsSavedToFile_LoadedAgain_StarsPerHub_AllStarsStaysLocked()
		{
			// The second Fly_Tutorial run at 100 s is not better than 70 s, so 70 stays stored; 2
			// stars from the tutorial plus 3 from Bee_Cows give the total of 5 checked after
			// reloading.
			GameProgress.Instance.UpdateLevelProgress(Run(ID.Fly_Tutorial, 70f));      // 2 stars
			GameProgress.Instance.UpdateLevelProgress(Run(ID.Fly_Tutorial, 100f));     // worse: kept out
			GameProgress.Instance.UpdateLevelProgress(Run(ID.Bee_Cows, 100f));         // 3 stars
			// No explicit save call is made: UpdateLevelProgress writes the file itself.
			Assert.True(File.Exists(Path.Combine(dataPath, "gp.dat")));

			GameProgress loaded = GameProgress.Load();
			Assert.Equal(70, loaded.GetLevelProgress(ID.Fly_Tutorial).time);
			Assert.Equal(5, loaded.stars);
			Assert.Equal("5", loaded.starsString);
			// GetStars(n, hub) counts the hub's levels with at least n stars: the tutorial's 2
			// stars count for n = 2 but not n = 3, and without a hub both stored levels (2 and 3
			// stars) count for n = 2.
			Assert.Equal(1, loaded.GetStars(2, ID.Hub_Flies));
			Assert.Equal(0, loaded.GetStars(3, ID.Hub_Flies));
			Assert.Equal(2, loaded.GetStars(2));

			// Setting the cheat flag afterwards changes neither the total of 5 nor the per-hub
			// count of Bee_Cows' real 3 stars.
			loaded.allStarsCheat = true;
			Assert.Equal(5, loaded.stars);
			Assert.Equal(1, loaded.GetStars(3, ID.Hub_Bees));
		}

		[Fact]
		public void RateRun_TimeAndPointsLevels_ScoreStarsStringsAndRelativeValues()
		{
			// 185.4 s is stored as score 185400, and it lies between the 4:00 and 3:00 thresholds,
			// so 2 stars. timeString drops the fraction ("03:05") while pointsOrTimeString keeps
			// milliseconds ("3:05.400").
			LevelProgress race = Run(ID.Mosquito_Race, 185.4f);
			Assert.Equal(185400, race.score);
			Assert.Equal(2, race.stars);
			Assert.Equal("03:05", race.timeString);
			Assert.Equal("3:05.400", race.pointsOrTimeString);
			Assert.Equal(0.185f, race.relativePointsOrTime, 3);
			Assert.Equal(new[] { "5:00", "4:00", "3:00", "2:30" }, LevelProgress.GetStringThresholds(ID.Mosquito_Race));
			Assert.True(race.timeEnabled && !race.pointsEnabled);
			// Re-timing the same run to 170 s passes the 3:00 threshold and lifts it to 3 stars,
			// so stars follow the latest SetTime.
			race.SetTime(170f);
			Assert.Equal(3, race.stars);

			// A points level: 750.4 is scored as 750, which falls between the 500 and 1000
			// thresholds, giving 2 stars.
			LevelProgress tower = Run(ID.Fly_Tower, points: 750.4f);
			Assert.Equal(750, tower.score);
			Assert.Equal(2, tower.stars);
			Assert.Equal("750", tower.pointsOrTimeString);
			Assert.Equal(0.5f, tower.relativePointsOrTime, 3);
			Assert.Equal(new[] { "100", "500", "1000", "1500" }, LevelProgress.GetStringThresholds(ID.Fly_Tower));
			// Relative thresholds of the time level Fly_Cows are fractions, not seconds.
			Assert.Equal(new[] { 1.2f, 0.6f, 0.3f, 0.2f }, LevelProgress.GetRelativeThresholds(ID.Fly_Cows));
		}

		/// <summary>
		/// Fly_Tutorial's cases show the third star holds up to 40.9 s and is lost at 41 s, the
		/// first star is lost past 160 s, and the achievement needs a faster run than 3 stars do. A
		/// level with no score mode gets 0 stars whatever the points.
		/// </summary>
		[Theory]
		[InlineData(ID.Fly_Tutorial, 30f, 0f, 3, true)]
		[InlineData(ID.Fly_Tutorial, 40.9f, 0f, 3, false)]
		[InlineData(ID.Fly_Tutorial, 41f, 0f, 2, false)]
		[InlineData(ID.Fly_Tutorial, 160f, 0f, 1, false)]
		[InlineData(ID.Fly_Tutorial, 161f, 0f, 0, false)]
		[InlineData(ID.Mosquito_Pizza, -1f, 9.6f, 2, false)]     // countdown and points: points rate
		[InlineData(ID.Mosquito_Pizza, 0f, 20f, 3, true)]
		[InlineData(ID.Fly_Tower, 999f, 99f, 0, false)]          // points only
		[InlineData(ID.Swarm_Flies, 0f, 0f, 3, false)]           // no achievement entry
		[InlineData(ID.Hub_Main, 0f, 9999f, 0, false)]           // no score mode
		public void Stars_AndAchievement_FollowTheThresholdsOfTheScoreMode(ID levelId, float time, float points, int stars, bool achievement)
		{
			// The time and points are passed as given, so a negative time keeps the level's own
			// starting time.
			LevelProgress run = Run(levelId, time, points);
			Assert.Equal(stars, run.stars);
			Assert.Equal(achievement, run.steamAchievementPassed);
		}

		/// <summary>
		/// Time levels rank lower times as better, points and countdown levels rank higher points,
		/// ties are never better, and 60.2 s against 60.9 s counts as a tie because only whole
		/// seconds are compared.
		/// </summary>
		[Theory]
		[InlineData(ID.Fly_Tutorial, 50f, 0f, 60f, 0f, true)]
		[InlineData(ID.Fly_Tutorial, 60.2f, 0f, 60.9f, 0f, false)]   // same whole second
		[InlineData(ID.Fly_Tutorial, 70f, 0f, 60f, 0f, false)]
		[InlineData(ID.Fly_Tower, 0f, 600f, 0f, 500f, true)]
		[InlineData(ID.Mosquito_Fire, 10f, 400f, 200f, 300f, true)]   // countdown levels compare points
		[InlineData(ID.Mosquito_Fire, 200f, 300f, 10f, 300f, false)]
		[InlineData(ID.Hub_Main, 0f, 900f, 0f, 100f, false)]
		public void IsBetterThan_ComparesByTheScoreMode(ID levelId, float time, float points, float otherTime, float otherPoints, bool better)
		{
			Assert.Equal(better, Run(levelId, time, points).IsBetterThan(Run(levelId, otherTime, otherPoints)));
			// Runs of different levels never compare as better, even with 1 s against 500 s.
			Assert.False(Run(ID.Fly_Cows, 1f).IsBetterThan(Run(ID.Fly_Tutorial, 500f)));
		}

		/// <summary>
		/// UpdateTime stores whole seconds: 30.5 s elapsed gives 30 on a counting-up level, 149
		/// left on the countdown of Final_Bees, and nothing on a hub.
		/// </summary>
		[Fact]
		public void UpdateTime_CountsUpOrDownByScoreMode_FromTheLevelsStartingTime()
		{
			LevelProgress forward = new LevelProgress(ID.Fly_Tutorial);
			LevelProgress backward = new LevelProgress(ID.Final_Bees);
			LevelProgress none = new LevelProgress(ID.Hub_Main);
			foreach (LevelProgress run in new[] { forward, backward, none })
				run.UpdateTime(30.5f);
			Assert.Equal(30, forward.time);
			Assert.Equal(149, backward.time);
			Assert.Equal(0, none.time);
			// A fresh countdown run already holds its starting time, 300 for Fly_Mushrooming.
			Assert.Equal(300, new LevelProgress(ID.Fly_Mushrooming).time);
		}

		[Fact]
		public void GetStars_CountsEachHubsOwnLevels()
		{
			// The ratings add up to 3 + 2 + 1 + 3 + 3 = 12 stars for the total checked at the end.
			GameProgress progress = GameProgress.Instance;
			progress.UpdateLevelProgress(Run(ID.Firefly_Tutorial, 60f));     // 3
			progress.UpdateLevelProgress(Run(ID.Mosquito_Rocket, points: 450f));   // 2
			progress.UpdateLevelProgress(Run(ID.Bee_SpaceCows, points: 100f));     // 1
			progress.UpdateLevelProgress(Run(ID.Swarm_Bees, points: 900f));        // 3
			progress.UpdateLevelProgress(Run(ID.Fly_Cows, 100f));                  // 3

			Assert.Equal(1, progress.GetStars(3, ID.Hub_Fireflies));
			Assert.Equal(1, progress.GetStars(2, ID.Hub_Mosquito));
			// Swarm_Bees' 3 stars count under Hub_Swarm, so Hub_Bees sees only Bee_SpaceCows'
			// single star.
			Assert.Equal(0, progress.GetStars(2, ID.Hub_Bees));
			Assert.Equal(1, progress.GetStars(1, ID.Hub_Bees));
			Assert.Equal(1, progress.GetStars(3, ID.Hub_Swarm));
			Assert.Equal(1, progress.GetStars(1, ID.Hub_Flies));
			// A level id also works as the second argument, counting that level itself.
			Assert.Equal(1, progress.GetStars(1, ID.Fly_Cows));
			Assert.Equal(0, progress.GetStars(1, ID.Hub_Main));
			Assert.Equal(12, progress.stars);
		}

		[Fact]
		public void UpdateLevelProgress_SkipsFinalStagesButTheLast_AndUnlocksStarAchievementsAt29Levels()
		{
			GameProgress progress = GameProgress.Instance;
			// Only the last final stage is stored, the earlier stages are skipped, and 2600 points
			// on it unlock ACH_LEVEL_FINAL.
			foreach (ID id in new[] { ID.Final_Mosquitoes, ID.Final_Fireflies, ID.Final_Flies, ID.Final_Bees })
				progress.UpdateLevelProgress(Run(id, points: 2600f));
			Assert.Null(progress.GetLevelProgress(ID.Final_Flies));
			Assert.NotNull(progress.GetLevelProgress(ID.Final_Bees));
			Assert.True(Achieved("ACH_LEVEL_FINAL"));

			// Time 0 and 5000 points aim at the top rating whether a chain level rates time or
			// points. The first 27 chain entries leave ACH_STARS_1 locked, and the 28th unlocks it
			// together with ACH_STARS_3.
			for (int i = 0; i < 27; i++)
				progress.UpdateLevelProgress(Run(LevelScene.levelsChain[i], 0f, 5000f));
			Assert.False(Achieved("ACH_STARS_1"));
			progress.UpdateLevelProgress(Run(LevelScene.levelsChain[27], 0f, 5000f));
			Assert.True(Achieved("ACH_STARS_1") && Achieved("ACH_STARS_3"));
		}

		[Fact]
		public void Load_OfAMissingOrDamagedFile_GivesNothing_AndTheNextSaveIsKept()
		{
			// Load gives null both when the file is absent and when its content cannot be read as
			// progress. The next UpdateLevelProgress writes a file that loads again.
			File.Delete(Path.Combine(dataPath, "gp.dat"));
			Assert.Null(GameProgress.Load());
			File.WriteAllText(Path.Combine(dataPath, "gp.dat"), "not a progress file");
			Assert.Null(GameProgress.Load());

			GameProgress.Instance.UpdateLevelProgress(Run(ID.Fly_Tutorial, 70f));
			Assert.Equal(70, GameProgress.Load().GetLevelProgress(ID.Fly_Tutorial).time);
		}

		/// <summary>
		/// The rows show the following. The chain runs across hubs (Fly_ThrowCows to Mosquito_Race)
		/// and wraps (Firefly_Tower to Fly_Tutorial). A final stage's score level is the next stage
		/// until Final_Bees reaches Score_Final, and every final stage restarts at
		/// Final_Mosquitoes. The displayed number ("1 - 6") and the achievement index (FLY_5) are
		/// separate tables. Swarm levels have no achievement, and hubs have no score level.
		/// </summary>
		[Theory]
		[InlineData(ID.Fly_Tutorial, ID.Fly_FridgeDelivery, ID.Score_Flies, ID.Hub_Flies, ID.Fly_Tutorial, "1 - 1", "ACH_LEVEL_FLY_1", "LEADERBOARD_LEVEL_FLY_1")]
		[InlineData(ID.Fly_ThrowCows, ID.Mosquito_Race, ID.Score_Flies, ID.Hub_Flies, ID.Fly_ThrowCows, "1 - 6", "ACH_LEVEL_FLY_5", "LEADERBOARD_LEVEL_FLY_5")]
		[InlineData(ID.Firefly_Tower, ID.Fly_Tutorial, ID.Score_Fireflies, ID.Hub_Fireflies, ID.Firefly_Tower, "2 - 6", "ACH_LEVEL_FIREFLY_6", "LEADERBOARD_LEVEL_FIREFLY_6")]
		[InlineData(ID.Mosquito_Painting2, ID.Bee_Cows, ID.Score_Mosquitoes, ID.Hub_Mosquito, ID.Mosquito_Painting2, "3 - 7", "ACH_LEVEL_MOSQUITO_3", "LEADERBOARD_LEVEL_MOSQUITO_3")]
		[InlineData(ID.Bee_CoverOps, ID.Firefly_Castle1, ID.Score_Bees, ID.Hub_Bees, ID.Bee_CoverOps, "4 - 6", "ACH_LEVEL_BEE_5", "LEADERBOARD_LEVEL_BEE_5")]
		[InlineData(ID.Final_Mosquitoes, ID.Fly_Tutorial, ID.Final_Fireflies, ID.Hub_Main, ID.Final_Mosquitoes, "5", "ACH_LEVEL_FINAL", "LEADERBOARD_LEVEL_FINAL")]
		[InlineData(ID.Final_Bees, ID.Fly_Tutorial, ID.Score_Final, ID.Hub_Main, ID.Final_Mosquitoes, "5", "ACH_LEVEL_FINAL", "LEADERBOARD_LEVEL_FINAL")]
		[InlineData(ID.Swarm_Mosquitoes, ID.Fly_Tutorial, ID.Score_Swarm_Mosquitoes, ID.Hub_Swarm, ID.Swarm_Mosquitoes, "X - 3", null, "LEADERBOARD_LEVEL_SWARM_MOSQUITOES")]
		[InlineData(ID.Hub_Bees, ID.Fly_Tutorial, ID.None, ID.Hub_Main, ID.Hub_Bees, "4", null, null)]
		public void LevelTables_ChainScoreHubRestartNumberAchievementLeaderboard(ID id, ID next, ID score, ID hub, ID restart, string number, string achievement, string leaderboard)
		{
			Assert.Equal(next, LevelScene.GetNextLevelInChain(id));
			Assert.Equal(score, LevelScene.GetScoreLevelID(id));
			Assert.Equal(hub, LevelScene.GetHubLevelID(id));
			Assert.Equal(restart, LevelScene.GetRestartLevelID(id));
			Assert.Equal(number, LevelScene.GetLevelNumber(id));
			Assert.Equal(achievement, LevelScene.SteamAchievementIdForLevelId(id));
			Assert.Equal(leaderboard, LevelScene.SteamLeaderboardNameForLevelId(id));
			// Each level's scene is named exactly like its enum member.
			Assert.Equal(id.ToString(), Scene.GetLevelSceneName(id));
		}

		[Fact]
		public void LevelNames_SwarmAndFinalLevelsShareTexts_InstructionsPerFinalStage()
		{
			// Swarm levels reuse their source level's name, all final stages share Level_Final,
			// and instructions stay per final stage while hubs have none.
			Assert.Equal("Fridge Delivery", LevelScene.GetLevelName(ID.Swarm_Flies));
			Assert.Equal(LevelScene.GetLevelName(ID.Fly_FridgeDelivery), LevelScene.GetLevelName(ID.Swarm_Flies));
			Assert.Equal(LocalizationManager.TextId.Level_Final, LevelScene.GetLevelNameTextId(ID.Final_Fireflies));
			Assert.Equal(LocalizationManager.TextId.Level_Firefly_Heits, LevelScene.GetLevelNameTextId(ID.Firefly_Heist));
			Assert.Equal(LocalizationManager.TextId.None, LevelScene.GetLevelNameTextId(ID.Hub_Main));
			Assert.Equal(LocalizationManager.TextId.Instructions_Bee_CoverOps, LevelScene.GetLevelInstructionsTextId(ID.Swarm_Bees));
			Assert.Equal(LocalizationManager.TextId.Instructions_Final_Fireflies, LevelScene.GetLevelInstructionsTextId(ID.Final_Fireflies));
			Assert.Equal(LocalizationManager.TextId.None, LevelScene.GetLevelInstructionsTextId(ID.Hub_Flies));
			Assert.StartsWith("Final exam for bees", LevelScene.GetLevelInstructions(ID.Final_Bees));
		}
	}
}
