/*
 * Runs the ending cutscene after the shogun is beaten, as a string-keyed state machine advanced by
 * FrameEvent. States 1 to 5 alternate shogun and player voice lines, each moving on once its voice
 * has stopped. State 6 waits for the level-complete menu to fade out. "finish" drops the shogun
 * with a rising and falling camera shake. "tony1" and "tony2" fly in a rescue craft carrying the
 * player portraits, then leave for the highscore screen or the map when the music ends. Every
 * frame ends with the outro camera update, and the constructor's camera offset positions the
 * craft.
 */
using UnityEngine;

public class ShogunEndFightOutro {
    public ShogunEndFightOutro(Main inMain, ShogunEndFightSystem inSystem){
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
        main.GetBlackbars().ShowBars();
        if (main.touchButtons != null){
            main.touchButtons.FadeOut();
        }
        status = "1";
        time = 0;
        // The camera offset returned here anchors Tony's entry point in the "finish" state.
        Vector2 diff = system.shogun.StartOutroCam();
        diffX = diff.x;
        diffY = diff.y;

        frames = gfx.GetLevelGfx("LevelObjects/Anims/Ending");
        tony = new SpriteObject(main, "Tony", null, 0, 0, null, "Level", 100, 1, 1, false);
        tonyEaseX = new Easing(0);
        tonyEaseY = new Easing(0);
        tonyEngine = new Easing(0);
        // A second player exists only when playerB is set. With player A absent, player B speaks
        // the cutscene lines.
        playerCount = game.playerB == null ? 1 : 2;
        if (!game.playerOnA){
            talkingPlayer = 2;
        }
        // A lone player on B still takes seat 0, so the animation indices depend on seats, not on
        // which controller is used.
        if (game.playerOnB && playerCount == 1){
            playersFrameStart[0] = GetPlayerFrameStart(game.playerB.character);
        }else if (playerCount == 1){
            playersFrameStart[0] = GetPlayerFrameStart(game.player.character);
        }else{
            playersFrameStart[0] = GetPlayerFrameStart(game.player.character);
            playersFrameStart[1] = GetPlayerFrameStart(game.playerB.character);
        }
        // Index 0 is seat 1's body and index 1 its head; indices 2 and 3 are seat 2's body and
        // head. All four are children of Tony's transform, so they move with the craft.
        playerSprites = new SpriteObject[4];
        playerSprites[0] = new SpriteObject(main, "p1b", null, 53, 7, tony.GetTransform(), "Level", 201, 1, 1, false);
        playerSprites[1] = new SpriteObject(main, "p1h", null, 63, 3, tony.GetTransform(), "Level", 202, 1, 1, false);
        playerSprites[2] = new SpriteObject(main, "p2b", null, 13, 9, tony.GetTransform(), "Level", 301, 1, 1, false);
        playerSprites[3] = new SpriteObject(main, "p2h", null, 31, 15, tony.GetTransform(), "Level", 302, 1, 1, false);
        // The three lamps are also parented to Tony and start on frames 61, 59 and 57, which
        // AnimateTony then cycles.
        bluelamp = new SpriteObject(main, "bluelamp", frames[61], 70, 4, tony.GetTransform(), "Level", 101, 1, 1, false);
        redlamp = new SpriteObject(main, "redlamp", frames[59], 85, 4, tony.GetTransform(), "Level", 102, 1, 1, false);
        biglamp = new SpriteObject(main, "biglamp", frames[57], 17, 4, tony.GetTransform(), "Level", 101, 1, 1, false);
        p1 = new SpriteObject(main, "p1");
        p2 = new SpriteObject(main, "p2");
        
        emoticon = new Emoticon(main, game.hud.GetPortrait("Tony"), 2);
        playerSprites[3].SetDir(-1, false);

        // These two Boing values are read every frame of the shake in the "finish" state.
        camShakeX = new Boing(0.5f, 1);
        camShakeX.Start(1);
        
        camShakeY = new Boing(0.6f, 1);
        camShakeY.Start(1);
    }

    /// <summary>
    /// Each character owns a 14-frame block of the ending sheet: Mamba starts at 0, SawJaw at 14,
    /// and any other character at 28. Within a block, 0..3 and 4..7 are the two body cycles and
    /// 8..13 are heads.
    /// </summary>
    private int GetPlayerFrameStart(Character inChar){
        if (inChar == Character.Mamba){
            return 0;
        }else if (inChar == Character.SawJaw){
            return 14;
        }else{
            return 28;
        }
    }

    /// <summary>
    /// The avatars are re-enabled first, because SetPlayer reads the players through game, which is
    /// cleared at the end of this method.
    /// </summary>
    public void Kill(){
        if (game.playerOnA){
            SetPlayer(game.player, true);
        }
        if (game.playerOnB){
            SetPlayer(game.playerB, true);
        }
        if (redlamp != null){
            redlamp.Kill();
            redlamp = null;
            bluelamp.Kill();
            bluelamp = null;
            biglamp.Kill();
            biglamp = null;
        }
        if (p1 != null){
            p1.Kill();
            p1 = null;
        }
        if (p2 != null){
            p2.Kill();
            p2 = null;
        }
        if (emoticon != null){
            emoticon.Kill();
            emoticon = null;
        }
        if (tony != null){
            tony.Kill();
            tony = null;
        }
        if (playerSprites != null){
            foreach(SpriteObject playerSprite in playerSprites){
                playerSprite.Kill();
            }
            playerSprites = null;
        }
        system = null;
        shogun = null;
        main = null;
        game = null;
        gfx = null;
        snd = null;
    }

    private void RandomShake(){
        // This fires once every 40 frames, at times 30, 70, 110 and so on. The int Range gives x
        // -3..2 and y 1..4.
        if (time % 40 == 30){
            shogun.BounceCam(UnityEngine.Random.Range(-3, 3), UnityEngine.Random.Range(1, 5));
        }
    }

    public void FrameEvent(){
        // time is incremented before the switch, and each state transition resets it to 0, so a
        // new state sees time 1 on its first frame.
        time ++;
        float p;
        switch (status){
            case "1" : {
                RandomShake();
                if (time == 10){
                    // From frame 10 no new slow or background blocks spawn, while fast and medium
                    // blocks continue.
                    shogun.blocks.startSlowBlocks = false;
                }
                if (time == 20){
                    shogun.PlayVoice("Outro1EnemyShogunEndFight", true, true, main.gameText.GetSubtitle("outro4-5Shogun1"));
                }
                // The voice check waits 40 frames, so it runs only after the line started at frame
                // 20 has had time to begin.
                if (time > 40){
                    if (!shogun.voice.IsPlaying()){
                        status = "2";
                        time = 0;
                    }
                }
                break;
            }
            case "2" : {
                RandomShake();
                if (time == 20){
                    if (talkingPlayer == 1){
                        // The subtitle key is built from "outro4-5", the speaking player's
                        // character and the line number.
                        snd.PlayPlayerLevelClip(game.player, "cutscenes", true, true, true, "Shogun4", main.gameText.GetSubtitle("outro4-5" + main.gameData.player1Character + "1"));
                    }else{
                        snd.PlayPlayerLevelClip(game.playerB, "cutscenes", true, true, true, "Shogun4", main.gameText.GetSubtitle("outro4-5" + main.gameData.player2Character + "1"));
                    }
                }
                if (time > 40){
                    if (!snd.PlayerVoiceIsPlaying(talkingPlayer)){
                        status = "3";
                        time = 0;
                    }
                }
                break;
            }
            case "3" : {
                RandomShake();
                if (time == 20){
                    shogun.PlayVoice("Outro2EnemyShogunEndFight", true, true, main.gameText.GetSubtitle("outro4-5Shogun2"));
                }
                if (time > 40){
                    if (!shogun.voice.IsPlaying()){
                        status = "4";
                        time = 0;
                    }
                }
                break;
            }
            case "4" : {
                RandomShake();
                if (time == 20){
                    if (talkingPlayer == 1){
                        snd.PlayPlayerLevelClip(game.player, "cutscenes", true, true, true, "Shogun5", main.gameText.GetSubtitle("outro4-5" + main.gameData.player1Character + "2"));
                    }else{
                        snd.PlayPlayerLevelClip(game.playerB, "cutscenes", true, true, true, "Shogun5", main.gameText.GetSubtitle("outro4-5" + main.gameData.player2Character + "2"));
                    }
                }
                // Player A ducks at frame 30 and player B at frame 60. This state therefore waits
                // until after frame 60 before checking the voice.
                if (time == 30){
                    if (game.playerOnA){
                        game.goDuckO = 1;
                    }
                }
                if (time == 60){
                    if (game.playerOnB){
                        game.goDuckBO = 1;
                    }
                }
                if (time > 60){
                    if (!snd.PlayerVoiceIsPlaying(talkingPlayer)){
                        status = "5";
                        time = 0;
                    }
                }
                break;
            }
            case "5" : {
                RandomShake();
                if (time == 20){
                    shogun.PlayVoice("Outro3EnemyShogunEndFight", true, true, main.gameText.GetSubtitle("outro4-5Shogun3"));
                }
                if (time > 40){
                    if (!shogun.voice.IsPlaying()){
                        status = "6";
                        time = 0;
                        // Once the last shogun line ends, block spawning stops, the game is marked
                        // done, and the bars, HUD, healthbar and name are faded or hidden before
                        // the level-complete menu shows.
                        shogun.blocks.StopBlocks();
                        game.StartGameDone();
                        main.GetBlackbars().FadeOut(null, 30);
                        main.game.hud.SetFade(0);
                        shogun.enemyHealthbar.SetAlpha(0);
                        shogun.bountyName.SetAlpha(0);
                    }
                }
                break;
            }
            case "6" : {
                shogun.MoveInSky();
                RandomShake();
                // The cutscene stays here until the active menu's id contains "LevelComplete" and
                // that menu reports "fadeout".
                if (main.mainMenu.active != null){
                    if (main.mainMenu.active.menuId.Contains("LevelComplete")){
                        if (main.mainMenu.active.GetStatus() == "fadeout"){
                            status = "finish";
                            time = 0;
                            main.GetBlackbars().FadeIn();
                        }
                    }
                }
                break;
            }
            case "finish" : {
                shogun.MoveInSky();
                if (time <= 60){
                    // Music fades linearly over the first 60 frames. For example, time 30 gives
                    // volume 0.5 and time 60 gives 0.
                    snd.SetGameMusicVolume(1 - (time / 60f));
                }
                if (time == 1){
                    shogun.BounceCam(2, 10);
                }
                if (time == 20){
                    shogun.PlayVoice("Outro4EnemyShogunEndFight", false, true, null);
                    shogun.StartDieFall();
                }

                if (time < 380){
                    // The shake strength p rises from 0 at time 0 to 1 at 190, then falls back to
                    // 0 at 380. For example, p is 0.5 at both 95 and 285. It is scaled by 5 on top
                    // of the Boing values.
                    if (time < 190){
                        p = time / 190f;
                    }else{
                        p =  1 - Mathf.Max(0, (time - 190) / 190f);
                    }
                    shogun.BounceCam(camShakeX.FrameEvent() * p * 5, camShakeY.FrameEvent() * p * 5);
                }

                // The fall is updated every frame after StartDieFall runs at frame 20.
                if (time > 20){
                    shogun.DoDieFall();
                }
                if (time == 150){
                    system.shogun.StartOutro2Cam();
                }
                if (time == 180){
                    if (game.playerOnA){
                        snd.PlayPlayerLevelClip(game.player, "special", true, true, true, "FallingDownEnd", main.gameText.GetSubtitle("outro4-5" + main.gameData.player1Character + "3"));
                    }else{
                        snd.PlayPlayerLevelClip(game.playerB, "special", true, true, true, "FallingDownEnd", main.gameText.GetSubtitle("outro4-5" + main.gameData.player2Character + "3"));
                    }
                }
                if (time == 300){
                    snd.PlayLevelGameSound("CrashFinal", 0, 1);
                }
                if (time == 330){
                    snd.PlayLevelGameSound("TonyFlyBy", 0, 1);
                }
                // Over frames 190..390, the vertical wind goes from -40 to 0 and the flying-object
                // scale goes from 2 to 1.
                if (time >= 190 && time <= 390){
                    game.flyingObjects.SetWind(0, -40 + (time - 190) / 5f);
                    game.flyingObjects.SetScale(1, 2 - (time - 190) / 200f);
                }
                if (time == 390){
                    tony.SetSprite(frames[44]);
                    // Tony appears at the camera offset plus (700, -200) and is eased toward the
                    // offset plus (250, 300), with 30 passed as the easing length.
                    tony.SetPos(diffX + 700, diffY - 200);
                    tony.SetActive(true);
                    tonyEaseX.Start(diffX + 700, (int)diffX + 250, 30);
                    tonyEaseY.Start(diffY - 200, (int)diffY + 300, 30);
                    status = "tony1";
                    time = 0;
                }
                break;
            }
            case "tony1" : {
                shogun.MoveInSky();
                // For 40 frames Tony follows the entry easing. camPart falls from 1 toward 1/3 (1
                // - 40/60) while the wind builds.
                if (time <= 40){
                    tony.SetPos(tonyEaseX.FrameEvent(), tonyEaseY.FrameEvent());
                    game.flyingObjects.SetWind(time / 20f, time / 7f);
                    shogun.camPart = 1 - (time / 60f);
                }else{
                    // The craft frame depends on the player count: 42 for one player and 43 for
                    // two. Only the sprites of the seats in use are switched on.
                    tony.SetSprite(frames[41 + playerCount]);
                    for (int i = 0; i < (playerCount == 1 ? 2 : 4); i++){
                        playerSprites[i].SetActive(true);
                    }
                    bluelamp.SetActive(true);
                    redlamp.SetActive(true);
                    biglamp.SetActive(true);

                    // The slow exit easing runs 100 to 1100 in x and 148 to -70 in y, with length
                    // 2000, and the engine bob starts between -20 and 20.
                    tonyEaseX.Start(100, 1100, 2000);
                    tonyEaseY.Start(148, -70, 2000);
                    status = "tony2";
                    time = 0;
                    tonyEngine.Start(-20, 20, 30);
                }

                break;
            }
            case "tony2" : {
                shogun.MoveInSky();
                AnimateTony();
                if (time == 1){
                    // The emoticon's fourth numeric argument is the TonyFlyBy clip length
                    // converted to 60 fps frames, minus 102. For example, a 5-second clip gives
                    // 300 - 102 = 198.
                    emoticon.Start("P!", tony.sprite, 90, 3, (int) (snd.levelClips["TonyFlyBy"].length * 60) - 102, main.gameText.GetSubtitle("outro4-5Tony"));
                }
                if (time == 100){
                    snd.StartMusic("Audio/Music/TonyRescue", 1f, false);
                }
                if (time == 1140){
                    main.GetFade().FadeIn();
                }
                if (time > 100 && time <= 100 + 200){
                    // Wind volume fades from 1 to 0 over frames 101..300, after the rescue music
                    // starts.
                    shogun.SetWindVolume(1-(time - 100) / 200f);
                }
                // This local diffY is the engine bob, not the camera offset field of the same
                // name. It moves Tony by the full bob in y and by a sixth of it, reversed, in x.
                float diffY = tonyEngine.FrameEvent();
                tony.SetPos(tonyEaseX.FrameEvent() - (diffY / 6), tonyEaseY.FrameEvent() + (diffY));
                if (time % 6 == 0){game.effects.AddEffect("smoke4", 3, tony.x + 60, tony.y + 53, -1.5f, Random.Range(0f, 0.6f));}
                // The bob alternates direction. After a downward target it heads up to 5..14 over
                // 100..179 frames, and after an upward one it heads down to -5..-9 over 50..89
                // frames.
                if (tonyEngine.IsDone()){
                    if (tonyEngine.endVal < 0){
                        tonyEngine.Start(tonyEngine.FrameEvent(), UnityEngine.Random.Range(5,15), UnityEngine.Random.Range(100, 180));   
                    }else{
                        tonyEngine.Start(tonyEngine.FrameEvent(), -UnityEngine.Random.Range(5,10), UnityEngine.Random.Range(50, 90)); 
                    }
                }
                // After frame 1360, the cutscene waits for the rescue music to end, then unpauses,
                // returns the camera, reports the score and opens the highscore entry in Arcade
                // mode or the computer map otherwise.
                if (time > 1360){
                    if (!snd.IsMusicPlaying()){
                        game.UnPauseGame();
                        game.objectMoveCam = false;
                        main.gameData.ReportScore();
                        if (main.gameData.gameMode == GameMode.Arcade){
                            main.mainMenu.StartSubmitHighscore();
                        }else{
                            main.mainMenu.StartComputerMap(true);
                        }
                    }
                }

                break;
            }
        }
        // The outro camera updates after every state, including the dialogue states.
        system.shogun.DoOutroCam(false);
    }

    private void AnimateTony(){
        // This is a fixed script of head frames keyed to exact times of the "tony2" state.
        // HeadSprite ignores seat 2 entries in a one-player game.
        switch (time){
            case 1 : {
                HeadSprite(1, 8); 
                HeadSprite(2, 8); 
                break;
            }
            case 600 : {
                HeadSprite(1, 9);
                break;
            }
            case 600 + 10 : {
                HeadSprite(1, 10);
                break;
            }
            case 600 + 110 : {
                HeadSprite(1, 11);
                break;
            }
            case 600 + 210 : {
                HeadSprite(1, 10);
                break;
            }
            case 600 + 220 : {
                HeadSprite(1, 12);
                break;
            }
            case 600 + 230 : {
                HeadSprite(1, 13);
                break;
            }
            case 600 + 330 : {
                HeadSprite(1, 12);
                break;
            }
            case 600 + 340 : {
                HeadSprite(1, 10);
                break;
            }
            case 600 + 360 : {
                HeadSprite(1, 9);
                break;
            }
            case 600 + 370 : {
                HeadSprite(1, 8);
                break;
            }
            case 600 + 420 : {
                HeadSprite(1, 9);
                break;
            }
            case 600 + 430 : {
                HeadSprite(1, 10);
                break;
            }
            case 600 + 480 : {
                HeadSprite(1, 11);
                break;
            }
            

            case 600 + 50 : {
                HeadSprite(2, 9);
                break;
            }
            case 600 + 60 : {
                HeadSprite(2, 10);
                break;
            }
            case 600 + 130 : {
                HeadSprite(2, 12);
                break;
            }
            case 600 + 140 : {
                HeadSprite(2, 13);
                break;
            }
            case 600 + 270 : {
                HeadSprite(2, 12);
                break;
            }
            case 600 + 280 : {
                HeadSprite(2, 11);
                break;
            }
            case 600 + 400 : {
                HeadSprite(2, 12);
                break;
            }
            case 600 + 410 : {
                HeadSprite(2, 13);
                break;
            }
        }
        // Body frames change every 8 frames through a 4-step cycle, tmpI = (time % 32) / 8. For
        // example, time 40 gives 8 / 8 = 1. Seat 2 uses the second body cycle at offset +4.
        if (time % 8 == 0){
            int tmpI = time % 32 / 8;
            playerSprites[0].SetSprite(frames[playersFrameStart[0] + tmpI]);
            if (playerCount == 2){
                playerSprites[2].SetSprite(frames[playersFrameStart[1] + 4 + tmpI]);
            }
        }
        // The lamps loop on a 25-frame cycle: blue and big on at 0, big off at 7, blue off and red
        // on at 9, big on again at 13 with its second frame, red's second frame at 17, and big off
        // at 19.
        int animTime = time % 25;
        switch (animTime){
            case 0 : {
                bluelamp.SetSprite(frames[61]);
                redlamp.SetSprite(null);
                biglamp.SetSprite(frames[57]);
                break;
            }
            case 7 : {
                biglamp.SetSprite(null);
                break;
            }
            case 9 : {
                bluelamp.SetSprite(null);
                redlamp.SetSprite(frames[59]);
                break;
            }
            case 13 : {
                biglamp.SetSprite(frames[58]);
                break;
            }
            case 17 : {
                bluelamp.SetSprite(null);
                redlamp.SetSprite(frames[60]);
                break;
            }
            case 19 : {
                biglamp.SetSprite(null);
                break;
            }
        }
    }

    private void HeadSprite(int inPlayerNr, int inFrameNr){
        // Seats are numbered 1 and 2. The head sprite for a seat is at index seat*2 - 1, so index
        // 1 for seat 1 and index 3 for seat 2, and its frame is the character's block start plus
        // inFrameNr.
        if (inPlayerNr <= playerCount){
            inPlayerNr --;
            playerSprites[inPlayerNr * 2 + 1].SetSprite(frames[playersFrameStart[inPlayerNr] + inFrameNr]);
        }
    }

    /// <summary>
    /// Hides player A's avatar and shows a sitting frame at the same position in its place. It does
    /// nothing when player A is not in the game.
    /// </summary>
    private void StartP1(){
        if (!game.playerOnA){return;}
        sitFrames[0] = GetSitFrame(game.player.character);
        p1.SetSprite(frames[sitFrames[0]]);
        p1.SetPos(game.player.locX, game.player.locY);
        p1.SetActive(true);
        SetPlayer(game.player, false);
    }

    /// <summary>
    /// Sitting frames begin at 45 for Mamba, 49 for SawJaw and 53 for any other character.
    /// </summary>
    private int GetSitFrame(Character inChar){
        if (inChar == Character.Mamba){
            return 45;
        }else if (inChar == Character.SawJaw){
            return 49;
        }else{
            return 53;
        }
    }

    /// <summary>
    /// Shows or hides the top and leg parts of a player's avatar together. Kill uses this to
    /// restore them.
    /// </summary>
    private void SetPlayer(Player p, bool inActive){
        p.avatar.playerTop.SetActive(inActive);
        p.avatar.playerLegs.SetActive(inActive);
    }
    
    private Main main;
    private Game game;
    private Gfx gfx;
    private Snd snd;
    private int myRes;
    private ShogunEndFight shogun;
    private ShogunEndFightSystem system;
    private Sprite[] frames;
    private string status;
    private int time;
    private SpriteObject tony;
    private Emoticon emoticon;
    private Easing tonyEaseX;
    private Easing tonyEaseY;
    /// <summary>
    /// diffX and diffY hold the camera offset from StartOutroCam and are used only to place Tony's
    /// entry.
    /// </summary>
    private float diffX;
    private float diffY;
    private Easing tonyEngine;
    private int playerCount = 1;
    private SpriteObject[] playerSprites;
    private SpriteObject redlamp;
    private SpriteObject bluelamp;
    private SpriteObject biglamp;
    /// <summary>
    /// talkingPlayer is 1 or 2 and selects which player's voice lines play and whose voice is
    /// polled for completion.
    /// </summary>
    private int talkingPlayer = 1;
    
    private SpriteObject p1;
    private SpriteObject p2;
    private Boing camShakeX;
    private Boing camShakeY;
    private int[] sitFrames = new int[2]; 
    /// <summary>
    /// playersFrameStart holds each seat's 14-frame block start in the ending sheet, set from
    /// GetPlayerFrameStart.
    /// </summary>
    private int[] playersFrameStart = new int[2];
}
