/*
 * Drives a hub sign for one level and shows its localized class title. Once enough stars are
 * earned, it shows the level's star count for each tier and activates activeObject. Otherwise it
 * shows a lock with requiredStars and deactivates activeObject. Set runs in Awake and again on
 * every progress or language change.
 */
using UnityEngine;
using TMPro;

namespace BugAcademy
{
	public class LevelHubSign : MyMonoBehaviour
	{
		/// <summary>
		/// Bronze, Silver and Gold give the star tier number passed to GetStars; All uses the
		/// game-wide star total instead.
		/// </summary>
		public enum StarType
		{
			Bronze = 1,
			Silver = 2,
			Gold = 3,
			All = 4
		}

		[Header("Components")]
		public TMP_Text nameText;
		public GameObject[] starsGameObjects;
		public TMP_Text[] starsTexts;
		public GameObject lockedGameObject;
		public TMP_Text lockedText;
		
		[Header("Parameters")]
		public LevelScene.LevelID levelId;
		public int requiredStars;
		public StarType requiredStarsType = StarType.Bronze;
		public LevelScene.LevelID requiredStarsLevelId;
		public ActiveObject activeObject;
		public bool alwaysLocked;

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
			if (nameText != null)
			{
				nameText.text = "<size=50%>" + LocalizationManager.instance.GetText(LocalizationManager.TextId.Menu_Class) + " " + LevelScene.GetLevelNumber(levelId) + "</size>" + '\n' + LevelScene.GetLevelName(levelId);
			}

			GameProgress gameProgress = GameProgress.Instance;

			// For example, Silver with requiredStarsLevelId X compares GetStars(2, X) against
			// requiredStars.
			int stars = (requiredStarsType == StarType.All) ? gameProgress.stars : gameProgress.GetStars((int)requiredStarsType, requiredStarsLevelId);

			if (stars >= requiredStars && !alwaysLocked)
			{
				// Tier i+1 fills slot i, so starsGameObjects and starsTexts each need at least
				// three entries.
				for (int i = 0; i < 3; i++)
				{
					starsGameObjects[i].SetActive(true);
					starsTexts[i].text = gameProgress.GetStars(i + 1, levelId).ToString();
				}
				
				lockedGameObject.SetActive(false);

				if (activeObject != null)
				{
					activeObject.Activate(true);
				}
			}
			else
			{
				for (int i = 0; i < 3; i++)
				{
					starsGameObjects[i].SetActive(false);
				}

				lockedGameObject.SetActive(true);
				lockedText.text = requiredStars.ToString();

				if (activeObject != null)
				{
					activeObject.Activate(false);
				}
			}
		}
	}
}
