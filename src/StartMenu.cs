/*
 * Shows the main menu and sends each entry to the game mode, options, credits or exit. Init gives
 * consecutive indexes to the entries in use and fills the label array se before base.Init. Entries
 * whose index stays -1 are left out. Choosing credits starts a 60-frame fade that Update times,
 * lowering the music volume before the credits open.
 */
using UnityEngine;

public class StartMenu : MenuPage
{
	public override void Init(Main inMain)
	{
		this.main = inMain;
		this.menuId = "StartMenu";
		this.headlineString = inMain.gameText.GetString("mainMenu");
		// Indexes follow the order of assignment: p1=0, p2=1, options=2, credits=3, exitGame=4, so
		// se has 5 entries.
		int num = 0;
		this.p1 = num++;
		this.p2 = num++;
		this.options = num++;
		this.credits = num++;
		this.exitGame = num++;
		this.se = new string[num];
		if (this.p1 >= 0)
		{
			this.se[this.p1] = this.GetStartGameText();
		}
		if (this.p2 >= 0)
		{
			this.se[this.p2] = inMain.gameText.GetString("2player");
		}
		if (this.achievementsorpay >= 0)
		{
			this.AddAchievementsOrPay();
		}
		if (this.options >= 0)
		{
			this.se[this.options] = inMain.gameText.GetString("options");
		}
		if (this.credits >= 0)
		{
			this.se[this.credits] = inMain.gameText.GetString("credits");
		}
		if (this.switchProfile >= 0)
		{
			this.se[this.switchProfile] = inMain.gameText.GetString("switchProfile");
		}
		if (this.exitGame >= 0)
		{
			this.se[this.exitGame] = inMain.gameText.GetString("exitGame");
		}
		if (this.back >= 0)
		{
			this.se[this.back] = inMain.gameText.GetString("back");
		}
		base.Init(inMain);
	}

	/// <summary>
	/// "startGame" is used when there is no two-player entry; otherwise the label is "1player".
	/// </summary>
	private string GetStartGameText()
	{
		if (this.p2 == -1)
		{
			return this.main.gameText.GetString("startGame");
		}
		return this.main.gameText.GetString("1player");
	}

	private void AddAchievementsOrPay()
	{
		this.se[this.achievementsorpay] = (this.ShowPayWall() ? this.main.gameText.GetString("getFullGame") : this.main.gameText.GetString("achievements"));
	}

	private bool ShowPayWall()
	{
		return false;
	}

	public override bool ClickStart(int player, int button)
	{
		if (base.InputDenied(player))
		{
			return false;
		}
		if (button != 0)
		{
			return false;
		}
		// The player count is sf+1, which relies on p1 being 0 and p2 being 1.
		if (this.sf == this.p1 || this.sf == this.p2)
		{
			Main main = this.main;
			mainMenu.StartGameModeMenu();
			main.mainMenu.ChangePlayerNumber(this.sf + 1);
			return true;
		}
		if (this.sf == this.options)
		{
			mainMenu.StartOptionMenu();
			return true;
		}
		if (this.sf == this.credits)
		{
			this.status = "toCredits";
			this.time = 0;
			this.main.GetFade().FadeIn(null, 60, 0);
			return true;
		}
		if (this.sf == this.exitGame)
		{
			Application.Quit();
			return true;
		}
		return false;
	}

	/// <summary>
	/// During "toCredits" the music fades linearly over 60 frames (time 30 gives volume 0.5), and
	/// the credits start at frame 60 as the fade-in ends.
	/// </summary>
	public override void Update(bool inUpdateControls)
	{
		this.time++;
		if (this.status == "toCredits")
		{
			this.main.snd.SetMusicVolume(1f - (float)this.time / 60f);
			if (this.time == 60)
			{
				mainMenu.StartCredits("LogoMenu");
			}
		}
	}

	/// <summary>
	/// Resets to one player, stops the music and returns to the intro.
	/// </summary>
	public override bool ClickBack(int player)
	{
		if (base.InputDenied(player))
		{
			return false;
		}
		if (this.main.gameData.players != 1)
		{
			mainMenu.ChangePlayerNumber(1);
		}
		this.snd.StopMusic();
		mainMenu.StartIntro();
		return true;
	}

	/// <summary>
	/// -1 marks an entry that is not in this menu.
	/// </summary>
	private int p1 = -1;

	private int p2 = -1;

	private int achievementsorpay = -1;

	private int options = -1;

	private int credits = -1;

	private int switchProfile = -1;

	private int exitGame = -1;

	private int back = -1;
}
