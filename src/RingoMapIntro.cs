/*
 * Runs a scripted level cutscene as a state machine driven once per frame by FrameEvent, with the
 * string status choosing the stage and time counting frames since the stage began. In the "wait"
 * stage, music fades as a player nears the trigger, two idle enemies loop their animation, and
 * CheckActivate is polled. Crossing the trigger registers the object as a move object, so
 * CheckMoveObject keeps players on the cart floor. The normal path then goes intro, talk,
 * explosion and outro, while arcade mode goes intro, then a shorter "arcade" stage with no
 * dialogue and no skip. Both paths end in Finish, which restores control and camera and sends the
 * game to the boss.
 */
using UnityEngine;

public class RingoMapIntro : CineMaticBase {
    private Sprite[] frames;

    private Sprite[] framesAug;

    private Sprite[] framesShotgun;

    private SpriteObject ringo;

    private SpriteObject cart;

    private SpriteObject[] enemies;

    private SpriteObject[] wheels;

    private Easing ease;

    private Emoticon emoticon;

    private int talkIndex;

    private int talkTimer;

    /// <summary>
    /// World x that either active player must reach for CheckActivate to start the intro; it
    /// matches the x that player A is placed at when the intro begins.
    /// </summary>
    private int activateX = 7640;

    /// <summary>
    /// Frame counter for Ringo's looping sprite animations; each loop resets it to 0, so the next
    /// frame counts as frame 1 again.
    /// </summary>
    private int animationTime;

    /// <summary>
    /// Selects Ringo's loop in FrameEvent: "idle", "walk" (which also moves him right), or "none",
    /// which stops his scripted animation so the explosion stage can set his frames directly.
    /// </summary>
    private string animationName = "idle";

    /// <summary>
    /// Wheel animation phase, kept in the range [0, 20) by the outro and advanced by the cart's
    /// speed each frame.
    /// </summary>
    private float wheelTime;

    /// <summary>
    /// Arcade mode skips the dialogue, disables the skip button and plays the shorter "arcade"
    /// stage.
    /// </summary>
    private bool arcade;

    private int targetX;

    private int targetY;

    public RingoMapIntro(Main inMain) : base(inMain) {
        frames = gfx.GetLevelGfx("LevelObjects/Anims/level_3-5");
        framesAug = gfx.GetLevelGfx("Enemies/Enemy13");
        framesShotgun = gfx.GetLevelGfx("Enemies/Enemy3_3");
        status = "wait";
        arcade = main.gameData.gameMode == GameMode.Arcade;
        // Loads three Ringo voice clips, RingoComment1 to RingoComment3, which the talk and
        // explosion stages play in turn.
        for (int a = 1; a <= 3; a++) {
            snd.AddLevelClip("RingoComment" + a, "Audio/Voices/EnemyRingo/IntroB" + a);
        }
        snd.AddLevelClip("P1_RingoIntro", "Audio/Player/" + main.gameData.player1Character + "/Comments/Cutscenes/Ringo1");
        // The second player's clip is only loaded here for a two-player game; ChangedPlayerNumber
        // loads it if a second player joins later.
        if (main.gameData.players == 2) {
            snd.AddLevelClip("P2_RingoIntro", "Audio/Player/" + main.gameData.player2Character + "/Comments/Cutscenes/Ringo1");
        }
        ringo = new SpriteObject(main, "Ringo", frames[9], 7963, 320, null, "Enemies2", -101);
        cart = new SpriteObject(main, "Cart", frames[30], 7776, 384, null, "Level", 0);
        // Camera targets for the intro ease. The x value is offset from world x 7888 (scaled by
        // myRes) by half the screen width, and the y value is offset from 265 by half the camera
        // height.
        targetX = 7888 * gfx.myRes - gfx.screenWidth / 2;
        targetY = 265 - os.camHeight / 2;
        ease = new Easing(0f);
        camEaseX = new Easing(0f);
        camEaseY = new Easing(0f);
        // Speech bubble with Ringo's portrait, used to show subtitles over his sprite while each
        // of his clips plays.
        emoticon = new Emoticon(main, os.hud.GetPortrait("Ringo"), 2);
        enemies = new SpriteObject[2];
        enemies[0] = new SpriteObject(main, "EnemyAug", framesAug[22], 7840, 320, null, "Enemies2");
        enemies[1] = new SpriteObject(main, "EnemyShotgun", framesShotgun[14], 7900, 320, null, "Enemies2");
        wheels = new SpriteObject[6];
        // Wheels are children of the cart's transform, so they follow the cart as it drives off.
        // Their x offsets are 61, 117, 173, 229, then 318 and 374, because indexes above 3 get an
        // extra 33.
        for (int a = 0; a < wheels.Length; a++) {
            wheels[a] = new SpriteObject(main, "CartWheel", null, 61 + a * 56 + (a > 3 ? 33 : 0), 0, cart.GetTransform(), "Level", 1);
        }
    }

    public override void ChangedPlayerNumber(int inCount) {
        if (inCount == 2) {
            snd.AddLevelClip("P2_RingoIntro", "Audio/Player/" + main.gameData.player2Character + "/Comments/Cutscenes/Ringo1");
        }
    }

    protected void IntroStartBountyFound() {
        snd.StopMusic();
        snd.PlayMusicIntroPart("RingoIntro1");
    }

    /// <summary>
    /// Kills every sprite and the emoticon and clears the references, then marks the object as
    /// killed. isOK is set false after base.Kill, so FrameEvent reports false from then on.
    /// </summary>
    public override void Kill() {
        if (emoticon != null) {
            emoticon.Kill();
            emoticon = null;
        }
        if (wheels != null) {
            for (int a = 0; a < wheels.Length; a++) {
                if (wheels[a] != null) {
                    wheels[a].Kill();
                }
            }
            wheels = null;
        }
        if (enemies != null) {
            for (int a = 0; a < enemies.Length; a++) {
                if (enemies[a] != null) {
                    enemies[a].Kill();
                }
            }
            enemies = null;
        }
        frames = null;
        ringo.Kill();
        ringo = null;
        cart.Kill();
        cart = null;
        status = "killed";
        base.Kill();
        isOK = false;
    }

    /// <summary>
    /// Advances one frame. The enemy and Ringo animations run in every stage except "wait", and the
    /// stage blocks below then run the scripted events for the current time value.
    /// </summary>
    public override bool FrameEvent() {
        time++;
        if (status == "wait") {
            // Music volume only changes while the closest player is past x 7300. At y 240 or above
            // it falls linearly from 1 at x 7408 to 0 at x 7600; for example, x 7504 gives 1 -
            // 96/192 = 0.5.
            Player closestPlayer = os.GetClosestPlayer(7600f, 240f);
            if (closestPlayer.locX > 7300f) {
                if (closestPlayer.locY <= 240f) {
                    if (closestPlayer.locX >= 7600f) {
                        snd.SetMusicVolume(0f);
                    } else if (closestPlayer.locX <= 7408f) {
                        snd.SetMusicVolume(1f);
                    } else {
                        snd.SetMusicVolume(1f - (closestPlayer.locX - 7408f) / 192f);
                    }
                } else {
                    snd.SetMusicVolume(1f);
                }
            }
            // Once a player reaches activateX, the stage becomes "intro" with time reset to 0.
            // Full volume is restored, and registering as a move object turns on the
            // CheckMoveObject floor.
            if (CheckActivate()) {
                status = "intro";
                time = 0;
                os.AddMoveObject(this);
                snd.SetMusicVolume(1f);
                if (arcade) {
                    os.hud.skipButton.Disable();
                }
            } else {
                // Idle loops while waiting. The first enemy runs frames 22, 23, 24, 25, 24, 23,
                // each held for 10 frames of a 60-frame cycle. The second runs frames 22 to 25,
                // each held for 16 frames of a 65-frame cycle.
                switch (time % 60) {
                case 1:
                    enemies[0].SetSprite(framesAug[22]);
                    break;
                case 11:
                    enemies[0].SetSprite(framesAug[23]);
                    break;
                case 21:
                    enemies[0].SetSprite(framesAug[24]);
                    break;
                case 31:
                    enemies[0].SetSprite(framesAug[25]);
                    break;
                case 41:
                    enemies[0].SetSprite(framesAug[24]);
                    break;
                case 51:
                    enemies[0].SetSprite(framesAug[23]);
                    break;
                }
                switch ((time + 0) % 65) {
                case 1:
                    enemies[1].SetSprite(framesShotgun[22]);
                    break;
                case 17:
                    enemies[1].SetSprite(framesShotgun[23]);
                    break;
                case 33:
                    enemies[1].SetSprite(framesShotgun[24]);
                    break;
                case 49:
                    enemies[1].SetSprite(framesShotgun[25]);
                    break;
                }
            }
            // The wait stage returns early, so base.FrameEvent does not run until the cutscene has
            // started.
            return isOK;
        } else {
            // Both enemies play a six-frame cycle every 35 frames, the second shifted by 4 frames
            // so they are out of step. Each also moves right every frame, by 0.75 and 0.8 pixels.
            switch (time % 35) {
            case 1:
                enemies[0].SetSprite(framesAug[0]);
                break;
            case 6:
                enemies[0].SetSprite(framesAug[1]);
                break;
            case 11:
                enemies[0].SetSprite(framesAug[2]);
                break;
            case 18:
                enemies[0].SetSprite(framesAug[3]);
                break;
            case 23:
                enemies[0].SetSprite(framesAug[4]);
                break;
            case 28:
                enemies[0].SetSprite(framesAug[5]);
                break;
            }
            enemies[0].SetPosX(enemies[0].x + 0.75f);
            switch ((time + 4) % 35) {
            case 1:
                enemies[1].SetSprite(framesShotgun[0]);
                break;
            case 6:
                enemies[1].SetSprite(framesShotgun[1]);
                break;
            case 11:
                enemies[1].SetSprite(framesShotgun[2]);
                break;
            case 18:
                enemies[1].SetSprite(framesShotgun[3]);
                break;
            case 23:
                enemies[1].SetSprite(framesShotgun[4]);
                break;
            case 28:
                enemies[1].SetSprite(framesShotgun[5]);
                break;
            }
            enemies[1].SetPosX(enemies[1].x + 0.8f);
            animationTime++;
            switch (animationName) {
            // Idle runs frames 9, 10, 11 and 12, holds 12 for 16 frames, then steps back through
            // 11 and 10. It restarts after frame 51.
            case "idle":
                switch (animationTime) {
                case 1:
                    ringo.SetSprite(frames[9]);
                    break;
                case 8:
                    ringo.SetSprite(frames[10]);
                    break;
                case 15:
                    ringo.SetSprite(frames[11]);
                    break;
                case 22:
                    ringo.SetSprite(frames[12]);
                    break;
                case 38:
                    ringo.SetSprite(frames[11]);
                    break;
                case 45:
                    ringo.SetSprite(frames[10]);
                    break;
                case 51:
                    animationTime = 0;
                    break;
                }
                break;
            // Walk plays frames 19 to 26 over a 65-frame loop with a pause after frame 22. Ringo
            // moves 0.7 pixels right on every frame of it.
            case "walk":
                if (animationTime <= 22) {
                    switch (animationTime) {
                    case 1:
                        ringo.SetSprite(frames[19]);
                        break;
                    case 8:
                        ringo.SetSprite(frames[20]);
                        break;
                    case 15:
                        ringo.SetSprite(frames[21]);
                        break;
                    case 22:
                        ringo.SetSprite(frames[22]);
                        break;
                    }
                } else {
                    switch (animationTime) {
                    case 38:
                        ringo.SetSprite(frames[23]);
                        break;
                    case 45:
                        ringo.SetSprite(frames[24]);
                        break;
                    case 52:
                        ringo.SetSprite(frames[25]);
                        break;
                    case 59:
                        ringo.SetSprite(frames[26]);
                        break;
                    case 65:
                        animationTime = 0;
                        break;
                    }
                }
                ringo.SetPosX(ringo.x + 0.7f);
                break;
            }
        }


        // Intro
        if (status == "intro") {
            // On the first intro frame the game is paused, each present player is placed at a
            // start point and unpaused so the script can drive them, input is locked, and the
            // camera starts a 120-frame ease to the targets.
            switch (time) {
            case 1:
                IntroStartBountyFound();
                os.StopEnemiesHuntMode();
                os.ResetPlayersKeys();
                os.PauseGame(this);
                if (os.playerOnA) {
                    os.player.MovePausedPlayerToPoint(7640f, 240f, 1);
                    os.player.UnPause();
                }
                if (os.playerOnB) {
                    os.playerB.MovePausedPlayerToPoint(7630f, 240f, 1);
                    os.playerB.UnPause();
                }
                os.SetMoveOK(false);
                os.objectMoveCam = true;
                main.GetBlackbars().FadeIn(null);
                camEaseX.Start(os.camX, targetX, 120, false, false, false);
                camEaseY.Start(os.camY, targetY, 120, false, false, false);
                break;
            // When the 120-frame camera ease ends, arcade goes to its short stage and normal play
            // goes to talk. talkTimer is set to 1 so the first talk frame counts down to 0 and
            // starts the first line at once. The early return skips base.FrameEvent for this
            // frame.
            case 120:
                if (arcade) {
                    os.hud.skipButton.Disable();
                    camPos = os.GetCamValues(1, 0f, 0f, false);
                    status = "arcade";
                    time = 0;
                } else {
                    status = "talk";
                    time = 0;
                    talkTimer = 1;
                }
                return isOK;
            }
            if (os.playerOnA) {
                // From frame 10, players are walked right until they pass x 7720 (player A) or
                // 7700 (player B). Player A's fourth input switches to 1 after frame 100.
                os.player.GoPlayer(time >= 10 && os.player.locX < 7720f ? 1 : 0, 0, 0, time > 100 ? 1 : 0, false);
                os.player.AnimPlayer();
            }
            if (os.playerOnB) {
                os.playerB.GoPlayer(time >= 10 && os.playerB.locX < 7700f ? 1 : 0, 0, 0, 0, false);
                os.playerB.AnimPlayer();
            }
            os.camX = camEaseX.FrameEvent();
            os.camY = camEaseY.FrameEvent();
        } else if (status == "talk") { // Talk
            os.camX = camEaseX.FrameEvent();
            os.camY = camEaseY.FrameEvent();
            // Each time talkTimer reaches 0, the next line starts and sets talkTimer to its clip
            // length in seconds times 60. For example, a 2.5-second clip waits 150 frames. The
            // fourth step moves on to the explosion stage.
            talkTimer--;
            if (talkTimer == 0) {
                switch (talkIndex) {
                case 0:
                    snd.PlayLevelGameSound("RingoComment1", ringo.x - os.GetPlayerCenterX());
                    talkTimer = (int)(snd.levelClips["RingoComment1"].length * 60f);
                    emoticon.Start("!", ringo.sprite, -2f, -51f, talkTimer, main.gameText.GetSubtitle("intro3-5Ringo1"));
                    break;
                case 1:
                    // The player reply uses player A when present and otherwise player B, together
                    // with the clip and subtitle for that player's character.
                    if (os.playerOnA) {
                        talkTimer = (int)(snd.levelClips["P1_RingoIntro"].length * 60f);
                        snd.PlayPlayerLevelClip(os.player, "RingoIntro", true, true, false, null, main.gameText.GetSubtitle("intro3-5" + main.gameData.player1Character));
                    } else {
                        talkTimer = (int)(snd.levelClips["P2_RingoIntro"].length * 60f);
                        snd.PlayPlayerLevelClip(os.playerB, "RingoIntro", true, true, false, null, main.gameText.GetSubtitle("intro3-5" + main.gameData.player2Character));
                    }
                    break;
                case 2:
                    snd.PlayLevelGameSound("RingoComment2", ringo.x - os.GetPlayerCenterX());
                    // The extra 20 frames leave a pause after Ringo's second line before the
                    // explosion starts.
                    talkTimer = (int)(snd.levelClips["RingoComment2"].length * 60f) + 20;
                    emoticon.Start("!", ringo.sprite, -2f, -51f, talkTimer, main.gameText.GetSubtitle("intro3-5Ringo2"));
                    break;
                case 3:
                    status = "explosion";
                    time = 0;
                    break;
                }
                talkIndex++;
            }
            if (os.playerOnA) {
                os.player.GoPlayer(0, 0, 0, 1, false);
                os.player.AnimPlayer();
            }
            if (os.playerOnB) {
                os.playerB.GoPlayer(0, 0, 0, 0, false);
                os.playerB.AnimPlayer();
            }
        } else if (status == "explosion") { // Explosion
            switch (time) {
            case 1:
                // Setting "none" stops Ringo's loop, so the frames set by this switch are not
                // overwritten. His third line plays here only outside arcade.
                animationName = "none";
                ringo.SetSprite(frames[13]);
                if (!arcade) {
                    snd.PlayLevelGameSound("RingoComment3", ringo.x - os.GetPlayerCenterX());
                    talkTimer = (int)(snd.levelClips["RingoComment3"].length * 60f);
                    emoticon.Start("!", ringo.sprite, -2f, -51f, talkTimer, main.gameText.GetSubtitle("intro3-5Ringo3"));
                }
                break;
            case 10:
                ringo.SetSprite(frames[14]);
                break;
            case 85:
                ringo.SetSprite(frames[15]);
                break;
            case 90:
                // At frame 90 the explosion goes off, and each present player is moved to a point
                // and hit with a knock-back velocity.
                os.StartBigExplosion(7690f, 230f, 1, 0f, 0f, "Effects", true, 0, 0, 1f, true);
                if (os.playerOnA) {
                    os.player.MoveToPoint(7720f, 240f, 1);
                    os.player.SetHit(1, 2.7f, -2.5f, 0, false, Hurt.Source.hostile, true);
                }
                if (os.playerOnB) {
                    os.playerB.MoveToPoint(7700f, 240f, 1);
                    os.playerB.SetHit(1, 2.4f, -3.5f, 0, false, Hurt.Source.hostile, true);
                }
                break;
            case 105:
                ringo.SetSprite(frames[14]);
                break;
            case 115:
                ringo.SetSprite(frames[16]);
                break;
            case 125:
                ringo.SetSprite(frames[17]);
                break;
            case 135:
                ringo.SetSprite(frames[18]);
                break;
            case 144:
                // Ringo switches to his walk loop. He then walks right until the outro, the truck
                // sound plays at frame 240, and the outro starts at frame 300.
                animationName = "walk";
                animationTime = 0;
                break;
            case 240:
                snd.PlaySoundFromAssetBundle("audio/enemies/ringoroadrage", "RingoTruckStart");
                break;
            case 300:
                status = "outro";
                time = 0;
                break;
            }
            // Players are only driven here while their gameStatus is "explosion", so their own hit
            // handling is left alone.
            if (os.playerOnA && os.player.gameStatus == "explosion") {
                os.player.GoPlayer(0, 0, 0, 0, false);
                os.player.AnimPlayer();
            }
            if (os.playerOnB && os.playerB.gameStatus == "explosion") {
                os.playerB.GoPlayer(0, 0, 0, 0, false);
                os.playerB.AnimPlayer();
            }
        } else if (status == "outro") { // Outro
            // time restarts at 0 when the outro begins, so StartOutro is called 300 frames into
            // the outro.
            if (time == 300) {
                StartOutro(true);
            }
            if (time >= 120) {
                // From frame 120 the cart speeds up by 0.01 per frame up to 1 pixel per frame,
                // reached at frame 220. Players are carried at the same speed on y 320.
                float speed = Mathf.Min(0.01f * (time - 120), 1f);
                cart.SetPosX(cart.x + speed);
                if (os.playerOnA) {
                    os.player.SetPlayerPos(os.player.locX + speed, 320f, 0);
                }
                if (os.playerOnB) {
                    os.playerB.SetPlayerPos(os.playerB.locX + speed, 320f, 0);
                }
                wheelTime += speed;
                wheelTime %= 20f;
                // The camera shakes around its target by an amount that grows with the speed, up
                // to 1.25 pixels in x and 1 pixel in y.
                os.camX = targetX + Mathf.Cos(time / 1.3f) * speed * 1.25f;
                os.camY = targetY + Mathf.Cos(time) * speed;
                for (int a = 0; a < wheels.Length; a++) {
                    // Each 20-unit wheel cycle is split into four 5-unit bands: no sprite, then
                    // frames 27, 28 and 29. At full speed a cycle takes 20 frames.
                    if (wheelTime < 5f) {
                        wheels[a].SetSprite(null);
                    } else if (wheelTime < 10f) {
                        wheels[a].SetSprite(frames[27]);
                    } else if (wheelTime < 15f) {
                        wheels[a].SetSprite(frames[28]);
                    } else {
                        wheels[a].SetSprite(frames[29]);
                    }
                }
            }
        } else if (status == "arcade") { // Arcade
            // A shorter version of the explosion stage with no dialogue. The blast comes at frame
            // 40, the screen fades from frame 90, and Finish is called at frame 130.
            switch (time) {
            case 1:
                ringo.SetSprite(frames[13]);
                break;
            case 10:
                ringo.SetSprite(frames[14]);
                break;
            case 35:
                ringo.SetSprite(frames[15]);
                break;
            case 40:
                os.StartBigExplosion(7690f, 230f, 1, 0f, 0f, "Effects", true, 0, 0, 1f, true);
                if (os.playerOnA) {
                    os.player.MoveToPoint(7720f, 240f, 1);
                    os.player.SetHit(1, 2.7f, -2.5f, 0, false, Hurt.Source.hostile, true);
                }
                if (os.playerOnB) {
                    os.playerB.MoveToPoint(7700f, 240f, 1);
                    os.playerB.SetHit(1, 2.4f, -3.5f, 0, false, Hurt.Source.hostile, true);
                }
                break;
            case 55:
                ringo.SetSprite(frames[14]);
                break;
            case 65:
                ringo.SetSprite(frames[16]);
                break;
            case 75:
                ringo.SetSprite(frames[17]);
                break;
            case 85:
                ringo.SetSprite(frames[18]);
                break;
            case 90:
                main.GetFade().FadeIn(null, 40);
                break;
            case 94:
                animationName = "walk";
                animationTime = 0;
                break;
            case 130:
                snd.PlaySoundFromAssetBundle("audio/enemies/ringoroadrage", "RingoTruckStart");
                Finish();
                break;
            }
            if (os.playerOnA && os.player.gameStatus == "explosion") {
                os.player.GoPlayer(0, 0, 0, 0, false);
                os.player.AnimPlayer();
            }
            if (os.playerOnB && os.playerB.gameStatus == "explosion") {
                os.playerB.GoPlayer(0, 0, 0, 0, false);
                os.playerB.AnimPlayer();
            }
        }
        base.FrameEvent();
        return isOK;
    }

    /// <summary>
    /// Skipping is ignored in arcade. Otherwise music fades with outroTime, reaching 0 when
    /// outroTime is 40, for example 0.5 at 20. This matches the 40-frame fade that DoOutro starts
    /// at outroTime 1 and ends with Finish at 41.
    /// </summary>
    public override void DoSkip() {
        if (arcade) {
            return;
        }
        snd.SetMusicVolume(1f - outroTime / 40f);
        DoOutro();
    }
    public override void DoOutro() {
        base.DoOutro();
        switch (outroTime) {
        case 1:
            main.GetFade().FadeIn(null, 40);
            break;
        case 41:
            Finish();
            break;
        }
    }
    /// <summary>
    /// Hands control back to the level: input and camera control return, the black bars fade out,
    /// the boss version and intro flag are set, and the game moves to the boss.
    /// </summary>
    public override void Finish() {
        base.Finish();
        os.hud.skipButton.Disable();
        main.GetBlackbars().FadeOut(null);
        os.SetMoveOK(true);
        os.objectMoveCam = false;
        os.gameValues.SetBossVersion("Heatseekers");
        os.gameValues.playBossIntro = true;
        os.GoToBoss();
    }

    /// <summary>
    /// With two active players, either one reaching activateX is enough; otherwise only the single
    /// active player is checked.
    /// </summary>
    private bool CheckActivate() {
        if (os.TwoActivePlayers()) {
            if (os.player.locX >= activateX || os.playerB.locX >= activateX) {
                return true;
            }
        } else {
            return os.GetSingleActivePlayer().locX >= activateX;
        }
        return false;
    }

    /// <summary>
    /// Acts as the cart floor at y 320 for players at or below it. A fall faster than 1.6 bounces
    /// back at 0.3 times the speed, capped at 1 upward, and slows the player's x speed by 10%. For
    /// example, speedY 5 becomes -1.5 and is capped to -1, while speedY 3 becomes -0.9. Slower
    /// contacts are snapped onto the floor with zero speed.
    /// </summary>
    public override void CheckMoveObject(float inTempX, float inTempY, float inX, float inY, Player inPlayer) {
        if (inPlayer.locY >= 320f) {
            if (inPlayer.speedY > 1.6f) {
                inPlayer.locY = 320f;
                inPlayer.speedY *= -0.3f;
                if (inPlayer.speedY < -1f) {
                    inPlayer.speedY = -1f;
                }
                inPlayer.speedX *= 0.9f;
                snd.PlayGameSound("PlayerBodyFall", inPlayer.locX - os.GetPlayerCenterX());
                // Three landing effects spread around the impact point: 10 pixels to each side at
                // the floor line, and one in the middle 6 pixels higher.
                os.AddLandEffect((int)inPlayer.locX - 10, 320, -1);
                os.AddLandEffect((int)inPlayer.locX, 314, -1);
                os.AddLandEffect((int)inPlayer.locX + 10, 320, 1);
            } else {
                inPlayer.MovePlayer(inX, 320f, 0f, 0f);
            }
        }
    }

    /// <summary>
    /// Sets the skip flag and starts the outro; DoSkip then plays the fade and calls Finish.
    /// </summary>
    public override void StartSkip() {
        skip = true;
        StartOutro(true);
    }
}
