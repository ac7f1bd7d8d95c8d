/*
 * Drives a clock-like gauge for the current level. Start places star marks at angles between the
 * two limits according to the level's relative thresholds. In the lower-is-better timed mode,
 * Start then swaps the limits and mirrors the board. Update eases the arrow toward the level's
 * relative points or time and lights one star object per earned star. It activates once at least
 * one star is earned.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BugAcademy
{
	public class PointsClockActivator : Activator
	{
		public GameObject board;
		public GameObject arrow;

		public Vector3 eulerAnglesMin;
		public Vector3 eulerAnglesMax;

		public List<ActiveObject> stars;
		public List<GameObject> starIndicators;

        void Start()
        {
            LevelProgress progress = LevelProgress.currentLevelProgress;
            float[] thresholds = LevelProgress.GetRelativeThresholds(progress.levelId);

            for (int i = 0; i < starIndicators.Count && i < thresholds.Length; i++)
            {
                // Interpolates each angle component. With min 0, max 180 on z and threshold 0.5,
                // the mark sits at 90.
                starIndicators[i].transform.localEulerAngles = eulerAnglesMin + (eulerAnglesMax - eulerAnglesMin) * thresholds[i];
            }

            // In the lower-is-better timed mode the angles are swapped after the marks are placed and the board is
            // mirrored in x, so the arrow runs the other way.
            if (LevelProgress.GetScoreMode(progress.levelId) == LevelProgress.ScoreMode.TimeForwardLowerBetter)
            {
                Vector3 temp = eulerAnglesMin;
                eulerAnglesMin = eulerAnglesMax;
                eulerAnglesMax = temp;

                board.transform.localScale = new Vector3(-board.transform.localScale.x, board.transform.localScale.y, board.transform.localScale.z);
            }
        }

        /// <summary>
        /// Smoothed arrow position and its rate, both kept across frames for SmoothDamp. Both start
        /// at 0.
        /// </summary>
        float value;
        float velocity;

        void Update()
        {
            LevelProgress progress = LevelProgress.currentLevelProgress;

            // Eases toward the target with a smoothing time of 0.25 s instead of jumping to it.
            value = Mathf.SmoothDamp(value, progress.relativePointsOrTime, ref velocity, 0.25f);
            
            arrow.transform.localEulerAngles = eulerAnglesMin + (eulerAnglesMax - eulerAnglesMin) * value;
            
            int starsEarned = LevelProgress.currentLevelProgress.stars;
            for (int i = 0; i < this.stars.Count; i++)
            {   
                // Star i lights when i is below the earned count. With 2 stars earned, stars 0 and
                // 1 are on.
                this.stars[i].Activate(i < starsEarned);
            }

            Activate(starsEarned > 0);
        }
    }
}
