/// <summary>
/// Builds the pause menu with row indices handed out in order, leaving rows that do not apply at
/// -1, and ClickStart matches the selected index sf against them to open the chosen action. Back,
/// the resume row and a confirmed quit question all call Resume, and a change in player count
/// rewrites only the join or kick label.
/// </summary>
public class MapPauseMenu:MenuPage
{
	private int resume = -1;
	private int changeChar = -1;
	private int changePlayer = -1;
	private int option = -1;
	private int devMenu = -1;
	private int cheatMenu = -1;
	private int quit = -1;

	public override void Init(Main inMain){
		menuId = "MapPauseMenu";
		outlineEnabled = true;
		headlineString = inMain.gameText.GetString("gamePaused");

		// Example: Arcade without cheats gives resume 0, changePlayer 1, option 2 and quit 3, so
		// se holds 4 entries.
		int i = 0;
		resume = i++;
		if(inMain.gameData.gameMode != GameMode.Arcade){
			changeChar = i++;
		}
		changePlayer = i++;
		option = i++;
		if(inMain.gameData.CheatAllowed){
			cheatMenu = i++;
		}
		quit = i++;

		se = new string[i];

		if(resume != -1){
			se[resume] = inMain.gameText.GetString("resume");
		}

		if(changeChar != -1){
			se[changeChar] = inMain.gameText.GetString("changeCharacter");
		}
		
		if(changePlayer != -1){
			// Label depends on the current player count: kick when two play, join otherwise.
			se[changePlayer] = (inMain.gameData.players == 2 ? inMain.gameText.GetString("kickPlayer2") : inMain.gameText.GetString("joinPlayer2"));
		}
		
		if(option != -1){
			se[option] = inMain.gameText.GetString("options");
		}

		if(devMenu != -1){
			se[devMenu] = "developer menu";
		}

		if(cheatMenu != -1){ se[cheatMenu] = inMain.gameText.GetString("cheatMenu"); }
		
		if(quit != -1){
			se[quit] = inMain.gameText.GetString("quit");
		}
		
		base.Init(inMain);
	}

	public override bool ClickStart(int player, int button){
		if(InputDenied(player))
			return false;
		// Only button 0 activates a row.
		if(button != 0)
			return false;

		if(sf == resume){
			ClickBack(player);

		}else if(sf == changeChar){
			mainMenu.StartChoosePlayerMenu("ComputerMap");

		}else if(sf == changePlayer){
			if(main.gameData.players == 2){
				mainMenu.QuestionLeave(false);
			}else{
				mainMenu.QuestionJoin();
			}
			
		}else if(sf == option){
			mainMenu.AddSubMenu(new SubOptionMenu(), true);

		}else if(sf == devMenu){
			mainMenu.AddSubMenu(new DebugMenu(), true);

		}else if(sf == cheatMenu){
			mainMenu.AddSubMenu(new CheatMenu(), true);

		}else if(sf == quit){
			// A yes to "ToMenu" is handled in AnswerQuestion, which calls Resume.
			main.mainMenu.DisplayQuestion("ToMenu", main.gameText.GetString("exitMapMessage"), null, 1, "yes", "no");

		}else{
			return false;
		}

		return true;
	}
	
	public override bool ClickBack(int player){
		if(InputDenied(player))
			return false;
		Resume();
		return true;
	}

	public override bool ChangedPlayerNumber(){
		// The join or kick row sits at changePlayer, which shifts when changeChar is absent in
		// Arcade mode.
		se[changePlayer] = (main.gameData.players == 2 ? main.gameText.GetString("kickPlayer2") : main.gameText.GetString("joinPlayer2"));
		UpdateSelection(changePlayer);
		return false;
	}

	public override void AnswerQuestion(string inCallback, bool inAnswer){
		if(inCallback == "ToMenu" && inAnswer){
			Resume();
		}
	}

	public override void Kill(){
		// Paused music is resumed before the base teardown.
		snd.ResumeMusic();

		base.Kill();
	}
}
