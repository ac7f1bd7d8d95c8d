using System;
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
	/// <summary>
	/// Localized texts read at start from the data file Resources/Localization (one line per
	/// TextId: the id, the English text and the Chinese text, tab separated; "\n" in a text is a
	/// line break). The chosen language is kept with PlayerPrefs, and changing it raises
	/// EventId.LanguageChanged.
	/// </summary>
	public class LocalizationManager
	{
		public enum TextId
		{
			None,

			Menu_Language_English,
			Menu_Language_Chinese,
			Menu_Class,
			Menu_Lesson,
			Menu_Loading,
			Menu_Version,
			Menu_Off,
			Menu_On,
			Menu_No,
			Menu_Yes,
			Menu_Low,
			Menu_Medium,
			Menu_High,
			Menu_Diploma_Title,
			Menu_Diploma_Line_1,
			Menu_Diploma_Line_2,
			Tutorial_Image_Saved,

			Level_Hub_Flies,
			Level_Hub_Fireflies,
			Level_Hub_Mosquitoes,
			Level_Hub_Bees,
			Level_Hub_Swarm,
			Level_Final,

			Level_Fly_Tutorial,
			Level_Fly_Cows,
			Level_Fly_Fridge,
			Level_Fly_Tower,
			Level_Fly_ThrowCows,
			Level_Fly_Mushrooming,
			Level_Fly_Castle1,
			Level_Firefly_Mines,
			Level_Firefly_Tutorial,
			Level_Firefly_Heits,
			Level_Firefly_Haunted_Mansion,
			Level_Firefly_Castle1,
			Level_Firefly_Tower,
			Level_Firefly_SpaceDelivery,
			Level_Mosquito_Tutorial,
			Level_Mosquito_Painting1,
			Level_Mosquito_Painting2,
			Level_Mosquito_Rocket,
			Level_Mosquito_Fire,
			Level_Mosquito_Race,
			Level_Mosquito_Pizza,
			Level_Bee_Tutorial,
			Level_Bee_Cows,
			Level_Bee_SpaceCows,
			Level_Bee_CowShooting,
			Level_Bee_CoverOps,
			Level_Bee_SpaceBattle,
			Level_Bee_Tower,

			Instructions_Fly_Tutorial,
			Instructions_Fly_Cows,
			Instructions_Fly_Fridge,
			Instructions_Fly_Tower,
			Instructions_Fly_ThrowCows,
			Instructions_Fly_Mushrooming,
			Instructions_Fly_Castle,
			Instructions_Firefly_Mines,
			Instructions_Firefly_Tutorial,
			Instructions_Firefly_Heits,
			Instructions_Firefly_Haunted_Mansion,
			Instructions_Firefly_Castle1,
			Instructions_Firefly_Tower,
			Instructions_Firefly_SpaceDelivery,
			Instructions_Mosquito_Tutorial,
			Instructions_Mosquito_Painting1,
			Instructions_Mosquito_Painting2,
			Instructions_Mosquito_Rocket,
			Instructions_Mosquito_Fire,
			Instructions_Mosquito_Race,
			Instructions_Mosquito_Pizza,
			Instructions_Bee_Tutorial,
			Instructions_Bee_Cows,
			Instructions_Bee_SpaceCows,
			Instructions_Bee_CowShooting,
			Instructions_Bee_CoverOps,
			Instructions_Bee_SpaceBattle,
			Instructions_Bee_Tower,
			Instructions_Final_Flies,
			Instructions_Final_Fireflies,
			Instructions_Final_Mosquitoes,
			Instructions_Final_Bees,
		}

		/// <summary>
		/// The order is the column order of the data file.
		/// </summary>
		public enum Language
		{
			English,
			Chinese,
		}

		const string languageKey = "Language";

		/// <summary>
		/// The order of the language options; languageIndex indexes this list.
		/// </summary>
		public static List<Language> languages = new List<Language> { Language.English, Language.Chinese };

		public static LocalizationManager instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new LocalizationManager();
				}
				return _instance;
			}
		}
		private static LocalizationManager _instance;

		private Dictionary<TextId, string[]> texts = new Dictionary<TextId, string[]>();
		private Language _language;

		private LocalizationManager()
		{
			TextAsset textAsset = Resources.Load<TextAsset>("Localization");
			if (textAsset != null)
			{
				foreach (string line in textAsset.text.Split('\n'))
				{
					string[] columns = line.TrimEnd('\r').Split('\t');
					TextId textId;
					if (columns.Length > 1 && Enum.TryParse(columns[0], out textId))
					{
						string[] languageTexts = new string[languages.Count];
						for (int i = 0; i < languageTexts.Length && i + 1 < columns.Length; i++)
						{
							languageTexts[i] = columns[i + 1].Replace("\\n", "\n");
						}
						texts[textId] = languageTexts;
					}
				}
			}
			Language savedLanguage;
			if (Enum.TryParse(PlayerPrefs.GetString(languageKey, ""), out savedLanguage) && languages.Contains(savedLanguage))
			{
				_language = savedLanguage;
			}
		}

		/// <summary>
		/// Setting another language saves it and tells every localized component to update.
		/// </summary>
		public Language language
		{
			get { return _language; }
			set
			{
				if (_language != value)
				{
					_language = value;
					PlayerPrefs.SetString(languageKey, value.ToString());
					PlayerPrefs.Save();
					EventManager.instance.TriggerEvent(EventManager.EventId.LanguageChanged);
				}
			}
		}

		public int languageIndex
		{
			get { return languages.IndexOf(language); }
			set
			{
				if (value >= 0 && value < languages.Count)
				{
					language = languages[value];
				}
			}
		}

		public static TextId GetLanguageTextId(Language language)
		{
			switch (language)
			{
				case Language.Chinese:
					return TextId.Menu_Language_Chinese;
				default:
					return TextId.Menu_Language_English;
			}
		}

		/// <summary>
		/// Text of textId in the current language, or the English text, or the id's name.
		/// TextId.None gives an empty text.
		/// </summary>
		public string GetText(TextId textId)
		{
			return GetText(textId, null);
		}

		/// <summary>
		/// Same as GetText, but defaultText (e.g. the label's current text) is given when the
		/// current language has no text for textId.
		/// </summary>
		public string GetText(TextId textId, string defaultText)
		{
			string text = GetLanguageText(textId, _language);
			if (text != null)
			{
				return text;
			}
			if (defaultText != null)
			{
				return defaultText;
			}
			if (textId == TextId.None)
			{
				return string.Empty;
			}
			return GetLanguageText(textId, Language.English) ?? textId.ToString();
		}

		private string GetLanguageText(TextId textId, Language language)
		{
			string[] languageTexts;
			int index = languages.IndexOf(language);
			if (texts.TryGetValue(textId, out languageTexts) && index >= 0 && !string.IsNullOrEmpty(languageTexts[index]))
			{
				return languageTexts[index];
			}
			return null;
		}
	}
}
