/*
 * Defines two pages. The first is a thank-you page with survey, chat and keep-playing entries; the
 * second is a cinematic page that closes on back input.
 */
using UnityEngine;

public class AlphaEndingMenu : MenuPage
{
	public override void Init(Main inMain)
	{
		this.menuId = "AlphaEndingMenu";
		this.outlineEnabled = true;
		this.headlineString = "thanks for playing";
		this.subheading = new string[] { "you have now completed the beta build.", "help us by filling the short survey" };
		this.se = new string[] { "2 min survey", "join discord", "keep playing" };
		base.Init(inMain);
	}

	public override void Update(bool inUpdateControls)
	{
		// Counts Update calls, which ClickStart uses as a delay before accepting input.
		base.time++;
	}

	public override bool ClickStart(int player, int button)
	{
		// Input is refused until time reaches 30, so a press arriving as the page opens selects
		// nothing.
		if (InputDenied(player) || base.time < 30)
		{
			return false;
		}
		// With three entries, Length - 3, - 2 and - 1 are indices 0, 1 and 2.
		if (this.sf == this.se.Length - 3)
		{
			return true;
		}
		if (this.sf == this.se.Length - 2)
		{
			Application.OpenURL("http://studio.example/discordsteam");
			return true;
		}
		if (this.sf == this.se.Length - 1)
		{
			base.Resume();
			return true;
		}
		return true;
	}
}

public class CinematicMenu : MenuPage
{
	public override bool ClickBack(int player)
	{
		if (InputDenied(player))
		{
			return false;
		}
		base.Resume();
		return true;
	}
}
