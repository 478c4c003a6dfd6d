using UnityEngine;

/// <summary>
/// Boss intro of the Ringo road fight, run by RingoSystem once the players have passed the carts:
/// the camera follows Ringo, he honks, his name is shown and his health bar fills, then control,
/// the timer and player changes are handed back and RingoSystem.EndIntro starts the fight. A
/// continue skips to the hand-over with the bars already shown.
/// </summary>
public class RingoIntro
{
    private Main main;
    private Game game;
    private Gfx gfx;
    private Snd snd;

    private RingoSystem system;
    private RingoRoadRage ringo;

    private string status;
    private int time;
    private bool activated;

    public RingoIntro(Main inMain, RingoSystem inSystem, bool inContinue)
    {
        main = inMain;
        game = main.game;
        gfx = main.gfx;
        snd = main.snd;
        system = inSystem;
        ringo = system.ringoRoadRage;
        // Timer and player control stay off until the gameon phase ends.
        game.timerActive = false;
        game.SetMoveOK(false, true);
        game.ResetPlayersKeys();
        ringo.StartCamera();

        // On continue the cutscene is skipped; starting at -30 gives 140 extra frames before play
        // starts.
        if (inContinue)
        {
            main.GetBlackbars().ShowBars();
            ringo.StartBossContinueHealthbar();
            status = "gameon";
            time = -30;
            return;
        }

        main.GetBlackbars().FadeIn(null, 30);
        if (main.gameData.canSkipCutscenes) game.hud.skipButton.Enable();
        ringo.StartBossHealthbar(true);
        status = "intro";
        time = 0;
    }

    public void Kill()
    {
        system = null;
        ringo = null;
        main = null;
        game = null;
        gfx = null;
        snd = null;
    }

    public void FrameEvent()
    {
        ringo.DoMoveCam();

        // Skipping still grants checkpoint health and sets Ringo's checkpoint, as the normal path
        // does at the end of the name phase.
        if (status != "gameon" && main.gameData.canSkipCutscenes && game.hud.skipButton.FrameEvent(false))
        {
            game.CheckpointFullHealth();
            game.SetCheckpoint(ringo.checkpointId, true, true);

            main.GetFade().FadeOut(null, 40);
            ringo.StopHealthBoostSound();
            ringo.StartBossContinueHealthbar();

            status = "gameon";
            time = 0;
        }

        if (status == "intro") DoIntro();
        else if (status == "showname") DoShowName();
        else if (status == "gameon") DoGameOn();
    }

    private void DoIntro()
    {
        time++;

        if (time == 1)
        {
            ringo.SetAnim("honk", true);
            snd.PlayLevelGameSound("RingoHonk", ringo.x - game.GetPlayerCenterX());
        }

        if (time == 70)
        {
            ringo.SetAnim("idle");
            ringo.bountyName.StartMessage();
            status = "showname";
            time = 0;
        }
    }

    private void DoShowName()
    {
        time++;
        ringo.bountyName.FrameEvent();

        if (time == 50)
        {
            ringo.enemyHealthbar.SetAlpha(0);
            ringo.enemyHealthbar.SetHealth(0, false);
        }
        if (time > 50 && time < 61)
        {
            // Health bar fades in over 10 frames.
            ringo.enemyHealthbar.SetAlpha((time - 50) / 10f);
        }

        if (time == 60)
        {
            ringo.StartHealthBoostSound();
        }

        // Fills in 14 steps every 5 frames, from 5/70 at time 65 to 1.0 at 130.
        if (time > 60 && time <= 130 && (time - 60) % 5 == 0)
        {
            ringo.enemyHealthbar.SetPart((time - 60) / 70f, 20, true);
        }

        if (time == 130)
        {
            ringo.StopHealthBoostSound();
        }

        if (time == 140)
        {
            Activate();
        }
        if (time == 150)
        {
            game.hud.skipButton.Disable();
            game.CheckpointFullHealth();
            game.SetCheckpoint(ringo.checkpointId, true, true);

            status = "gameon";
            time = 0;
        }
    }

    private void DoGameOn()
    {
        time++;

        if (time == 1)
        {
            game.hud.HideKills();
            game.hud.skipButton.Disable();
        }

        // On continue or skip Ringo has not spoken yet.
        if (time == -10 || (time == 1 && !activated))
        {
            Activate();
        }

        if (time == 80)
        {
            main.GetBlackbars().FadeOut(null, 30);
            // With two players in arcade mode the boss name is faded out as well.
            if (main.gameData.gameMode == GameMode.Arcade && game.TwoActivePlayers()) ringo.bountyName.StartFadeOut();
        }
        if (time >= 80) ringo.bountyName.FrameEvent();

        if (time == 110)
        {
            ringo.bountyName.SetBossPos(false);
            ringo.enemyHealthbar.SetBossBarTop(false);

            game.SetMoveOK(true, true);
            game.timerActive = true;
            main.mainMenu.canChangePlayers = true;
            status = "done";
            // EndIntro comes last, after control is handed over.
            system.EndIntro();
        }
    }

    private void Activate()
    {
        activated = true;
        ringo.ActivateObject();
        ringo.PlayVoice("Intro2EnemyRingo", true, false, main.gameText.GetSubtitle("bounty3-5"));
    }
}
