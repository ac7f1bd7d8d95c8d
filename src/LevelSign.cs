/*
 * Fills a level sign with its title, three star thresholds with the earned stars lit, and the best
 * result, or shows a lock when the star requirement is not met. The no-argument Set uses levelId's
 * saved progress, or the current level's progress when levelId is None, and reruns on progress and
 * language changes. The other overloads let callers pass progress directly.
 */
using UnityEngine;
using TMPro;

namespace BugAcademy
{
	public class LevelSign : MyMonoBehaviour
	{
		[Header("Components")]
		public TMP_Text nameText;
		public TMP_Text[] starsTexts;
		public ActiveObject[] starsActiveObjects;
		public TMP_Text bestText;
		public GameObject lockedGameObject;
		public TMP_Text lockedText;

		[Header("Parameters")]
		public LevelScene.LevelID levelId;
		public int stars1RequiredCount;
		public LevelScene.LevelID stars1RequiredLevel;
		public ActiveObject stars1RequiredActiveObject;

		private void Awake()
		{
			EventManager.instance.StartListening(EventManager.EventId.GameProgressChanged, Set);
			EventManager.instance.StartListening(EventManager.EventId.LanguageChanged, Set);
			Set();
		}

		private void OnDestroy()
		{
			EventManager.instance.StopListening(EventManager.EventId.GameProgressChanged, Set);
			EventManager.instance.StopListening(EventManager.EventId.LanguageChanged, Set);
		}

		public void Set()
		{
			if (levelId != LevelScene.LevelID.None)
			{
				Set(GameProgress.Instance.GetLevelProgress(levelId), levelId);
			}
			else
			{
				Set(LevelProgress.currentLevelProgress);
			}
		}

		public void Set(LevelProgress levelProgress)
		{
			// A null progress gives None as the level id, so the title and thresholds are looked
			// up for None.
			Set(levelProgress, (levelProgress != null) ? levelProgress.levelId : LevelScene.LevelID.None);
		}

		public void Set(LevelProgress lp, LevelScene.LevelID lId)
		{
			if (nameText != null)
			{
				switch (lId)
				{
					// The final levels show only their name, without the lesson label and number.
					case LevelScene.LevelID.Final_Flies:
					case LevelScene.LevelID.Final_Fireflies:
					case LevelScene.LevelID.Final_Mosquitoes:
					case LevelScene.LevelID.Final_Bees:
						nameText.text = LevelScene.GetLevelName(lId);
						break;

					default:
						nameText.text = "<size=65%>" + LocalizationManager.instance.GetText(LocalizationManager.TextId.Menu_Lesson) + " " + LevelScene.GetLevelNumber(lId) + "</size>" + '\n' + LevelScene.GetLevelName(lId);
						break;
				}
			}

			// The gate counts tier-1 stars on stars1RequiredLevel, not on this level.
			if (GameProgress.Instance.GetStars(1, stars1RequiredLevel) >= stars1RequiredCount)
			{
				int stars = (lp != null) ? lp.stars : 0;
				// thresholds must hold at least three strings.
				string[] thresholds = LevelProgress.GetStringThresholds(lId);

				for (int i = 0; i < 3; i++)
				{
					starsActiveObjects[i].gameObject.SetActive(true);
					// With 2 stars earned, slots 0 and 1 activate and slot 2 deactivates. The
					// stars sit lower, at 0.7, when there is no progress, which is also when the
					// best text is empty.
					starsActiveObjects[i].Activate(i < stars);
					starsActiveObjects[i].transform.localPosition = new Vector3(starsActiveObjects[i].transform.localPosition.x, (lp == null) ? 0.7f : 0.8f, starsActiveObjects[i].transform.localPosition.z);
					starsTexts[i].text = thresholds[i];
				}

				bestText.gameObject.SetActive(true);
				bestText.text = (lp == null) ? string.Empty : lp.pointsOrTimeString;
				lockedGameObject.SetActive(false);

				if (stars1RequiredActiveObject != null)
				{
					stars1RequiredActiveObject.Activate(true);
				}
			}
			else
			{
				for (int i = 0; i < 3; i++)
				{
					starsActiveObjects[i].gameObject.SetActive(false);
				}

				bestText.gameObject.SetActive(false);
				lockedGameObject.SetActive(true);
				lockedText.text = stars1RequiredCount.ToString();

				if (stars1RequiredActiveObject != null)
				{
					stars1RequiredActiveObject.Activate(false);
				}
			}
		}
	}
}
