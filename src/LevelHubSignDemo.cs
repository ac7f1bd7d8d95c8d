/*
 * A simpler hub sign that writes the level's class title once at Start and always activates
 * activeObject, with no star gate, no lock and no refresh on language change.
 */
using UnityEngine;
using TMPro;

namespace BugAcademy
{
	public class LevelHubSignDemo : MyMonoBehaviour
	{
		public LevelScene.LevelID levelId;

		public TMP_Text nameText;
		public ActiveObject activeObject;

		private void Start()
		{
			if (nameText != null)
			{
				nameText.text = "<size=50%>" + LocalizationManager.instance.GetText(LocalizationManager.TextId.Menu_Class) + " " + LevelScene.GetLevelNumber(levelId) + "</size>" + '\n' + LevelScene.GetLevelName(levelId);
			}

			if (activeObject != null)
			{
				activeObject.Activate(true);
			}
		}
	}
}
