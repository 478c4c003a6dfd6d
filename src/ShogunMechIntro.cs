/*
 * Runs the shogun mech boss intro as a timeline that FrameEvent ticks, keyed by status. During
 * "intro" each frame goes to the shogun. StartShowName, called from outside, shows the name and
 * fills the health bar. "gameon" then counts up to release player control, start the music and
 * call system.EndIntro. A continue or SkipIntro jumps straight to "gameon" at -30, so the shogun's
 * voice line fires at -10. The skip button instead enters "gameon" at 0 and passes that point.
 * Movement and the timer stay off until tick 140 of "gameon".
 */
using UnityEngine;

public class ShogunMechIntro
{
    private Main main;
    private Game game;
    private Gfx gfx;
    private Snd snd;
    private int myRes;

    private EnemyShogunMechSystem system;
    private ShogunMech shogun;

    private string status;
    private int time;

    public ShogunMechIntro(Main inMain, EnemyShogunMechSystem inSystem, bool inContinue)
    {
        main = inMain;
        game = main.game;
        gfx = main.gfx;
        snd = main.snd;
        myRes = gfx.myRes;
        system = inSystem;
        shogun = system.shogun;
        game.timerActive = false;
        game.SetMoveOK(false, true);
        game.ResetPlayersKeys();

        // The continue path shows the bars at once and returns before StartBossHealthbar, using
        // the continue health bar instead.
        if (inContinue)
        {
            main.GetBlackbars().ShowBars();
            shogun.StartBossContinueHealthbar();
            shogun.enemy.SetLayer("Enemies2");
            status = "gameon";
            time = -30;
            
            return;
        }
        else
        {
            main.GetBlackbars().FadeIn(null, 30);
            shogun.StartIntro();
            if (main.gameData.canSkipCutscenes) game.hud.skipButton.Enable();
        }
        status = "intro";
        time = 0;

        system.shogun.StartBossHealthbar(true);
    }

    public void Kill()
    {
        system = null;
        main = null;
        game = null;
        gfx = null;
        snd = null;
    }

    public void FrameEvent()
    {
        // The skip is checked before dispatch, so DoGameOn runs in the same frame with time
        // becoming 1. The checkpoint and player data are stored just as at tick 150 of the normal
        // path.
        if (main.gameData.canSkipCutscenes && game.hud.skipButton.FrameEvent(false))
        {
            game.CheckpointFullHealth();
            game.StorePlayersData(true, true);

            main.GetFade().FadeOut(null, 40);

            status = "gameon";
            time = 0;
            shogun.StartSkipIntro();
        }

        if (status == "intro") DoIntro();
        else if (status == "showname") DoShowName();
        else if (status == "gameon") DoGameOn();
    }

    private void DoIntro()
    {
        shogun.FrameEvent();
    }

    public void StartShowName()
    {
        shogun.bountyName.StartMessage();
        status = "showname";
        time = 0;
    }

    private void DoShowName()
    {
        time++;
        shogun.bountyName.FrameEvent();

        if (time == 50)
        {
            shogun.enemyHealthbar.SetAlpha(0);
            shogun.enemyHealthbar.SetHealth(0, false);
        }
        // Alpha fades in over ticks 51 to 60 as (time-50)/10, so tick 55 gives 0.5.
        if (time > 50 && time < 61)
        {
            shogun.enemyHealthbar.SetAlpha((time - 50) / 10f);
        }

        if (time == 60)
        {
            shogun.StartHealthBoostSound();
        }

        // Every 5 ticks from 65 to 130 the bar fills to (time-60)/70, so tick 95 gives 0.5 and
        // tick 130 gives 1.
        if (time > 60 && time <= 130 && (time - 60) % 5 == 0)
        {
            shogun.enemyHealthbar.SetPart((time - 60) / 70f, 20, false);
        }

        if (time == 140)
        {
            shogun.ActivateObject();
            shogun.PlayVoice("Comment1EnemyShogunMech", false, true, main.gameText.GetSubtitle("bounty4-5_1b"));
        }
        if (time == 150)
        {
            game.hud.skipButton.Disable();
            game.CheckpointFullHealth();
            game.StorePlayersData(true, true);

            status = "gameon";
            time = 0;
        }
    }

    private void DoGameOn()
    {
        time++;

        if(time == 1)
        {
            game.hud.HideKills();
        }

        // Reached only when "gameon" began at a negative time (continue or SkipIntro at -30),
        // because the skip button starts at 0.
        if(time == -10)
        {
            shogun.ActivateObject();
            shogun.PlayVoice("Comment1EnemyShogunMech", false, true, main.gameText.GetSubtitle("bounty4-5_1b"));
        }

        if (time == 110)
        {
            snd.PlayLevelGameSound("ShogunJetTakeOff", shogun.x - game.GetPlayerCenterX());

            main.GetBlackbars().FadeOut(null, 30);
            if (main.gameData.gameMode == GameMode.Arcade && game.TwoActivePlayers()) shogun.bountyName.StartFadeOut();
        }
        // bountyName keeps ticking from 110 on, so a fade-out started there can play.
        if (time >= 110) shogun.bountyName.FrameEvent();

        if (time == 140)
        {
            shogun.bountyName.SetBossPos(false);
            shogun.enemyHealthbar.SetBossBarTop(false);

            snd.StartGameMusicFromAddress("Audio/Music/Shogun", 1, true, false, 0);
            snd.playingBountyMusic = true;
            game.SetMoveOK(true, true);
            game.timerActive = true;
            main.mainMenu.canChangePlayers = true;
            shogun.StartPlay();
            // "done" matches no branch in FrameEvent, so from here only the skip check runs.
            status = "done";
            system.EndIntro();
        }
    }

    /// <summary>
    /// Performs the same setup as the continue branch of the constructor.
    /// </summary>
    public void SkipIntro()
    {
        main.GetBlackbars().ShowBars();
        shogun.StartBossContinueHealthbar();
        shogun.enemy.SetLayer("Enemies2");
        status = "gameon";
        time = -30;
    }
}
