using System.Runtime.CompilerServices;

public class TestPathMenu : MenuPage
{
	public override void Init(Main inMain)
	{
		this.menuId = "TestPathMenu";
		this.headlineString = "select test path";
		this.se = new string[]
		{
			"open",
			"hoodlum-misconducts",
			"heatseekers",
			"no.1"
		};
		base.Init(inMain);
	}

	public override bool ClickStart(int player, int button)
	{
		if (this.InputDenied(player) || button != 0)
		{
			return false;
		}
		// A path can be confirmed only after preferences are initialized; until then the press is
		// not taken.
		if (this.main.preferences.preferencesInitialized)
		{
			this.mainMenu.StartVignette();
			return true;
		}
		return false;
	}
}
