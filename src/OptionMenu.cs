/// <summary>
/// Options screen whose entries open audio, game and controls submenus, plus video and language
/// when constructed expanded, with a final back entry that returns to the start menu. Init gives
/// each present entry a consecutive index and fills se and the headline before base.Init builds the
/// layout, and ClickStart maps the selected index back to its action.
/// </summary>
public class OptionMenu : MenuPage
{

    private int audio = -1;
    private int video = -1;
    private int game = -1;
    private int switchcontrols = -1;
    private int controls = -1;
    private int manuvers = -1;
    private int language = -1;

    private readonly bool expanded;

    public OptionMenu(bool inExpanded = false)
    {
        expanded = inExpanded;
    }

    public override void Init(Main inMain)
    {
        menuId = "OptionMenu";

        headlineString = inMain.gameText.GetString("options");

        // Each present entry takes the next index, and absent ones stay -1 and match no selection.
        // Not expanded, the indexes are audio 0, game 1, controls 2; expanded, they are audio 0,
        // video 1, game 2, controls 3, language 4.
        int count = 0;
        audio = count++;
        if (expanded)
        {
            video = count++;
        }
        game = count++;
        controls = count++;
        if (expanded)
        {
            language = count++;
        }

        // One extra slot holds back, which is always the last entry.
        se = new string[count + 1];
        if (audio >= 0)
        {
            se[audio] = inMain.gameText.GetString("audio");
        }
        if (video >= 0)
        {
            se[video] = inMain.gameText.GetString("video");
        }
        if (game >= 0)
        {
            se[game] = inMain.gameText.GetString("game");
        }
        if (switchcontrols >= 0)
        {
            se[switchcontrols] = inMain.gameText.GetString("switchcontrols");
        }
        if (controls >= 0)
        {
            se[controls] = inMain.gameText.GetString("controls");
        }
        if (manuvers >= 0)
        {
            se[manuvers] = inMain.gameText.GetString("maneuvers");
        }
        if (language >= 0)
        {
            se[language] = inMain.gameText.GetString("language");
        }
        
        se[se.Length - 1] = inMain.gameText.GetString("back");

        // base.Init reads se and headlineString, so it must run after both are set.
        base.Init(inMain);
    }

    public override bool ClickStart(int player, int button)
    {
        if (InputDenied(player) || button != 0)
        {
            return false;
        }

        if (sf == audio)
        {
            mainMenu.AddSubMenu(new AudioMenu(), true);
            return true;
        }

        if (sf == video)
        {
            mainMenu.AddSubMenu(new VideoMenu(), true);
            return true;
        }

        if (sf == game)
        {
            mainMenu.AddSubMenu(new GameMenu(), true);
            return true;
        }

        if (sf == switchcontrols)
        {
            return false;
        }

        if (sf == controls)
        {
            mainMenu.AddSubMenu(new ControlsMenu(), true);
            return true;
        }

        if (sf == manuvers)
        {
            mainMenu.AddSubMenu(new ManeuversMenu(true), true);
            return false;
        }

        if (sf == language)
        {
            mainMenu.AddSubMenu(new LanguageMenu(), true);
            return true;
        }

        // Any index not matched above, which is the back entry, behaves like back.
        ClickBack(player);
        return true;
    }

    public override bool ClickBack(int player)
    {
        if (InputDenied(player))
        {
            return false;
        }
        // Back opens the start menu.
        mainMenu.StartStartMenu();
        return true;
    }

}
