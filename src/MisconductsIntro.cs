/*
 * Plays a scripted level-opening cutscene. Eleven sprite actors are animated frame by frame while
 * the camera holds one spot, voice lines play with subtitled speech bubbles, two actors are shot,
 * and the rest turn and leave to the right. The constructor loads every sprite sheet and clip and
 * places the actors. FrameEvent then runs a 60-call setup delay, after which each call advances
 * every actor's own state machine and a global timeline keyed on the time counter, which changes
 * actor states through SetAnim. At time 1139 StartOutro hands over to DoOutro, which eases the
 * camera to camPos over 180 frames, then calls Finish, which ends in Kill.
 */
using UnityEngine;

public class MisconductsIntro : CineMaticBase
{
    /// <summary>
    /// Sprite sheets per character. Randy and Nadja use selected frames of one level animation
    /// sheet; the others use whole enemy sheets. The two hoodlum actors borrow the shotgun2 and
    /// pistol sheets.
    /// </summary>
    Sprite[] teddyFrames;
    Sprite[] randyFrames;
    Sprite[] nadjaFrames;
    Sprite[] pistolFrames;
    Sprite[] shotgun1Frames;
    Sprite[] shotgun2Frames;
    Sprite[] kg1Frames;
    Sprite[] kg2Frames;
    Sprite[] stashFrames;

    /// <summary>
    /// Parallel arrays indexed by the slot constants below. humans holds each actor, animState its
    /// current state name, and animTime the frames spent in that state. A state name with no
    /// matching case, such as "aim" or "none", leaves an actor without a default branch frozen on
    /// its last sprite.
    /// </summary>
    SpriteObject[] humans;
    string[] animState;
    int[] animTime;

    Emoticon emoticon;

    AudioClip introClip;

    AudioSource audioSource;

    /// <summary>
    /// Camera position the scene opens on. It is computed in the constructor and written straight
    /// to os.camX and os.camY on the first call.
    /// </summary>
    int targetX;
    int targetY;
    
    /// <summary>
    /// Slot indices into humans, animState and animTime. Several SetAnim calls in FrameEvent pass
    /// the matching literal numbers (1, 2, 3, 5, 6, 9) instead of these names, so renumbering a
    /// constant means changing those calls too.
    /// </summary>
    const int teddy = 0;
    const int pistol = 1;
    const int shotgun1 = 2;
    const int shotgun2 = 3;
    const int kg1 = 4;
    const int kg2 = 5;
    const int stash = 6;
    const int hoodlum1 = 7;
    const int hoodlum2 = 8;
    const int randy = 9;
    const int nadja = 10;

    /// <summary>
    /// Setup frames before animation starts. The value 60 also marks the first FrameEvent call, and
    /// 30 marks when the intro music starts.
    /// </summary>
    int delayTimer = 60;

    public MisconductsIntro(Main inMain)
        : base(inMain)
    {
        teddyFrames = gfx.GetLevelGfx("Enemies/EnemyTeddy");
        // The 14 listed frame numbers become indices 0 to 13 of randyFrames, and Nadja's 6 become
        // indices 0 to 5; the state machines index these arrays, not the sheet numbers.
        randyFrames = gfx.GetLevelGfxFrames("LevelObjects/Anims/level_2-1", new int[] { 69, 70, 71, 72, 73, 74, 75, 76, 77, 78, 79, 80, 81, 82 });
        nadjaFrames = gfx.GetLevelGfxFrames("LevelObjects/Anims/level_2-1", new int[] { 63, 64, 65, 66, 67, 68 });
        pistolFrames = gfx.GetLevelGfx("Enemies/Enemy9_2");
        shotgun1Frames = gfx.GetLevelGfx("Enemies/Enemy10");
        shotgun2Frames = gfx.GetLevelGfx("Enemies/Enemy10_2");
        kg1Frames = gfx.GetLevelGfx("Enemies/Enemy8");
        kg2Frames = gfx.GetLevelGfx("Enemies/Enemy8_2");
        stashFrames = gfx.GetLevelGfx("Enemies/Enemy1000_2");

        // Registers TeddyComment1 and TeddyComment2, which the timeline plays at times 180 and
        // 825.
        for (int i = 1; i <= 2; i++)
        {
            snd.AddLevelClip("TeddyComment" + i, "Audio/Voices/EnemyTeddy/LevelIntro" + i);
        }

        snd.AddLevelClip("BudComment", "Audio/Voices/EnemyTeddy/LevelIntroFootsoldier");

        snd.AddLevelClip("Revolver", "Audio/Enemies/Enemies/Revolver");
        snd.AddLevelClip("Enemy_Sawed_Off", "Audio/Enemies/Enemies/Sawed_Off");
        snd.AddLevelClip("Sawed_Off_Load1", "Audio/Enemies/Enemies/Sawed_Off_Load1");

        // Registers Skate1 to Skate6. The int overload of Random.Range(1, 7) used in FrameEvent
        // has an exclusive upper bound, so it picks from exactly this set.
        for (int i = 1; i <= 6; i++)
        {
            snd.AddLevelClip("Skate" + i, "Audio/Enemies/Rollerblades/Skate" + i);
        }

        // A single voice source plays all three comments, so DoOutro can fade them through its
        // volume; Kill hands it back through ReturnEnemyLoop.
        audioSource = snd.GetEnemyAudioSource();

        // Loaded directly from Resources rather than through snd. It is played later on a separate
        // source routed to the music mixer group.
        introClip = Resources.Load<AudioClip>("Audio/Music/Area2Intro");

        // Centers the camera on world x 787, scaled by gfx.myRes. With myRes 2 and screenWidth
        // 1280, targetX = 1574 - 640 = 934. The y term is not scaled by myRes.
        targetX = 787 * gfx.myRes - gfx.screenWidth / 2;
        targetY = 216 - os.camHeight / 2;
        // Both easings are created at the target values. After the delay, FrameEvent copies their
        // output into os.camX and os.camY every frame, and DoOutro restarts them toward camPos.
        camEaseX = new Easing(targetX);
        camEaseY = new Easing(targetY);
        // One emoticon is reused for all three speech bubbles. Its portrait starts as Teddy and is
        // switched with SetPortrait at times 480 and 825.
        emoticon = new Emoticon(main, os.hud.GetPortrait("Teddy"), 2);

        humans = new SpriteObject[11];
        animState = new string[humans.Length];
        animTime = new int[humans.Length];

        humans[teddy] = new SpriteObject(main, "Teddy", teddyFrames[7], 872, 259, null, "Enemies2", -2, -1, 1, true);
        animState[teddy] = "idle";

        // Pistol and shotgun2 start in "aim", a state FrameEvent has no case for. They therefore
        // hold these constructor sprites until the timeline sets them to "fire".
        humans[pistol] = new SpriteObject(main, "Pistol", pistolFrames[37], 816, 272, null, "Enemies2", 2, -1, 1, true);
        animState[pistol] = "aim";

        humans[shotgun1] = new SpriteObject(main, "Shotgun1", shotgun1Frames[32], 846, 271, null, "Enemies2", 1, -1, 1, true);
        animState[shotgun1] = "idle";

        humans[shotgun2] = new SpriteObject(main, "Shotgun2", shotgun2Frames[30], 770, 272, null, "Enemies2", 1, -1, 1, true);
        animState[shotgun2] = "aim";

        // kg1, kg2 and stash are created at x 0 and then moved to their half-unit positions with
        // SetPosX.
        humans[kg1] = new SpriteObject(main, "kg1", kg1Frames[22], 0, 272, null, "Enemies2", 0, -1, 1, true);
        humans[kg1].SetPosX(896.5f);
        animState[kg1] = "idle";

        humans[kg2] = new SpriteObject(main, "kg2", kg2Frames[22], 0, 272, null, "Enemies2", 1, -1, 1, true);
        humans[kg2].SetPosX(985.5f);
        animState[kg2] = "idle";

        humans[stash] = new SpriteObject(main, "stash", stashFrames[14], 0, 272, null, "Enemies2", 0, -1, 1, true);
        humans[stash].SetPosX(919.5f);
        animState[stash] = "idle";

        // hoodlum1's "idle" falls into its default branch. hoodlum2 has no idle case, so it keeps
        // pistolFrames[39] until it dies.
        humans[hoodlum1] = new SpriteObject(main, "hoodlum1", shotgun2Frames[32], 736, 272, null, "Enemies2", -1, -1, 1, true);
        animState[hoodlum1] = "idle";

        humans[hoodlum2] = new SpriteObject(main, "hoodlum2", pistolFrames[39], 796, 272, null, "Enemies2", 2, -1, 1, true);
        animState[hoodlum2] = "idle";

        // Randy and Nadja are the only actors that pass 1 as the ninth argument. The actors
        // passing -1 that leave during the scene either call SetDir(1) in their turn or jump
        // state, or, like Randy, use turn sprites.
        humans[randy] = new SpriteObject(main, "Randy", randyFrames[0], 951, 272, null, "Enemies2", -1, 1, 1, true);
        animState[randy] = "idle";

        humans[nadja] = new SpriteObject(main, "Nadja", nadjaFrames[2], 729, 272, null, "Enemies2", 3, 1, 1, true);
        // Nadja starts already in "run". She skates right from the first animated frame at 0.7
        // units per frame and never changes state.
        animState[nadja] = "run";
    }

    /// <summary>
    /// Releases the bubble, actors, frame arrays and voice source. The null checks on emoticon and
    /// humans let a repeated call skip those parts. The method is called from Finish, and from
    /// FrameEvent's first call when the intro has already been played.
    /// </summary>
    public override void Kill()
    {
        if (emoticon != null)
        {
            emoticon.Kill();
            emoticon = null;
        }

        if (humans != null)
        {
            for (int i = 0; i < humans.Length; i++)
            {
                humans[i].Kill();
            }

            humans = null;
        }

        teddyFrames = null;
        pistolFrames = null;
        shotgun1Frames = null;
        shotgun1Frames = null;
        kg1Frames = null;
        kg2Frames = null;
        introClip = null;

        // The voice source goes back to snd before base.Kill runs; DoOutro returns right after
        // Finish so it never touches the nulled field.
        snd.ReturnEnemyLoop(audioSource, true);
        audioSource = null;

        base.Kill();
        // Cleared after base.Kill so that FrameEvent returns false from here on.
        isOK = false;
    }

    /// <summary>
    /// Returns isOK, which turns false once the scene has been skipped, finished or refused. The
    /// first 60 calls only do setup. Each later call runs all actor blocks, then the timeline, then
    /// the camera easings, then base.FrameEvent, so states set by the timeline first show on the
    /// following call.
    /// </summary>
    public override bool FrameEvent()
    {
        if (delayTimer > 0)
        {
            // Runs on the first call only. If the level already holds the intro flag, the scene
            // ends at once, without pausing the game or moving the camera.
            if (delayTimer == 60)
            {
                if (os.levelPersistentFlags.Contains("levelIntro"))
                {
                    isOK = false;
                    Kill();
                    return false;
                }

                // The flag is added before any other setup, so any later run of the check above on
                // the same flag set exits early.
                os.levelPersistentFlags.Add("levelIntro");
                main.gameValues.introPlayed = true;

                os.ResetPlayersKeys();

                // The game is paused with this scene passed in, camera control is given to the
                // scene through objectMoveCam, and letterbox bars appear. The fade is set fully in
                // at once, and the camera is placed on the target directly rather than eased
                // there.
                os.PauseGame(this, false);
                os.objectMoveCam = true;
                main.GetBlackbars().ShowBars();
                main.GetFade().InstantFadeIn();
                os.camX = targetX;
                os.camY = targetY;
            }

            // Halfway through the delay, the intro music starts on a fresh enemy audio source
            // whose output is assigned to snd.musicGroup.
            if (delayTimer == 30)
            {
                introSource = snd.GetEnemyAudioSource();
                introSource.clip = introClip;
                introSource.outputAudioMixerGroup = snd.musicGroup;
                introSource.Play();
            }

            // The 61st call is the first to skip this block and advance time.
            delayTimer--;

            return isOK;
        }

        // Scene clock for the timeline below and for hoodlum1's idle loop. Each actor also keeps
        // its own animTime, which SetAnim resets.
        time++;

        // Every actor block follows the same pattern. animTime is incremented before matching, so
        // after SetAnim sets it to 0 the next frame lands on case 1. Looping states reset it to 0
        // at their last case. Teddy's idle cycle is 209 frames long and holds sprite 6 from 78 to
        // 209.
        animTime[teddy]++;
        switch (animState[teddy])
        {
            case "idle":
                switch (animTime[teddy])
                {
                    case 1:
                        humans[teddy].SetSprite(teddyFrames[7]);
                        break;
                    case 12:
                        humans[teddy].SetSprite(teddyFrames[8]);
                        break;
                    case 23:
                        humans[teddy].SetSprite(teddyFrames[9]);
                        break;
                    case 56:
                        humans[teddy].SetSprite(teddyFrames[8]);
                        break;
                    case 67:
                        humans[teddy].SetSprite(teddyFrames[7]);
                        break;
                    case 78:
                        humans[teddy].SetSprite(teddyFrames[6]);
                        break;
                    case 209:
                        animTime[teddy] = 0;
                        break;
                }
                break;
            // The jump holds sprite 33 until 11, then faces right. Across the case list it sets
            // three sprites, plays the landing sound at 25 and switches to run at 39.
            case "jump":
                switch (animTime[teddy])
                {
                    case 1:
                        humans[teddy].SetSprite(teddyFrames[33]);
                        break;
                    case 11:
                        humans[teddy].SetSprite(teddyFrames[21]);
                        humans[teddy].SetDir(1);
                        break;
                    case 21:
                        humans[teddy].SetSprite(teddyFrames[15]);
                        break;
                    case 25:
                        snd.PlayLevelNoDuck("BountyLanding", 1f);
                        break;
                    case 39:
                        SetAnim(teddy, "run");
                        break;
                }

                // Applies on animTime 12 to 24, which is 13 frames. That moves Teddy 9.1 units in
                // x and 13 in y, stopping the frame before the landing sound.
                if (animTime[teddy] >= 12 && animTime[teddy] < 25)
                {
                    humans[teddy].SetPos(humans[teddy].x + 0.7f, humans[teddy].y + 1);
                }
                break;
            // A 48-frame, six-sprite cycle that moves Teddy 1 unit per frame. The gunmen move at
            // 0.5 per frame and the others at 0.7.
            case "run":
                switch (animTime[teddy])
                {
                    case 1:
                        humans[teddy].SetSprite(teddyFrames[0]);
                        break;
                    case 9:
                        humans[teddy].SetSprite(teddyFrames[1]);
                        break;
                    case 17:
                        humans[teddy].SetSprite(teddyFrames[2]);
                        break;
                    case 25:
                        humans[teddy].SetSprite(teddyFrames[3]);
                        break;
                    case 33:
                        humans[teddy].SetSprite(teddyFrames[4]);
                        break;
                    case 41:
                        humans[teddy].SetSprite(teddyFrames[5]);
                        break;
                    case 48:
                        animTime[teddy] = 0;
                        break;
                }
                humans[teddy].SetPosX(humans[teddy].x + 1);
                break;
        }

        animTime[pistol]++;
        switch (animState[pistol])
        {
            case "fire":
                switch (animTime[pistol])
                {
                    case 1:
                        humans[pistol].SetSprite(pistolFrames[38]);
                        // The second argument is the actor's x minus the camera centre, which is
                        // os.camX divided by gfx.myRes plus half of camWidth. Every positioned
                        // sound in this method uses the same offset, so an actor left of the
                        // centre gives a negative value.
                        snd.PlayLevelGameSound("Revolver", humans[pistol].x - (os.camX / gfx.myRes + os.camWidth / 2));
                        // The gunfire2 effect is attached to the actor's sprite at offset (-20,
                        // -20); shotgun2 uses (-27, -20).
                        os.effects.AddEffect("gunfire2", 3, -20, -20, 0, 0, -1, humans[pistol].sprite);
                        break;
                    case 3:
                        humans[pistol].SetSprite(pistolFrames[15]);
                        break;
                    case 5:
                        humans[pistol].SetSprite(pistolFrames[16]);
                        break;
                    case 9:
                        humans[pistol].SetSprite(pistolFrames[17]);
                        break;
                    case 15:
                        humans[pistol].SetSprite(pistolFrames[14]);
                        break;
                    case 29:
                        SetAnim(pistol, "turn");
                        break;
                }
                break;
            // After firing at 1, the recoil sprites run to 15, and at 29 the turn starts. The turn
            // settles on sprite 14 at 29, shows sprite 21 at 55, faces right at 72 and starts
            // running at 79.
            case "turn":
                switch (animTime[pistol])
                {
                    case 1:
                        humans[pistol].SetSprite(pistolFrames[23]);
                        break;
                    case 8:
                        humans[pistol].SetSprite(pistolFrames[24]);
                        break;
                    case 15:
                        humans[pistol].SetSprite(pistolFrames[25]);
                        break;
                    case 22:
                        humans[pistol].SetSprite(pistolFrames[17]);
                        break;
                    case 29:
                        humans[pistol].SetSprite(pistolFrames[14]);
                        break;
                    case 55:
                        humans[pistol].SetSprite(pistolFrames[21]);
                        break;
                    case 72:
                        humans[pistol].SetDir(1);
                        break;
                    case 79:
                        // The literal 1 is the pistol slot.
                        SetAnim(1, "run");
                        break;
                }
                break;
            case "run":
                // A step sound plays when animTime is one more than a multiple of 20 (1, 21, 41,
                // 61). The run cycle lasts 61 frames and moves 0.5 units per frame.
                if (animTime[pistol] % 20 == 1)
                {
                    snd.PlayEnemyStep(humans[pistol].x - (os.camX / gfx.myRes + os.camWidth / 2));
                }

                switch (animTime[pistol])
                {
                    case 1:
                        humans[pistol].SetSprite(pistolFrames[0]);
                        break;
                    case 11:
                        humans[pistol].SetSprite(pistolFrames[1]);
                        break;
                    case 21:
                        humans[pistol].SetSprite(pistolFrames[2]);
                        break;
                    case 31:
                        humans[pistol].SetSprite(pistolFrames[3]);
                        break;
                    case 41:
                        humans[pistol].SetSprite(pistolFrames[4]);
                        break;
                    case 51:
                        humans[pistol].SetSprite(pistolFrames[5]);
                        break;
                    case 61:
                        animTime[pistol] = 0;
                        break;
                }
                humans[pistol].SetPosX(humans[pistol].x + 0.5f);
                break;
        }

        animTime[shotgun1]++;
        switch (animState[shotgun1])
        {
            case "idle":
                // Same 209-frame length as Teddy's idle, but the two counters run independently.
                // The sprites go 32, then 31 at 130, 30 at 140 and back to 31 at 200.
                switch (animTime[shotgun1])
                {
                    case 1:
                        humans[shotgun1].SetSprite(shotgun1Frames[32]);
                        break;
                    case 130:
                        humans[shotgun1].SetSprite(shotgun1Frames[31]);
                        break;
                    case 140:
                        humans[shotgun1].SetSprite(shotgun1Frames[30]);
                        break;
                    case 200:
                        humans[shotgun1].SetSprite(shotgun1Frames[31]);
                        break;
                    case 209:
                        animTime[shotgun1] = 0;
                        break;
                }
                break;
            case "turn":
                switch (animTime[shotgun1])
                {
                    case 1:
                        humans[shotgun1].SetSprite(shotgun1Frames[21]);
                        // This one-unit y shift is applied once on entering the turn and stays in
                        // place through the run that follows.
                        humans[shotgun1].SetPosY(humans[shotgun1].y + 1);
                        break;
                    case 17:
                        humans[shotgun1].SetDir(1);
                        break;
                    case 24:
                        // The literal 2 is the shotgun1 slot.
                        SetAnim(2, "run");
                        break;
                }
                break;
            case "run":
                if (animTime[shotgun1] % 20 == 1)
                {
                    snd.PlayEnemyStep(humans[shotgun1].x - (os.camX / gfx.myRes + os.camWidth / 2));
                }

                switch (animTime[shotgun1])
                {
                    case 1:
                        humans[shotgun1].SetSprite(shotgun1Frames[0]);
                        break;
                    case 11:
                        humans[shotgun1].SetSprite(shotgun1Frames[1]);
                        break;
                    case 21:
                        humans[shotgun1].SetSprite(shotgun1Frames[2]);
                        break;
                    case 31:
                        humans[shotgun1].SetSprite(shotgun1Frames[3]);
                        break;
                    case 41:
                        humans[shotgun1].SetSprite(shotgun1Frames[4]);
                        break;
                    case 51:
                        humans[shotgun1].SetSprite(shotgun1Frames[5]);
                        break;
                    case 61:
                        animTime[shotgun1] = 0;
                        break;
                }
                humans[shotgun1].SetPosX(humans[shotgun1].x + 0.5f);
                break;
        }
        
        animTime[shotgun2]++;
        switch (animState[shotgun2])
        {
            // The timeline starts this on the same frame as hoodlum1's death (720), so the shot
            // and the blood both appear on the next frame.
            case "fire":
                switch (animTime[shotgun2])
                {
                    case 1:
                        humans[shotgun2].SetSprite(shotgun2Frames[31]);
                        snd.PlayLevelGameSound("Enemy_Sawed_Off", humans[shotgun2].x - (os.camX / gfx.myRes + os.camWidth / 2));
                        os.effects.AddEffect("gunfire2", 3, -27, -20, 0, 0, -1, humans[shotgun2].sprite);
                        break;
                    case 4:
                        humans[shotgun2].SetSprite(shotgun2Frames[15]);
                        break;
                    case 7:
                        humans[shotgun2].SetSprite(shotgun2Frames[16]);
                        break;
                    case 17:
                        humans[shotgun2].SetSprite(shotgun2Frames[17]);
                        break;
                    case 27:
                        humans[shotgun2].SetSprite(shotgun2Frames[14]);
                        break;
                    case 69:
                        humans[shotgun2].SetSprite(shotgun2Frames[17]);
                        break;
                    // At 84 the shotgun is reloaded: a load sound plays and a shell spawns 16
                    // units left of and 24 above the actor.
                    case 84:
                        humans[shotgun2].SetSprite(shotgun2Frames[22]);
                        snd.PlayLevelGameSound("Sawed_Off_Load1", humans[shotgun2].x - (os.camX / gfx.myRes + os.camWidth / 2));
                        // Because of the double negation the shell's x speed is positive.
                        // Random.value lies in 0 to 1, so the x speed runs from 1.5 to 2.5 and the
                        // y speed from -1.5 to -3.5.
                        os.flyingObjects.StartShell(1, humans[shotgun2].x + -16 * 1, humans[shotgun2].y - 24, -(1.5f + Random.value * 1) * -1, -(1.5f + Random.value * 2));
                        break;
                    case 107:
                        // The literal 3 is the shotgun2 slot. The turn then faces right at 17 and
                        // starts running at 24.
                        SetAnim(3, "turn");
                        break;
                }
                break;
            case "turn":
                switch (animTime[shotgun2])
                {
                    case 1:
                        humans[shotgun2].SetSprite(shotgun2Frames[21]);
                        break;
                    case 17:
                        humans[shotgun2].SetDir(1);
                        break;
                    case 24:
                        SetAnim(3, "run");
                        break;
                }
                break;
            case "run":
                if (animTime[shotgun2] % 20 == 1)
                {
                    snd.PlayEnemyStep(humans[shotgun2].x - (os.camX / gfx.myRes + os.camWidth / 2));
                }

                switch (animTime[shotgun2])
                {
                    case 1:
                        humans[shotgun2].SetSprite(shotgun2Frames[0]);
                        break;
                    case 11:
                        humans[shotgun2].SetSprite(shotgun2Frames[1]);
                        break;
                    case 21:
                        humans[shotgun2].SetSprite(shotgun2Frames[2]);
                        break;
                    case 31:
                        humans[shotgun2].SetSprite(shotgun2Frames[3]);
                        break;
                    case 41:
                        humans[shotgun2].SetSprite(shotgun2Frames[4]);
                        break;
                    case 51:
                        humans[shotgun2].SetSprite(shotgun2Frames[5]);
                        break;
                    case 61:
                        animTime[shotgun2] = 0;
                        break;
                }
                humans[shotgun2].SetPosX(humans[shotgun2].x + 0.5f);
                break;
        }

        // kg1 only ever idles; the timeline uses it only as the anchor for the bubble at 480. Its
        // cycle is 60 frames, with four sprites 15 frames apart.
        animTime[kg1]++;
        switch (animState[kg1])
        {
            case "idle":
                switch (animTime[kg1])
                {
                    case 1:
                        humans[kg1].SetSprite(kg1Frames[22]);
                        break;
                    case 16:
                        humans[kg1].SetSprite(kg1Frames[23]);
                        break;
                    case 31:
                        humans[kg1].SetSprite(kg1Frames[24]);
                        break;
                    case 46:
                        humans[kg1].SetSprite(kg1Frames[25]);
                        break;
                    case 60:
                        animTime[kg1] = 0;
                        break;
                }
                break;
        }

        animTime[kg2]++;
        switch (animState[kg2])
        {
            // Same 60-frame idle as kg1 but starting from sprite 25, so the two are out of step.
            // The first animated frame switches kg2 from its constructor sprite 22 to 25.
            case "idle":
                switch (animTime[kg2])
                {
                    case 1:
                        humans[kg2].SetSprite(kg2Frames[25]);
                        break;
                    case 16:
                        humans[kg2].SetSprite(kg2Frames[22]);
                        break;
                    case 31:
                        humans[kg2].SetSprite(kg2Frames[23]);
                        break;
                    case 46:
                        humans[kg2].SetSprite(kg2Frames[24]);
                        break;
                    case 60:
                        animTime[kg2] = 0;
                        break;
                }
                break;
            case "turn":
                switch (animTime[kg2])
                {
                    case 1:
                        humans[kg2].SetSprite(kg2Frames[21]);
                        break;
                    case 8:
                        humans[kg2].SetDir(1);
                        break;
                    case 15:
                        humans[kg2].SetSprite(kg2Frames[17]);
                        break;
                    case 22:
                        // The literal 5 is the kg2 slot.
                        SetAnim(5, "run");
                        break;
                }
                break;
            case "run":
                if (animTime[kg2] % 20 == 1)
                {
                    snd.PlayEnemyStep(humans[kg2].x - (os.camX / gfx.myRes + os.camWidth / 2));
                }

                switch (animTime[kg2])
                {
                    case 1:
                        humans[kg2].SetSprite(kg2Frames[0]);
                        break;
                    case 11:
                        humans[kg2].SetSprite(kg2Frames[1]);
                        break;
                    case 21:
                        humans[kg2].SetSprite(kg2Frames[2]);
                        break;
                    case 31:
                        humans[kg2].SetSprite(kg2Frames[3]);
                        break;
                    case 41:
                        humans[kg2].SetSprite(kg2Frames[4]);
                        break;
                    case 51:
                        humans[kg2].SetSprite(kg2Frames[5]);
                        break;
                    case 61:
                        animTime[kg2] = 0;
                        break;
                }
                humans[kg2].SetPosX(humans[kg2].x + 0.5f);
                break;
        }

        animTime[stash]++;
        switch (animState[stash])
        {
            case "idle":
                switch (animTime[stash])
                {
                    case 1:
                        humans[stash].SetSprite(stashFrames[14]);
                        break;
                    case 143:
                        humans[stash].SetSprite(stashFrames[22]);
                        break;
                    case 151:
                        humans[stash].SetSprite(stashFrames[24]);
                        break;
                    case 159:
                        humans[stash].SetSprite(stashFrames[25]);
                        break;
                    case 185:
                        humans[stash].SetSprite(stashFrames[24]);
                        break;
                    case 192:
                        humans[stash].SetSprite(stashFrames[22]);
                        break;
                    case 198:
                        animTime[stash] = 0;
                        break;
                }
                break;
            case "turn":
                switch (animTime[stash])
                {
                    case 1:
                        humans[stash].SetSprite(stashFrames[21]);
                        break;
                    case 10:
                        humans[stash].SetSprite(stashFrames[23]);
                        humans[stash].SetDir(1);
                        break;
                    case 19:
                        // The literal 6 is the stash slot. Stash then runs without step sounds at
                        // 0.7 units per frame.
                        SetAnim(6, "run");
                        break;
                }
                break;
            case "run":
                switch (animTime[stash])
                {
                    case 1:
                        humans[stash].SetSprite(stashFrames[0]);
                        break;
                    case 11:
                        humans[stash].SetSprite(stashFrames[1]);
                        break;
                    case 21:
                        humans[stash].SetSprite(stashFrames[2]);
                        break;
                    case 31:
                        humans[stash].SetSprite(stashFrames[3]);
                        break;
                    case 41:
                        humans[stash].SetSprite(stashFrames[4]);
                        break;
                    case 51:
                        humans[stash].SetSprite(stashFrames[5]);
                        break;
                    case 61:
                        animTime[stash] = 0;
                        break;
                }
                humans[stash].SetPosX(humans[stash].x + 0.7f);
                break;
        }

        animTime[hoodlum1]++;
        switch (animState[hoodlum1])
        {
            // The death plays once and holds sprite 37 from 30 on, because this state never resets
            // animTime. Blood starts 20 units left of and 25 above the actor.
            case "die":
                switch (animTime[hoodlum1])
                {
                    case 1:
                        humans[hoodlum1].SetSprite(shotgun2Frames[35]);
                        os.StartBlood(humans[hoodlum1].x - 20, humans[hoodlum1].y - 25, -1, 0, 1000);
                        break;
                    case 10:
                        humans[hoodlum1].SetSprite(shotgun2Frames[36]);
                        break;
                    case 20:
                        humans[hoodlum1].SetSprite(shotgun2Frames[36]);
                        break;
                    case 30:
                        humans[hoodlum1].SetSprite(shotgun2Frames[37]);
                        break;
                }

                // The body slides 0.7 left per frame for animTime 1 to 20, a total of 14 units.
                if (animTime[hoodlum1] <= 20)
                {
                    humans[hoodlum1].SetPosX(humans[hoodlum1].x - 0.7f);
                }
                break;

            // Any state other than "die", including the initial "idle", is keyed on time modulo
            // 301 instead of animTime, so this loop's phase follows the scene clock. The sprites
            // are 32 at 1, 33 at 120, 34 at 130 and 33 at 290.
            default:
                switch (time % 301)
                {
                    case 1:
                        humans[hoodlum1].SetSprite(shotgun2Frames[32]);
                        break;
                    case 120:
                        humans[hoodlum1].SetSprite(shotgun2Frames[33]);
                        break;
                    case 130:
                        humans[hoodlum1].SetSprite(shotgun2Frames[34]);
                        break;
                    case 290:
                        humans[hoodlum1].SetSprite(shotgun2Frames[33]);
                        break;
                }
                break;
        }

        animTime[hoodlum2]++;
        switch (animState[hoodlum2])
        {
            // Only "die" is handled for hoodlum2. Its slide lasts 30 frames, 21 units, and it ends
            // on pistolFrames[43].
            case "die":
                switch (animTime[hoodlum2])
                {
                    case 1:
                        humans[hoodlum2].SetSprite(pistolFrames[40]);
                        os.StartBlood(humans[hoodlum2].x - 15, humans[hoodlum2].y - 25, -1, 0, 1000);
                        break;
                    case 10:
                        humans[hoodlum2].SetSprite(pistolFrames[41]);
                        break;
                    case 20:
                        humans[hoodlum2].SetSprite(pistolFrames[42]);
                        break;
                    case 30:
                        humans[hoodlum2].SetSprite(pistolFrames[43]);
                        break;
                }

                if (animTime[hoodlum2] <= 30)
                {
                    humans[hoodlum2].SetPosX(humans[hoodlum2].x - 0.7f);
                }
                break;
        }

        animTime[randy]++;
        switch (animState[randy])
        {
            // A 32-frame idle that steps through sprites 0, 1, 2 and back to 1.
            case "idle":
                switch (animTime[randy])
                {
                    case 1:
                        humans[randy].SetSprite(randyFrames[0]);
                        break;
                    case 9:
                        humans[randy].SetSprite(randyFrames[1]);
                        break;
                    case 17:
                        humans[randy].SetSprite(randyFrames[2]);
                        break;
                    case 25:
                        humans[randy].SetSprite(randyFrames[1]);
                        break;
                    case 32:
                        animTime[randy] = 0;
                        break;
                }
                break;
            // The turn shows sprites 3 to 7, 10 frames apart, then starts running at 50; the
            // literal 9 is the randy slot.
            case "turn":
                switch (animTime[randy])
                {
                    case 1:
                        humans[randy].SetSprite(randyFrames[3]);
                        break;
                    case 11:
                        humans[randy].SetSprite(randyFrames[4]);
                        break;
                    case 21:
                        humans[randy].SetSprite(randyFrames[5]);
                        break;
                    case 31:
                        humans[randy].SetSprite(randyFrames[6]);
                        break;
                    case 41:
                        humans[randy].SetSprite(randyFrames[7]);
                        break;
                    case 50:
                        SetAnim(9, "run");
                        break;
                }
                break;
            case "run":
                // Each push plays one of Skate1 to Skate6 at random, using the same camera-centre
                // offset as the other sounds.
                if (animTime[randy] % 20 == 1)
                {
                    snd.PlayLevelGameSound("Skate" + Random.Range(1, 7), humans[randy].x - (os.camX / gfx.myRes + os.camWidth / 2));
                }

                // A 64-frame cycle that goes from sprite 10 up to 13 and back down. Sprite 8 shows
                // only on the first frame of each cycle, and sprite 9 is never used.
                switch (animTime[randy])
                {
                    case 1:
                        humans[randy].SetSprite(randyFrames[8]);
                        break;
                    case 9:
                        humans[randy].SetSprite(randyFrames[10]);
                        break;
                    case 17:
                        humans[randy].SetSprite(randyFrames[11]);
                        break;
                    case 25:
                        humans[randy].SetSprite(randyFrames[12]);
                        break;
                    case 33:
                        humans[randy].SetSprite(randyFrames[13]);
                        break;
                    case 41:
                        humans[randy].SetSprite(randyFrames[12]);
                        break;
                    case 49:
                        humans[randy].SetSprite(randyFrames[11]);
                        break;
                    case 57:
                        humans[randy].SetSprite(randyFrames[10]);
                        break;
                    case 64:
                        animTime[randy] = 0;
                        break;
                }
                humans[randy].SetPosX(humans[randy].x + 0.7f);
                break;
        }

        animTime[nadja]++;
        switch (animState[nadja])
        {
            case "run":
                // The skate sounds stop once x reaches 1030, though Nadja keeps moving. Starting
                // at 729 at 0.7 per frame, that happens after about 430 frames.
                if (animTime[nadja] % 20 == 1 && humans[nadja].x < 1030)
                {
                    snd.PlayLevelGameSound("Skate" + Random.Range(1, 7), humans[nadja].x - (os.camX / gfx.myRes + os.camWidth / 2));
                }

                switch (animTime[nadja])
                {
                    case 1:
                        humans[nadja].SetSprite(nadjaFrames[0]);
                        break;
                    case 9:
                        humans[nadja].SetSprite(nadjaFrames[1]);
                        break;
                    case 21:
                        humans[nadja].SetSprite(nadjaFrames[2]);
                        break;
                    case 29:
                        humans[nadja].SetSprite(nadjaFrames[3]);
                        break;
                    case 35:
                        humans[nadja].SetSprite(nadjaFrames[4]);
                        break;
                    case 47:
                        humans[nadja].SetSprite(nadjaFrames[5]);
                        break;
                    case 54:
                        animTime[nadja] = 0;
                        break;
                }
                humans[nadja].SetPosX(humans[nadja].x + 0.7f);
                break;
        }

        // During the first animated frames (time below 30), level music is paused whenever it is
        // playing; Finish resumes it.
        if (time < 30 && snd.IsMusicPlaying())
        {
            snd.PauseMusic();
        }

        // Timeline on the scene clock. Any state set here first shows on the next frame, because
        // the actor blocks have already run for this one.
        switch (time)
        {
            case 1:
                main.GetFade().FadeOut();
                break;
            case 180:
                audioSource.PlayOneShot(snd.levelClips["TeddyComment1"]);
                // The bubble lasts the clip length times 60 frames, truncated to an int; a 3.5 s
                // clip gives 210 frames. The "none" state has no case, so Teddy holds sprite 6
                // while he speaks.
                emoticon.Start("!", humans[teddy].sprite, 4, -43, (int)(snd.levelClips["TeddyComment1"].length * 60), main.gameText.GetSubtitle("intro2-1Teddy1"));
                emoticon.SetPos();
                SetAnim(teddy, "none");
                humans[teddy].SetSprite(teddyFrames[6]);
                break;
            case 450:
                SetAnim(teddy, "idle");
                break;
            case 480:
                audioSource.PlayOneShot(snd.levelClips["BudComment"]);
                // Bud's bubble sits on kg1 with portrait "8". This changes the shared emoticon,
                // which is why 825 sets the Teddy portrait back.
                emoticon.SetPortrait("8", 2);
                emoticon.Start("!", humans[kg1].sprite, 1.5f, -38, (int)(snd.levelClips["BudComment"].length * 60), main.gameText.GetSubtitle("intro2-1Bud"));
                emoticon.SetPos();
                break;
            case 660:
                SetAnim(teddy, "none");
                humans[teddy].SetSprite(teddyFrames[6]);
                break;
            // Each shot and its victim's death are started on the same frame, so they line up on
            // screen.
            case 720:
                SetAnim(shotgun2, "fire");
                SetAnim(hoodlum1, "die");
                break;
            case 780:
                SetAnim(pistol, "fire");
                SetAnim(hoodlum2, "die");
                break;
            case 815:
                SetAnim(randy, "turn");
                break;
            case 825:
                audioSource.PlayOneShot(snd.levelClips["TeddyComment2"]);
                emoticon.SetPortrait("Teddy", 2);
                emoticon.Start("!", humans[teddy].sprite, 4, -43, (int)(snd.levelClips["TeddyComment2"].length * 60), main.gameText.GetSubtitle("intro2-1Teddy2"));
                emoticon.SetPos();
                // Teddy returns to idle while kg2 starts the exits; stash follows at 840 and
                // shotgun1 at 865.
                SetAnim(teddy, "idle");
                SetAnim(kg2, "turn");
                break;
            case 840:
                SetAnim(stash, "turn");
                break;
            case 865:
                SetAnim(shotgun1, "turn");
                break;
            case 1020:
                // Teddy jumps at 1020 and runs off. The outro starts 119 frames later, at 1139.
                SetAnim(teddy, "jump");
                break;
            case 1139:
                StartOutro(false);
                break;
        }

        // The camera reads the easings on every animated frame, so during the outro it follows
        // whatever DoOutro has started.
        os.camX = camEaseX.FrameEvent();
        os.camY = camEaseY.FrameEvent();
        base.FrameEvent();

        return isOK;
    }

    /// <summary>
    /// At outroTime 1, both easings start from the current camera and move toward camPos over 180
    /// frames. Each frame the end values are updated to follow camPos, and the voice source fades
    /// linearly, e.g. 0.5 at outroTime 90 and 0 at 180.
    /// </summary>
    public override void DoOutro()
    {
        base.DoOutro();

        switch (outroTime)
        {
            case 1:
                camEaseX.Start(os.camX, (int)camPos.x, 180, false, false, false);
                camEaseY.Start(os.camY, (int)camPos.y, 180, false, false, false);
                break;
            case 181:
                // The return here is needed: Finish calls Kill, which nulls audioSource, so the
                // volume line below must not run after it.
                Finish();
                return;
        }

        camEaseX.UpdateEndValue(camPos.x);
        camEaseY.UpdateEndValue(camPos.y);
        audioSource.volume = (180 - outroTime) / 180f;
    }

    /// <summary>
    /// Ends the scene. Music paused at the start resumes. The letterbox hides at once when skip is
    /// set and otherwise fades out over 30 frames. Camera control is released and snapped with
    /// InstantCam, and then everything is released through Kill.
    /// </summary>
    public override void Finish()
    {
        base.Finish();

        snd.ResumeMusic();
        if (skip)
        {
            main.GetBlackbars().HideBars();
        }
        else
        {
            main.GetBlackbars().FadeOut(null, 30);
        }
        os.objectMoveCam = false;
        os.InstantCam();
        isOK = false;

        Kill();
    }

    /// <summary>
    /// Switches an actor's state and zeroes its counter. Because each actor block increments before
    /// matching, the new state starts at its case 1 on the next pass.
    /// </summary>
    void SetAnim(int id, string inAnim)
    {
        animState[id] = inAnim;
        animTime[id] = 0;
    }
}
