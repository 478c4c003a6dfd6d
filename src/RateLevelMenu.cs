using System.Runtime.CompilerServices;

public class RateLevelMenu : MenuPage
{
	public override void Init(Main inMain)
	{
		this.menuId = "RateLevelMenu";
		this.outlineEnabled = true;
		this.headlineString = "rate this level";
		this.subheading = new string[]
		{
			"thanks for helping us improve the game"
		};
		this.se = new string[]
		{
			"5. excellent",
			"4. very good",
			"3. good",
			"2. fair",
			"1. poor",
			"skip"
		};
		// The cursor starts on "3. good", the middle rating.
		this.sf = 2;
		base.Init(inMain);
	}

	public override bool ClickStart(int player, int button)
	{
		if (this.InputDenied(player) || button != 0)
		{
			return false;
		}
		if (this.sf == this.se.Length - 1)
		{
			this.ClickBack(player);
			return true;
		}
		// Rows are ordered from 5 down to 1, so row index 0 sends 5 and index 4 sends 1.
		this.main.analytics.SendRating(5 - this.sf);
		base.Resume();
		return true;
	}

	public override bool ClickBack(int player)
	{
		if (this.InputDenied(player))
		{
			return false;
		}
		base.Resume();
		return true;
	}
}
