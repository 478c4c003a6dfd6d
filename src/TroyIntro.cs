/*
 * Drives the Troy boss intro. "intro" walks the players in, then makes the boss appear and drink.
 * "showname" shows the name and fills the health bar. "gameon" walks the players back, hides the
 * boss, hands the camera to the boss, then enables play and calls troySystem.EndIntro. The camera
 * comes from camEaseX and camEaseY, which FrameEvent writes into game.camX and game.camY every
 * tick while objectMoveCam is true. A continue or the skip button goes through StartGameOn, which
 * places the camera from easings built at the target and enters "gameon".
 */
using UnityEngine;

public class TroyIntro
{
    private Main main;
    private Game game;
    private Gfx gfx;
    private Snd snd;
    private int myRes;

    private TroySystem troySystem;
    private TroyLawman troy;

    private string status;
    private int time;
    private float toCamX;
    private float toCamY;
    private Easing camEaseY;
    private Easing camEaseX;
    private Boing camBoingX;
    private Boing camBoingY;
    private Vector2 camPos;

    private const int introDelay = 360;
    private AudioClip introClip;
    private bool continued;
    private int camXTarget;
    private int camYTarget;

    public TroyIntro(Main inMain, TroySystem inTroySystem, bool inContinue)
    {
        main = inMain;
        game = main.game;
        gfx = main.gfx;
        snd = main.snd;
        myRes = gfx.myRes;
        troySystem = inTroySystem;
        troy = troySystem.troy;
        main.GetBlackbars().ShowBars();
        game.SetMoveOK(false, true);
        game.objectMoveCam = true;

        camBoingX = new Boing(0.2f, 0.9f);
        camBoingY = new Boing(0.4f, 0.8f);
        continued = inContinue;

        int camXStart = 0;
        int camYStart = 150;
        // Centres x = 556*myRes and y = 388 on screen. With myRes 1 and a screenWidth of 640, the
        // X target is 236.
        camXTarget = (556 * myRes) - gfx.screenWidth / 2;
        camYTarget = 388 - game.camHeight / 2;
        introClip = Resources.Load<AudioClip>("Audio/Music/TroyIntro");

        // Built with the target values; the continue path and StartGameOn read them without
        // calling Start.
        camEaseX = new Easing(camXTarget);
        camEaseY = new Easing(camYTarget);

        if (inContinue)
        {
            StartGameOn();
            return;
        }
        else
        {
            if (main.gameData.canSkipCutscenes) game.hud.skipButton.Enable();
        }
        status = "intro";
        time = 0;
        // The camera starts at (0,150); only the X easing is started, running to the target over
        // 300 ticks.
        game.camX = camXStart;
        game.camY = camYStart;
        
        camEaseX.Start(camXStart, camXTarget, 300, false, false, false);

       troy.StartBossHealthbar(true);
    }

    public void StartGameOn()
    {
        game.hud.HideKills();
        troy.StartBossContinueHealthbar();
        
        game.camX = camEaseX.FrameEvent();
        game.camY = camEaseY.FrameEvent();
        troy.enemy.SetVisible(true);
        troy.SetAnim("idle");
        status = "gameon";
        time = 0;
    }

    public void Kill()
    {
        troySystem = null;
        main = null;
        game = null;
        gfx = null;
        snd = null;
        introClip = null;
    }

    public void FrameEvent()
    {
        game.camX = camEaseX.FrameEvent();
        game.camY = camEaseY.FrameEvent();

        // A skip rebuilds both easings at the target and clears the walk flags goXO and goXBO set
        // in DoIntro.
        if (main.gameData.canSkipCutscenes && game.hud.skipButton.FrameEvent(false))
        {
            game.CheckpointFullHealth();
            game.SetCheckpoint(troy.checkpointId, true);

            camEaseX = new Easing(camXTarget);
            camEaseY = new Easing(camYTarget);
            game.goXO = 0;
            game.goXBO = 0;

            main.GetFade().FadeOut(null, 40);

            // Stops the health boost sound only if show-name was between its start at tick 60 and
            // its stop at tick 176.
            if (status == "showname" && time >= 60 && time < 176) troy.StopHealthBoostSound();

            StartGameOn();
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
            snd.PlayOneShotOnMusic(introClip);
            troy.StartRiot(0f);
            
            if (game.playerOnA) game.player.MoveToPoint((int)70, (int)288, 1);
            if (game.playerOnB) game.playerB.MoveToPoint((int)70, (int)256, 1);
        }

        // goXO and goXBO are set at ticks 30 and 60 and cleared once each player reaches its start
        // X. With two players that X is offset by 10, matching the points DoGameOn walks them to.
        if (time == 30) game.goXO = 1;
        if (time == 60) game.goXBO = 1;
        if(main.gameData.players == 2)
        {
            if (game.playerOnA && game.goXO == 1 && game.player.locX >= game.player.startX + 10) game.goXO = 0;
            if (game.playerOnB && game.goXBO == 1 && game.playerB.locX >= game.playerB.startX - 10) game.goXBO = 0;
        }
        else
        {
            if (game.playerOnA && game.goXO == 1 && game.player.locX >= game.player.startX) game.goXO = 0;
            if (game.playerOnB && game.goXBO == 1 && game.playerB.locX >= game.playerB.startX) game.goXBO = 0;
        }

        // Boss timeline, offset by introDelay (360): appear at 361, start drinking at 461, drink
        // at 511, player line at 631, show-name at 865.
        if(time == introDelay + 1)
        {
            troy.enemy.SetVisible(true);
            troy.SetAnim("appear");
            snd.PlayLevelGameSound("TroyHatchOpen", 0f);
        }

        if(time == introDelay + 101)
        {
            troy.SetAnim("startDrink");
        }

        if (time == introDelay + 151)
        {
            troy.SetAnim("drink");
        }

        if (time == introDelay + 271)
        {
            snd.PlayPlayerLevelClip(game.player, "CutScenes", true, true, true, "Troy1", main.gameText.GetSubtitle("bounty1-5" + main.gameData.player1Character));
        }

        // Returning here skips the drinking voice and the riot volume on this frame, and time
        // restarts at 0 for show-name.
        if (time == introDelay + 505)
        {
            status = "showname";
            troy.bountyName.StartMessage();
            time = 0;
            return;
        }
        
        // The drinking voice plays every 50 ticks from 511 (511, 561, ...) until show-name starts
        // at 865.
        if (time >= (introDelay + 151) && (time - (introDelay + 151)) % 50 == 0)
        {
            troy.PlayVoice("TroyDrinking");
        }

        // Riot volume fades in over the first 30 ticks, so tick 15 gives 0.5.
        if (time < 31) troy.riot.volume = time / 30f;
    }

    private void DoShowName()
    {
        time++;
        troy.bountyName.FrameEvent();

        if(time == 50)
        {
            troy.enemyHealthbar.SetAlpha(0);
            troy.enemyHealthbar.SetHealth(0, false);
        }
        if (time > 50 && time < 61)
        {
            troy.enemyHealthbar.SetAlpha((time - 50) / 10f);
        }

        if (time == 60) troy.StartHealthBoostSound();

        if (time == 70) troy.SetAnim("stopDrink");
        if (time == 110)
        {
            troy.ActivateObject();
            troy.SetAnim("idle");
            troy.PlayVoice("IntroEnemyTroyLawman", true, false, main.gameText.GetSubtitle("bounty1-5"));
        }
        // Every 5 ticks from 65 to 180 the bar fills to (time-60)/120, so tick 120 gives 0.5 and
        // tick 180 gives 1. The boost sound stops at 176, just before the last step.
        if (time > 60 && time < 181 && (time - 60) % 5 == 0)
        {
            troy.enemyHealthbar.SetPart((time - 60) / 120f, 20, false);
        }
        if (time == 176) troy.StopHealthBoostSound();

        // After the boss's line at 110, the intro waits until 338 before entering "gameon".
        if (time == 338)
        {
            game.hud.skipButton.Disable();
            game.CheckpointFullHealth();
            game.SetCheckpoint(troy.checkpointId, true);

            status = "gameon";
            time = 0;
        }
    }

    private void DoGameOn()
    {
        time++;

        game.camX = camEaseX.FrameEvent();
        game.camY = camEaseY.FrameEvent();

        if (time == 1)
        {
            game.hud.HideKills();
            snd.PlayLevelGameSound("TroyHatchClose", 0.8f, 1f);

            if(main.gameData.players == 2)
            {
                if (game.playerOnA) game.player.MoveToPoint(game.player.startX + 10, game.player.startY, 1);
                if (game.playerOnB) game.playerB.MoveToPoint(game.playerB.startX - 10, game.playerB.startY, 1);
            }
            else
            {
                if (game.playerOnA) game.player.MoveToPoint(game.player.startX, game.player.startY, 1);
                if (game.playerOnB) game.playerB.MoveToPoint(game.playerB.startX, game.playerB.startY, 1);
            }
        }

        if (time == 11)
        {
            troy.SetAnim("disappear");
        }

        if (time == 60 || time == 98) troy.StartEngineLoop();

        // Runs after the tick-110 block in time, even though it is written above it.
        if(time == 120)
        {
            troy.SetMechSprite(24);
            troy.enemy.SetVisible(false);
        }

        // At 110 the camera eases from where it is to the boss's camera position over 90 ticks.
        // After that, the end value follows the boss each tick.
        if(time == 110)
        {
            camPos = troy.GetPublicCamPos(true);
            camEaseX.Start((int)game.camX, (int)camPos.x, 90, false, false, false);
            camEaseY.Start((int)game.camY, (int)camPos.y, 90, false, false, false);
        }
        if (time > 110)
        {
            camPos = troy.GetPublicCamPos(false);
            camEaseX.UpdateEndValue(camPos.x);
            camEaseY.UpdateEndValue(camPos.y);
        }

        // Music starts only on a fresh intro. On a continue, the riot sound restarts at the end of
        // this method instead.
        if (time == 90 && !continued)
            snd.StartGameMusicFromAddress("Audio/Music/TroyLawman", 1, true, false, 0);

        if (time == 190)
        {
            main.GetBlackbars().FadeOut(null, 30);
            if (main.gameData.gameMode == GameMode.Arcade && game.TwoActivePlayers()) troy.bountyName.StartFadeOut();
        }
        if (time >= 190) troy.bountyName.FrameEvent();

        // Play is enabled 30 ticks after the bars begin fading at 190.
        if (time == 220)
        {
            troy.bountyName.SetBossPos(false);
            troy.enemyHealthbar.SetBossBarTop(false);

            troy.SetCanBeHurt(true);
            game.SetMoveOK(true, true);
            game.objectMoveCam = false;
            game.timerActive = true;
            main.mainMenu.canChangePlayers = true;

            status = "done";
            troySystem.EndIntro();
        }

        // On a continue the riot restarts at volume 0 and fades in over ticks 1 to 29.
        if (continued)
        {
            if (time == 1) troy.StartRiot(0f);
            if (time < 30) troy.riot.volume = time / 30f;
        }
    }

    private void BounceCam(float inX, float inY)
    {
        camBoingX.Start(inX);
        camBoingY.Start(inY);
    }
}
