/*
 * Lists every value of the Achievement enum as a lowercased name, followed by a back entry.
 * Confirming a name unlocks that achievement with the value 100, and the back entry or back input
 * closes the page.
 */
using System;
using UnityEngine;

public class AchievementMenu : MenuPage
{
	public override void Init (Main inMain)
	{
		menuId = "AchievementMenu";
		outlineEnabled = true;

		headlineString = "achievement menu";

		main = inMain;
		menuWidth = 2;

		Array a = Enum.GetValues(typeof(Achievement));
		se = new string[a.Length + 1];
		for (int i = 0; i < a.Length; i++) {
			// The last slot is left empty here and gets the localized back label below.
			se [i] = a.GetValue (i).ToString ().Replace ('I', 'i').ToLower ();
		}
		se [se.Length - 1] = main.gameText.GetString ("back");

		base.Init (inMain);
	}

	public override bool ClickStart (int player, int button)
	{
		if (InputDenied (player) || button != 0)
			return false;

		if (sf == se.Length - 1)
			return ClickBack (player);

		// The cast uses sf + 1, so the first listed entry unlocks the enum value 1.
		main.gameData.UnlockAchievement ((Achievement)(sf + 1), 100);
		return true;
	}

	public override bool ClickBack (int player)
	{
		if (InputDenied (player))
			return false;

		Resume ();
		return true;
	}
}
