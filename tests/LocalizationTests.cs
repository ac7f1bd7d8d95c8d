/*
 * Checks that localized UI components follow the LocalizationManager's language. Picking a
 * language in the dropdown rewrites plain, rich, font, version and diploma texts and saves the
 * choice. GetText falls back from the current language to a given label and then to English. Each
 * label is built inactive so its component can be configured before it wakes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;
using Language = BugAcademy.LocalizationManager.Language;
using TextId = BugAcademy.LocalizationManager.TextId;

namespace BugAcademy.Tests
{
	/// <summary>Localized texts and the language switch, and the text fallback rules.</summary>
	public class LocalizationTests : GameTest
	{
		/// <summary>
		/// Builds a disabled object with a TextMeshProUGUI added before T, so T can find the text.
		/// Because the object is inactive, T's Awake and OnEnable wait until Activate, which lets
		/// callers set T's fields first.
		/// </summary>
		static TMP_Text Label<T>(string text = "") where T : Component
		{
			GameObject go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			TMP_Text label = go.AddComponent<TextMeshProUGUI>();
			label.text = text;
			go.AddComponent<T>();
			return label;
		}

		static void Activate(TMP_Text label) => label.gameObject.SetActive(true);

		[Fact]
		public void LanguageSwitchFromTheDropdownUpdatesEveryLocalizedText()
		{
			TMP_Text on = Label<LocalizedText>("?");
			on.GetComponent<LocalizedText>().textId = TextId.Menu_On;
			TMP_Text rich = Label<LocalizedRichText>("<b>{class}</b> 2");
			rich.GetComponent<LocalizedRichText>().localizedTexts = new[] { new LocalizedRichText.LocalizedRichTextData { textId = TextId.Menu_Class, replaceString = "{class}" } };
			LocalizedFont font = Label<LocalizedFont>().GetComponent<LocalizedFont>();
			font.defaultFont = ScriptableObject.CreateInstance<TMP_FontAsset>();
			font.chineseFont = ScriptableObject.CreateInstance<TMP_FontAsset>();
			TMP_Text loading = Label<LoadingLabel>();
			TMP_Text version = Label<VersionText>();
			TMP_Text diploma = Label<LocalizedDiploma>();
			TMP_Dropdown dropdown = Add<TMP_Dropdown>();
			dropdown.captionText = Add<TextMeshProUGUI>();
			LanguageDropdown languages = dropdown.gameObject.AddComponent<LanguageDropdown>();
			languages.textIds = new List<TextId> { TextId.Menu_Language_English, TextId.Menu_Language_Chinese };
			languages.languages = new List<Language> { Language.English, Language.Chinese };
			// Labels are switched on only after the dropdown exists and every field is set, so
			// each component wakes fully configured.
			foreach (TMP_Text label in new[] { on, rich, font.GetComponent<TMP_Text>(), loading, version, diploma })
				Activate(label);
			Step();
			Assert.Equal("On", on.text);
			Assert.Equal("<b>Class</b> 2", rich.text);
			Assert.Same(font.defaultFont, font.GetComponent<TMP_Text>().font);
			Assert.Equal("English", dropdown.captionText.text);
			Assert.Equal("Version\n1.0", version.text);

			dropdown.value = 1; // the player picks the second option
			Step();

			// Setting dropdown.value and one Step are enough to switch the manager and refresh
			// every active label. The rich text keeps its markup and replaces only the {class}
			// token.
			Assert.Equal(Language.Chinese, LocalizationManager.instance.language);
			Assert.Equal("开", on.text);
			Assert.Equal("<b>班级</b> 2", rich.text);
			Assert.Same(font.chineseFont, font.GetComponent<TMP_Text>().font);
			Assert.Equal(new[] { "英语", "中文" }, dropdown.options.Select(o => o.text));
			Assert.Equal("中文", dropdown.captionText.text);
			Assert.Equal("版本\n1.0", version.text);
			Assert.StartsWith("<size=150%>毕业证书</size>\n兹证明\n<size=125%><i>Player</i></size>\n已通过", diploma.text);
			Assert.Equal("Loading...", loading.text); // set once when it wakes
			Assert.Equal("Chinese", PlayerPrefs.GetString("Language"));
		}

		[Fact]
		public void GetTextPrefersTheLanguagesTextThenTheGivenFallback()
		{
			LocalizationManager localization = LocalizationManager.instance;

			Assert.Equal("On", localization.GetText(TextId.Menu_On));
			Assert.Equal("On", localization.GetText(TextId.Menu_On, "label"));
			// TextId.None gives an empty string without a fallback and the fallback when one is
			// given. A real id ignores the fallback while its text exists.
			Assert.Equal("", localization.GetText(TextId.None));
			Assert.Equal("label", localization.GetText(TextId.None, "label"));
		}

		[Fact]
		public void TextMissingInChineseFallsBackToTheLabelThenEnglishAndTheLanguageIsKept()
		{
			// A second manager reads the same data file; one of its Chinese texts is blanked.
			LocalizationManager localization = (LocalizationManager)System.Activator.CreateInstance(typeof(LocalizationManager), true);
			// The private texts dictionary holds one string per language for each id. Index 1 is
			// the entry used for Chinese here, so blanking it removes Menu_Yes in Chinese only.
			var texts = (Dictionary<TextId, string[]>)typeof(LocalizationManager).GetField("texts", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(localization);
			texts[TextId.Menu_Yes][1] = "";
			localization.language = Language.Chinese;

			Assert.Equal("Yes", localization.GetText(TextId.Menu_Yes));
			Assert.Equal("label", localization.GetText(TextId.Menu_Yes, "label"));
			Assert.Equal("否", localization.GetText(TextId.Menu_No));
			// A third, freshly constructed manager starts in Chinese, so the language set on the
			// second one outlives that instance.
			Assert.Equal(Language.Chinese, ((LocalizationManager)System.Activator.CreateInstance(typeof(LocalizationManager), true)).language);
		}
	}
}
