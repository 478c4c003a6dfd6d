/*
 * Opens the shogun end fight. The constructor freezes player movement, hands camera control to
 * objects, and either resumes at once with black bars and a continue healthbar, or fades in and
 * starts the shogun intro. FrameEvent forwards every frame to the shogun and, after StartShowName,
 * runs a timed sequence. That sequence fades in the boss healthbar, fills it while a boost sound
 * plays, and then starts the fight.
 */
using UnityEngine;

public class ShogunEndFightIntro {
    public ShogunEndFightIntro(Main inMain, ShogunEndFightSystem inSystem, bool inContinue){
        main = inMain;
        game = main.game;
        gfx = main.gfx;
        snd = main.snd;
        myRes = gfx.myRes;
        system = inSystem;
        shogun = system.shogun;
        
        game.SetMoveOK(false, true);
        
        game.objectMoveCam = true;
        game.ResetPlayersKeys();
        // A continue skips the fade and intro and goes straight to the continue healthbar.
        if (inContinue){
            main.GetBlackbars().ShowBars();
            shogun.StartBossContinueHealthbar();
            shogun.StartContinue(true);
        }else{
            main.GetBlackbars().FadeIn();
            main.GetFade().WaitFadeOut(120);
            shogun.StartIntro();
            shogun.StartBossHealthbar(true);
        }
        status = "intro";
        time = 0;
    }

    public void Kill(){
        system = null;
        shogun = null;
        main = null;
        game = null;
        gfx = null;
        snd = null;
    }

    public void FrameEvent(){
        shogun.FrameEvent();
        if (status == "showname"){
            DoShowName();
        }
    }

    public void StartShowName(){
        shogun.bountyName.StartMessage();
        status = "showname";
        time = 0;
    }

    private void DoShowName(){
        time ++;
        shogun.bountyName.FrameEvent();
        if (time == 50){
            shogun.enemyHealthbar.SetAlpha(0);
            shogun.enemyHealthbar.SetHealth(0, false);
        }
        // Alpha ramps over frames 51..60. For example, at time 55 it is (55 - 50) / 10 = 0.5.
        if (time > 50 && time < 61){
            shogun.enemyHealthbar.SetAlpha((time - 50) / 10f);
        }
        if (time == 60){
            shogun.StartHealthBoostSound();
        }
        if (time > 60 && time < 181){
            // The bar fills in steps every 5 frames from 65 to 180. For example, time 120 gives
            // 60/120 = 0.5, and time 180 gives a full bar.
            if ((time - 60) % 5 == 0){
                shogun.enemyHealthbar.SetPart((time - 60) / 120f, 20, false);
            }
        }
        // The boost sound stops four frames before the fill completes.
        if (time == 176){
            shogun.StopHealthBoostSound();
        }

        // After the bar is full, the fight proper begins and this sequence goes idle, so later
        // frames only forward to the shogun.
        if (time == 180){
            shogun.StartContinue(false);
            status = "idle";
        }
    }

    private Main main;
    private Game game;
    private Gfx gfx;
    private Snd snd;
    private int myRes;
    private ShogunEndFightSystem system;
    private ShogunEndFight shogun;
    private string status;
    private int time;
}
