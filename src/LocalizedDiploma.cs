/*
 * Builds a diploma text from localized lines, the Steam user name and today's date, using TMP rich
 * text size tags.
 */
using System;
using UnityEngine;

namespace BugAcademy
{
    public class LocalizedDiploma : LocalizedText
    {
        public override void UpdateTexts()
        {
            // The title is at 150%, "<X>" in the first line becomes the user name in italics at
            // 125% on its own line, the second line is at 125%, and the date is written as
            // day.month.year at 75%.
            text.text = "<size=150%>" + LocalizationManager.instance.GetText(LocalizationManager.TextId.Menu_Diploma_Title) + "</size>\n" + LocalizationManager.instance.GetText(LocalizationManager.TextId.Menu_Diploma_Line_1).Replace("<X>", "\n<size=125%><i>" + SteamManager.GetUserName() + "</i></size>\n") + "\n<size=125%>" + LocalizationManager.instance.GetText(LocalizationManager.TextId.Menu_Diploma_Line_2) + "</size>\n<size=75%>" + DateTime.Now.ToString("d.M.yyyy") + "</size>";
        }
    }
}
