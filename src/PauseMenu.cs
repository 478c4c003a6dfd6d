/*
 * In-game pause screen: an outlined menu with resume, optional change-character, join or kick
 * player 2, options, optional restart and cheat entries and quit, plus a row of trophy icons with
 * counters for kills, deaths and stash. Init sets layout fields and labels, calls base.Init, then
 * adds the trophies, mutes sound and opens the page to any player. A choice resumes, opens a
 * submenu or asks a yes/no question whose answer returns through AnswerQuestion. Kill unmutes
 * music and removes the trophies before the base teardown.
 */
using UnityEngine;
public class PauseMenu : MenuPage
{

    /// <summary>
    /// Set in Init when player changes are not allowed or the stored game status is not "play"; the
    /// entry is then dimmed and does nothing.
    /// </summary>
    private bool lockChangePlayer = false;

    private int resume = -1;
    private int changeChar = -1;
    private int changePlayer = -1;
    private int option = -1;
    private int restart = -1;
    private int devMenu = -1;
    private int cheatMenu = -1;
    private int quit = -1;

    /// <summary>
    /// Six sprites: an icon and a counter each for kills, survival and stash, in that order.
    /// </summary>
    private SpriteObject[] trophies;

    public int GetChangePlayerButton()
    {
        return changePlayer;
    }

    public override void Init(Main inMain)
    {
        menuId = "PauseMenu";
        // Raises every layer of this page by 100; the larger top gap spaces the entries below the
        // trophy row placed at headline.y + 31.
        orderOffset += 100;
        menuSelectionTopSeperation = 39;
        outlineEnabled = true;

        headlineString = inMain.gameText.GetString("gamePaused");

        int count = 0;

        // Arcade mode leaves out change character, restart and cheats; in arcade the indexes are
        // resume 0, change player 1, options 2, quit 3.
        resume = count++;
        if (inMain.gameData.gameMode != GameMode.Arcade)
        {
            changeChar = count++;
        }
        changePlayer = count++;
        option = count++;
        if (inMain.gameData.gameMode != GameMode.Arcade)
        {
            restart = count++;
        }
        if (inMain.gameData.CheatAllowed && inMain.gameData.gameMode != GameMode.Arcade)
        {
            cheatMenu = count++;
        }
        quit = count++;

        se = new string[count];

        if (resume != -1)
        {
            se[resume] = inMain.gameText.GetString("resume");
        }
        if (changeChar != -1)
        {
            se[changeChar] = inMain.gameText.GetString("changeCharacter");
        }
        if (changePlayer != -1)
        {
            // The label reads kick when two players are in and join otherwise.
            se[changePlayer] = (inMain.gameData.players == 2) ? inMain.gameText.GetString("kickPlayer2") : inMain.gameText.GetString("joinPlayer2");
        }
        if (option != -1)
        {
            se[option] = inMain.gameText.GetString("options");
        }
        if (restart != -1)
        {
            se[restart] = inMain.gameText.GetString("restart");
        }
        if (devMenu != -1)
        {
            se[devMenu] = "developer menu";
        }
        if (cheatMenu != -1)
        {
            se[cheatMenu] = inMain.gameText.GetString("cheatMenu");
        }
        if (quit != -1)
        {
            se[quit] = inMain.gameText.GetString("quit");
        }

        base.Init(inMain);

        // Runs after base.Init, which sets mainMenu and builds the selectionObjects used here.
        lockChangePlayer = !mainMenu.canChangePlayers || main.mainMenu.storedGameStatus != "play";
        if (lockChangePlayer && changePlayer != -1)
        {
            selectionObjects[changePlayer].SetAlpha(0.5f);
        }

        int orderBase = 40 + orderOffset;
        // Trophies start 64 left of the grid's leftmost column centre, which is -64 with one
        // column.
        int offX = -(menuSeperationWidth * (menuWidth - 1) / 2) - 64;

        // Stash counts the true entries in stashTaken; three or more earn that trophy, and zero
        // deaths earn the survival one.
        int totalKills = main.game.player1Kills;
        int totalKills2 = main.game.player2Kills;
        int deaths = main.game.deaths;
        int stash = 0;
        for (int i = 0; i < main.game.stashTaken.Length; i++)
        {
            if (main.game.stashTaken[i]) stash++;
        }
        bool stashReceived = false;
        if (stash >= 3)
        {
            stashReceived = true;
        }
        bool deathReceived = false;
        if (deaths < 1)
        {
            deathReceived = true;
        }

        trophies = new SpriteObject[6];
        trophies[0] = new SpriteObject(main, "KillTrophy", mainMenu.hudSprites[main.game.killsComplete ? 163 : 160],
            offX, (int)headline.y + 31, content.transform, "Menu", orderBase);
        // Combined kills are capped at killsNeeded and zero-padded, so 7 of 20 shows 07/20 and 25
        // of 20 shows 20/20.
        trophies[1] = new SpriteObject(main, "KillCounter",
            gfx.GetSmallTextSprite((Mathf.Min(totalKills + totalKills2, main.game.killsNeeded).ToString("00") + "/" + main.game.killsNeeded.ToString("00")), main.game.killsComplete ? 1 : 0),
            offX + 11, (int)headline.y + 34, content.transform, "Menu", orderBase);
        trophies[2] = new SpriteObject(main, "SurvivalTrophy", mainMenu.hudSprites[deathReceived ? 164 : 161],
            offX + 53, (int)headline.y + 31, content.transform, "Menu", orderBase);
        trophies[3] = new SpriteObject(main, "SurvivalCounter",
            gfx.GetSmallTextSprite(deaths.ToString(), deathReceived ? 1 : 7),
            offX + 67, (int)headline.y + 34, content.transform, "Menu", orderBase);
        trophies[4] = new SpriteObject(main, "StashTrophy", mainMenu.hudSprites[stashReceived ? 165 : 162],
            offX + 94, (int)headline.y + 31, content.transform, "Menu", orderBase);
        trophies[5] = new SpriteObject(main, "StashCounter",
            gfx.GetSmallTextSprite(stash.ToString() + "/3", stashReceived ? 1 : 0),
            offX + 106, (int)headline.y + 34, content.transform, "Menu", orderBase);

        // Effects and music are muted while paused, and controller 0 lets any player drive the
        // menu.
        main.snd.SetMuteEffects(true);
        main.snd.SetMuteMusic(true);
        controller = 0;

        // An active skip button is disabled and flagged to return on resume, and the skull is
        // shown.
        if (main.game != null && main.game.hud.skipButton.GetEnabled())
        {
            main.game.hud.skipButton.Disable();
            mainMenu.activateSkipOnResume = true;
            if (main.mainMenu.selectorSkull != null)
            {
                main.mainMenu.selectorSkull.SetActive(true);
            }
        }
    }

    public override void Update(bool inUpdateControls)
    {
        // time counts Update calls; ClickBack ignores back while it equals 1.
        time++;
        base.Update(inUpdateControls);
    }

    public override void SetVisible(bool inVisible)
    {
        // trophies is created in Init, so SetVisible expects Init to have run.
        for (int i = 0; i < trophies.Length; i++)
        {
            trophies[i].SetVisible(inVisible);
        }
        base.SetVisible(inVisible);
    }

    public override bool ClickStart(int player, int button)
    {
        if (InputDenied(player) || button != 0)
        {
            return false;
        }

        if (sf == resume)
        {
            Resume();
            return true;
        }

        if (sf == changeChar)
        {
            // The callback id "ChangeCharacter" is matched in AnswerQuestion.
            mainMenu.DisplayQuestion("ChangeCharacter", 
                main.gameText.GetString("changeCharacterQuestion"),
                new string[] { main.gameText.GetString("levelWillRestart") },
                1,
                "yes", "no");
            return true;
        }

        // When locked, the press is still consumed but nothing happens; otherwise two players
        // prompt a leave question and one player prompts a join question.
        if (sf == changePlayer)
        {
            if (!lockChangePlayer)
            {
                if (main.gameData.players == 2)
                {
                    mainMenu.QuestionLeave(false);
                }
                else
                {
                    mainMenu.QuestionJoin();
                }
            }
            return true;
        }

        if (sf == option)
        {
            mainMenu.AddSubMenu(new SubOptionMenu(), true);
            return true;
        }

        if (sf == restart)
        {
            mainMenu.DisplayQuestion("RestartLevel", main.gameText.GetString("restartLevelMessage"), null, 1, "yes", "no");
            return true;
        }

        if (sf == devMenu)
        {
            mainMenu.AddSubMenu(new DebugMenu(), true);
            return true;
        }

        if (sf == cheatMenu)
        {
            mainMenu.AddSubMenu(new CheatMenu(), true);
            return true;
        }

        if (sf == quit)
        {
            mainMenu.AddSubMenu(new AbandonGameMenu(), true);
            return true;
        }
        
        return false;
    }

    public override bool ClickBack(int player)
    {
        if (InputDenied(player) || time == 1)
        {
            return false;
        }

        Resume();
        return true;
    }

    public override void AnswerQuestion(string inCallback, bool inAnswer)
    {
        // Only a yes answer acts.
        if (!inAnswer)
        {
            return;
        }

        if (inCallback == "ChangeCharacter")
        {
            // Changing character sets the map status to level, ends the level through
            // ContinueLevelComplete when a game exists, and opens the character chooser with this
            // page's id.
            main.gameData.SetMapStatus("level");

            if (main.game != null)
            {
                main.game.ContinueLevelComplete(true);
            }
            mainMenu.StartChoosePlayerMenu(menuId);
        }
        if (inCallback == "RestartLevel")
        {
            RestartLevel();
        }
    }

    public void RestartLevel()
    {
        main.GetBlackbars().HideBars();
        // main is kept in a local so the calls after Resume do not rely on this page's main field,
        // which Kill sets to null.
        Main hidden = main;
        Resume();
        hidden.snd.StopWeaponLoops();
        hidden.game.ClickRestartLevel();
    }

    public override void Kill()
    {
        // Music is unmuted and the trophies removed before base.Kill, which nulls main.
        main.snd.SetMuteMusic(false);
        if (trophies != null)
        {
            for (int i = 0; i < trophies.Length; i++)
            {
                trophies[i].Kill();
            }
            trophies = null;
        }

        base.Kill();
    }

}
