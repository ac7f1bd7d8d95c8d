/*
 * Tracks one level run's timer and points and turns them into a score, display strings, a star
 * rating and an achievement check, using per-level tables looked up by level id. The constructor
 * fixes the score mode, starting time and starting points from those tables. UpdateTime, SetTime
 * and SetPoints change the raw floats and clear the cached star count, which stars recomputes on
 * its next read. The static currentLevelProgress holds the run in play, and HubScene replaces it
 * with a new instance on Awake.
 */
using System.Linq;
using UnityEngine;

namespace BugAcademy
{
	// needs to stay a class because it is used as a static instance that changes in game
	[System.Serializable]
	public class LevelProgress
	{
		public static LevelProgress currentLevelProgress;

		/// <summary>
		/// Maps a missing run to None so callers need no null check.
		/// </summary>
		public static LevelScene.LevelID currentLevelProgressID =>
			currentLevelProgress != null ? currentLevelProgress.levelId : LevelScene.LevelID.None;

		public LevelScene.LevelID levelId { get; private set; }
		public LevelProgress.ScoreMode scoreMode { get; private set; }

		/// <summary>
		/// Whole seconds, floored; e.g. _time 59.9 reads as 59.
		/// </summary>
		public int time => Mathf.FloorToInt(_time);
		/// <summary>
		/// E.g. _time 1.2345 gives 1234.
		/// </summary>
		public int timeMiliseconds => Mathf.FloorToInt(_time * 1000);
		public int points => Mathf.RoundToInt(_points);
		/// <summary>
		/// The time modes report milliseconds. TimeBackwardAndPoints and Points report points, and
		/// None gives 0.
		/// </summary>
		public int score =>
			scoreMode switch
			{
				ScoreMode.TimeForwardLowerBetter => timeMiliseconds,
				ScoreMode.TimeForwardHigherBetter => timeMiliseconds,
				ScoreMode.TimeBackwardAndPoints => points,
				ScoreMode.Points => points,
				_ => 0,
			};
		public string timeString
		{
			get
			{
				int seconds = time;
				// E.g. 125 s gives "02:05".
				return (seconds / 60).ToString("D2") + ":" + (seconds % 60).ToString("D2");
			}
		}
		public string timeStringShort
		{
			get
			{
				// E.g. 65432 ms gives 65 s and "1:05.432"; minutes are not padded.
				int milliseconds = timeMiliseconds;
				int seconds = milliseconds / 1000;
				return (seconds / 60).ToString() + ":" + (seconds % 60).ToString("D2") + "." + (milliseconds % 1000).ToString("D3");
			}
		}
		public string pointsString => points.ToString();
		public string pointsOrTimeString =>
			scoreMode switch
			{
				ScoreMode.TimeForwardLowerBetter => timeStringShort,
				ScoreMode.TimeForwardHigherBetter => timeStringShort,
				ScoreMode.TimeBackwardAndPoints => pointsString,
				ScoreMode.Points => pointsString,
				_ => string.Empty,
			};
		/// <summary>
		/// TimeBackwardAndPoints counts in both this flag and pointsEnabled.
		/// </summary>
		public bool timeEnabled => scoreMode == ScoreMode.TimeForwardLowerBetter || scoreMode == ScoreMode.TimeForwardHigherBetter || scoreMode == ScoreMode.TimeBackwardAndPoints;
		public bool pointsEnabled => scoreMode == ScoreMode.TimeBackwardAndPoints || scoreMode == ScoreMode.Points;
		/// <summary>
		/// Scales time or points into 0..1 against GetMinMax; e.g. Fly_Cows at time 150 over {0,
		/// 600} gives 0.25, and 1200 points over {0, 1000} clamps to 1.
		/// </summary>
		public float relativePointsOrTime
		{
			get
			{
				switch (scoreMode)
				{
					case ScoreMode.TimeForwardLowerBetter:
					case ScoreMode.TimeForwardHigherBetter:
						int[] tminmax = GetMinMax(levelId);
						return Mathf.Clamp01(((float)time - tminmax[0]) / (tminmax[1] - tminmax[0]));
					case ScoreMode.TimeBackwardAndPoints:
					case ScoreMode.Points:
						int[] pminmax = GetMinMax(levelId);
						return Mathf.Clamp01(((float)points - pminmax[0]) / (pminmax[1] - pminmax[0]));
					default: return 0;
				}
			}
		}
		/// <summary>
		/// The result is cached in _stars until a setter clears it. Threshold entries 0, 1 and 2
		/// are the 1-, 2- and 3-star limits, checked from 3 stars down. E.g. Fly_Tutorial {160, 80,
		/// 40} at time 60 fails 40 but meets 80, giving 2 stars. TimeBackwardAndPoints is rated on
		/// points, not on time.
		/// </summary>
		public int stars
		{
			get
			{
				if (_stars == null)
				{
					int[] thresholds = GetThresholds(levelId);

					switch (scoreMode)
					{
						case ScoreMode.TimeForwardLowerBetter:
							_stars = (time <= thresholds[2]) ? 3 : (time <= thresholds[1]) ? 2 : (time <= thresholds[0]) ? 1 : 0;
							break;
						case ScoreMode.TimeForwardHigherBetter:
							_stars = (time >= thresholds[2]) ? 3 : (time >= thresholds[1]) ? 2 : (time >= thresholds[0]) ? 1 : 0;
							break;
						case ScoreMode.TimeBackwardAndPoints:
						case ScoreMode.Points:
							_stars = (points >= thresholds[2]) ? 3 : (points >= thresholds[1]) ? 2 : (points >= thresholds[0]) ? 1 : 0;
							break;
						default:
							_stars = 0;
							break;
					}
				}
				return (int)_stars;
			}
		}
		/// <summary>
		/// Uses the fourth threshold entry; the swarm and default tables have only three, so they
		/// return false. E.g. Fly_Tutorial passes at time 30 or less.
		/// </summary>
		public bool steamAchievementPassed
		{
			get
			{
				int[] thresholds = GetThresholds(levelId);
				if (thresholds.Count() < 4)
					return false;
				switch (scoreMode)
				{
					case ScoreMode.TimeForwardLowerBetter: return time <= thresholds[3];
					case ScoreMode.TimeForwardHigherBetter: return time >= thresholds[3];
					case ScoreMode.TimeBackwardAndPoints:
					case ScoreMode.Points: return points >= thresholds[3];
					default: return false;
				}
			}
		}

		/// <summary>
		/// Raw seconds; in TimeBackwardAndPoints this counts down from the starting time.
		/// </summary>
		float _time;
		float _points;
		/// <summary>
		/// A null value means the cached star count is stale.
		/// </summary>
		[System.NonSerialized]
		int? _stars;

		/// <summary>
		/// The mode must be set before the start values, since all later reads switch on it.
		/// </summary>
		public LevelProgress(LevelScene.LevelID levelId)
		{
			this.levelId = levelId;
			scoreMode = GetScoreMode(this.levelId);
			_time = GetStartingTime(this.levelId);
			_points = GetStartingPoints(this.levelId);
		}

		/// <summary>
		/// dt is added in the forward modes, subtracted in TimeBackwardAndPoints and ignored
		/// otherwise; e.g. Fly_Mushrooming starts at 300 and reads 290 after 10 s. The star cache
		/// is cleared in every case.
		/// </summary>
		public void UpdateTime(float dt)
		{
			switch (scoreMode)
			{
				case ScoreMode.TimeForwardLowerBetter:
				case ScoreMode.TimeForwardHigherBetter:
					_time += dt;
					break;
				case ScoreMode.TimeBackwardAndPoints:
					_time -= dt;
					break;
				default:
					break;
			}
			_stars = null;
		}
		public void SetTime(float t)
		{
			_time = t;
			_stars = null;
		}
		public void SetPoints(float points)
		{
			_points = points;
			_stars = null;
		}

		/// <summary>
		/// Returns false for different levels and for ties. Compares floored or rounded values, so
		/// times of 40.2 and 40.9 tie at 40.
		/// </summary>
		public bool IsBetterThan(LevelProgress levelProgress)
		{
			if (levelId == levelProgress.levelId)
			{
				switch (scoreMode)
				{
					case ScoreMode.TimeForwardLowerBetter: return time < levelProgress.time;
					case ScoreMode.TimeForwardHigherBetter: return time > levelProgress.time;
					case ScoreMode.TimeBackwardAndPoints:
					case ScoreMode.Points: return points > levelProgress.points;
					default: return false;
				}
			}
			return false;
		}
		/// <summary>
		/// Entries run from 1 star to 3 stars, plus an optional achievement entry. They descend for
		/// lower-is-better time levels and ascend for point levels.
		/// </summary>
		public static int[] GetThresholds(LevelScene.LevelID levelId)
		{
			switch (levelId)
			{
				case LevelScene.LevelID.Fly_Tutorial: return new int[] { 160, 80, 40, 30 };
				case LevelScene.LevelID.Fly_Cows: return new int[] { 720, 360, 180, 120 };
				case LevelScene.LevelID.Fly_FridgeDelivery: return new int[] { 600, 420, 240, 180 };
				case LevelScene.LevelID.Fly_Tower: return new int[] { 100, 500, 1000, 1500 };
				case LevelScene.LevelID.Fly_ThrowCows: return new int[] { 100, 500, 1200, 1800 };
				case LevelScene.LevelID.Fly_Mushrooming: return new int[] { 10, 20, 40, 60 };
				case LevelScene.LevelID.Fly_Castle1: return new int[] { 100, 500, 1000, 1200 };

				case LevelScene.LevelID.Firefly_Tutorial: return new int[] { 360, 180, 90, 60 };
				case LevelScene.LevelID.Firefly_Mines: return new int[] { 300, 800, 1500, 2000 };
				case LevelScene.LevelID.Firefly_Heist: return new int[] { 100, 400, 700, 1000 };
				case LevelScene.LevelID.Firefly_Haunted_Mansion: return new int[] { 100, 500, 1000, 1500 };
				case LevelScene.LevelID.Firefly_Castle1: return new int[] { 100, 500, 1000, 1200 };
				case LevelScene.LevelID.Firefly_Tower: return new int[] { 100, 400, 800, 1000 };
				case LevelScene.LevelID.Firefly_SpaceDelivery: return new int[] { 600, 420, 180, 120 };

				case LevelScene.LevelID.Mosquito_Tutorial: return new int[] { 240, 90, 30, 20 };
				case LevelScene.LevelID.Mosquito_Painting1: return new int[] { 300, 500, 700, 770 };
				case LevelScene.LevelID.Mosquito_Painting2: return new int[] { 300, 500, 700, 750 };
				case LevelScene.LevelID.Mosquito_Rocket: return new int[] { 100, 400, 800, 1000 };
				case LevelScene.LevelID.Mosquito_Fire: return new int[] { 100, 300, 600, 800 };
				case LevelScene.LevelID.Mosquito_Race: return new int[] { 300, 240, 180, 150 };
				case LevelScene.LevelID.Mosquito_Pizza: return new int[] { 5, 10, 15, 20 };

				case LevelScene.LevelID.Bee_Tutorial: return new int[] { 120, 60, 30, 20 };
				case LevelScene.LevelID.Bee_Cows: return new int[] { 600, 420, 240, 180 };
				case LevelScene.LevelID.Bee_SpaceCows: return new int[] { 100, 300, 700, 850 };
				case LevelScene.LevelID.Bee_CowShooting: return new int[] { 5, 15, 30, 45 };
				case LevelScene.LevelID.Bee_CoverOps: return new int[] { 100, 400, 700, 1000 };
				case LevelScene.LevelID.Bee_SpaceBattle: return new int[] { 10, 25, 40, 60 };
				case LevelScene.LevelID.Bee_Tower: return new int[] { 600, 300, 180, 120 };

				case LevelScene.LevelID.Final_Flies:
				case LevelScene.LevelID.Final_Fireflies:
				case LevelScene.LevelID.Final_Mosquitoes:
				case LevelScene.LevelID.Final_Bees:
					return new int[] { 500, 1000, 2000, 2500 };

				case LevelScene.LevelID.Swarm_Flies: return new int[] { 420, 240, 210 };
				case LevelScene.LevelID.Swarm_Fireflies: return new int[] { 900, 1300, 1700 };
				case LevelScene.LevelID.Swarm_Mosquitoes: return new int[] { 300, 600, 900 };
				case LevelScene.LevelID.Swarm_Bees: return new int[] { 400, 700, 850 };

				default: return new int[] { 480, 360, 240 };
			}
		}
		public static string[] GetStringThresholds(LevelScene.LevelID levelId)
		{
			// Each value is formatted for the level's mode; e.g. 125 in a time mode gives "2:05".
			int[] thresholds = GetThresholds(levelId);
			LevelProgress.ScoreMode scoreMode = GetScoreMode(levelId);
			return thresholds.Select(x => GetScoreString(x, scoreMode)).ToArray<string>();
		}
		/// <summary>
		/// Uses the same scale as relativePointsOrTime but without clamping; e.g. Fly_Cows 720 over
		/// {0, 600} gives 1.2.
		/// </summary>
		public static float[] GetRelativeThresholds(LevelScene.LevelID levelId)
		{
			int[] thresholds = GetThresholds(levelId);
			int[] minmax = GetMinMax(levelId);
			float[] results = new float[thresholds.Length];
			for (int i = 0; i < thresholds.Length; i++)
				results[i] = ((float)(thresholds[i] - minmax[0])) / (minmax[1] - minmax[0]);
			return results;
		}
		/// <summary>
		/// Returns {min, max}; levels not listed use 0..1000.
		/// </summary>
		public static int[] GetMinMax(LevelScene.LevelID levelId) =>
			levelId switch
			{
				LevelScene.LevelID.Fly_Cows => new int[] { 0, 600 },
				LevelScene.LevelID.Fly_Tower => new int[] { 0, 1500 },
				_ => new int[] { 0, 1000 },
			};
		/// <summary>
		/// Levels not listed get None, which makes score, stars and strings empty or zero.
		/// </summary>
		public static LevelProgress.ScoreMode GetScoreMode(LevelScene.LevelID levelId)
		{
			switch (levelId)
			{
				case LevelScene.LevelID.Fly_Tutorial:
				case LevelScene.LevelID.Fly_Cows:
				case LevelScene.LevelID.Fly_FridgeDelivery:
				case LevelScene.LevelID.Firefly_Tutorial:
				case LevelScene.LevelID.Firefly_SpaceDelivery:
				case LevelScene.LevelID.Mosquito_Tutorial:
				case LevelScene.LevelID.Mosquito_Race:
				case LevelScene.LevelID.Swarm_Flies:
				case LevelScene.LevelID.Bee_Cows:
				case LevelScene.LevelID.Bee_Tutorial:
				case LevelScene.LevelID.Bee_Tower:
					return ScoreMode.TimeForwardLowerBetter;

				case LevelScene.LevelID.Firefly_Haunted_Mansion:
				case LevelScene.LevelID.Firefly_Mines:
				case LevelScene.LevelID.Firefly_Tower:
				case LevelScene.LevelID.Mosquito_Fire:
				case LevelScene.LevelID.Mosquito_Pizza:
				case LevelScene.LevelID.Bee_SpaceCows:

				case LevelScene.LevelID.Fly_Mushrooming:
				case LevelScene.LevelID.Final_Flies:
				case LevelScene.LevelID.Final_Mosquitoes:
				case LevelScene.LevelID.Final_Bees:
				case LevelScene.LevelID.Swarm_Fireflies:
				case LevelScene.LevelID.Swarm_Mosquitoes:
					return ScoreMode.TimeBackwardAndPoints;

				case LevelScene.LevelID.Firefly_Heist:
				case LevelScene.LevelID.Firefly_Castle1:
				case LevelScene.LevelID.Mosquito_Painting1:
				case LevelScene.LevelID.Mosquito_Painting2:
				case LevelScene.LevelID.Mosquito_Rocket:
				case LevelScene.LevelID.Bee_CowShooting:
				case LevelScene.LevelID.Bee_CoverOps:
				case LevelScene.LevelID.Bee_SpaceBattle:
				case LevelScene.LevelID.Swarm_Bees:
				case LevelScene.LevelID.Final_Fireflies:

				case LevelScene.LevelID.Fly_Tower:
				case LevelScene.LevelID.Fly_ThrowCows:
				case LevelScene.LevelID.Fly_Castle1:
					return ScoreMode.Points;

				default:
					return ScoreMode.None;
			}
		}
		/// <summary>
		/// Countdown levels start at 300 s, the four Final levels at 180 s, and all others at 0.
		/// </summary>
		static float GetStartingTime(LevelScene.LevelID levelId)
		{
			switch (levelId)
			{
				case LevelScene.LevelID.Firefly_Haunted_Mansion:
				case LevelScene.LevelID.Firefly_Mines:
				case LevelScene.LevelID.Firefly_Tower:
				case LevelScene.LevelID.Mosquito_Fire:
				case LevelScene.LevelID.Mosquito_Pizza:
				case LevelScene.LevelID.Bee_SpaceCows:

				case LevelScene.LevelID.Swarm_Fireflies:
				case LevelScene.LevelID.Swarm_Mosquitoes:

				case LevelScene.LevelID.Fly_Mushrooming:
					return 300;

				case LevelScene.LevelID.Final_Flies:
				case LevelScene.LevelID.Final_Fireflies:
				case LevelScene.LevelID.Final_Mosquitoes:
				case LevelScene.LevelID.Final_Bees:
					return 180;

				default:
					return 0;
			}
		}
		static float GetStartingPoints(LevelScene.LevelID levelId)
		{
			switch (levelId)
			{
				default:
					return 0;
			}
		}
		/// <summary>
		/// Time modes format as unpadded minutes and padded seconds, e.g. 720 gives "12:00"; point
		/// modes print the number.
		/// </summary>
		static string GetScoreString(int score, LevelProgress.ScoreMode scoreMode)
		{
			switch (scoreMode)
			{
				case ScoreMode.TimeForwardLowerBetter:
				case ScoreMode.TimeForwardHigherBetter:
					return (score / 60).ToString() + ":" + (score % 60).ToString("D2");
				case ScoreMode.TimeBackwardAndPoints:
				case ScoreMode.Points:
					return score.ToString();
				default:
					return string.Empty;
			}
		}

		public enum ScoreMode
		{
			TimeForwardLowerBetter,
			TimeForwardHigherBetter,
			TimeBackwardAndPoints,
			Points,
			None,
		}
	}
}
