using UnityEngine;

/// <summary>
/// Plays a scripted car arrival for one player, one frame per FrameEvent call. FrameEvent returns
/// true while the timeline runs and false once it has ended. Kill releases the car sprites, and
/// also the crate if StartCarCrate has not yet handed it over.
/// </summary>
public class LevelIntroDefaultCar {
    private Main main;
    private Gfx gfx;
    private Game game;
    private int playerNr;
    private Player player;
    private SpriteObject car;
    private SpriteObject lights;
    private SpriteObject door;
    private SpriteObject head;
    private Sprite[] sprites;
    private CarCrate carCrate;
    private float carX;
    private float carY;
    /// <summary>
    /// The car is drawn at the passed position plus this offset. For example, inCarX 200 and inCarY
    /// 300 give carX 138 and carY 272, and every timeline position is computed from those values.
    /// </summary>
    private int carDiffX = -62;
    private int carDiffY = -28;
    private float walkToX;
    private Character character;
    /// <summary>
    /// Starts at the delay and is incremented before each timeline step. With delay -30, time
    /// reaches 1 after 31 frames and reaches the end frame 240 - (-30) = 270 after 300 frames. With
    /// a positive delay, every step at or below the delay is skipped, including the time == 1 call.
    /// </summary>
    private int time;
    private string status;
    private int delay;
    /// <summary>
    /// Stays true until the timeline reaches 240 - delay. FrameEvent returns this flag, and it is
    /// never set back to true.
    /// </summary>
    private bool isOK = true;

    /// <summary>
    /// inDepth is added to every sorting order, so each car draws at its own depth. inDelay is
    /// stored as the timeline delay, so each car ends at its own frame.
    /// </summary>
    public LevelIntroDefaultCar(Main inMain, Character inCharacter, int inDelay, Player inPlayer, float inCarX, float inCarY, float inWalkToX, int inDepth = 0) {
        main = inMain; game = main.game; gfx = main.gfx;
        character = inCharacter;
        player = inPlayer;
        playerNr = inPlayer.playerNr;

        // Both coordinates are kept as floats so that later offsets such as carX + 53f stay exact.
        // They are cast to int only where a SpriteObject or CarCrate is created.
        carX = inCarX + carDiffX;
        carY = inCarY + carDiffY;
        walkToX = inWalkToX;
        // All car pieces come from the player's avatar legsSprites array. Indices 50 to 57 and 77
        // to 83 are used below, so that array must be at least 84 long for the MowMan timeline.
        sprites = player.avatar.legsSprites;

        // Sorting orders 100, 102 and 103 plus inDepth stack the car below the door and the door
        // below the lights. The door and head pass false as their last argument and are only shown
        // later by SetActive(true) in the timelines.
        car = new SpriteObject(main, "car", sprites[52], (int)carX, (int)carY, null, "Effects", 100 + inDepth, 1f, 1f);
        door = new SpriteObject(main, "cardoor", sprites[55], 0, 0, null, "Effects", 102 + inDepth, 1f, 1f, false);
        lights = new SpriteObject(main, "carlights", sprites[53], 0, 0, null, "Effects", 103 + inDepth, 1f, 1f);
        head = new SpriteObject(main, "carhead", sprites[50], 0, 0, null, "Player", inDepth, 1f, 1f, false);

        // The Mamba car uses fixed orders 80 and 79 with no inDepth, which puts the door behind
        // the body. Its crate sits 15 px right of the car, against 46 for the default branch and
        // 65 for MowMan.
        if (character == Character.Mamba) {
            car.SetSortingOrder(80);
            lights.SetPos(carX + 1f, carY + 7f);
            door.SetSortingOrder(79);
            carCrate = new CarCrate(main, (int)carX + 15, (int)carY + 28, 21, 0, inDepth, "run");
        } else if (character == Character.MowMan) {
            car.SetSortingOrder(90);
            door.SetSortingOrder(91);

            door.SetActive(true);
            door.SetParent(car.GetTransform(), false);
            door.SetPos(57, 12);

            head.SetSortingOrder(92);
            head.SetLayer("Effects");
            head.SetParent(car.GetTransform(), false);

            lights.SetSortingOrder(92);
            lights.SetParent(car.GetTransform(), false);
            lights.SetPos(103f, 17f);
            // This car stops 4 px further right than the position passed in, so the run target
            // moves with it.
            walkToX = walkToX + 4f;
            carCrate = new CarCrate(main, (int)carX + 65, (int)carY + 28, 25, 0, inDepth, "run");
        } else {
            lights.SetPos(carX + 41f, carY + 14f);
            carCrate = new CarCrate(main, (int)carX + 46, (int)carY + 28, 23, 0, inDepth, "run");
        }

        if (game.useTint) {
            // The tint is looked up at the crate position, so all four car sprites share the tint
            // of the spot where the crate will later appear.
            int inTintNr = game.GetTint((int)carCrate.x, (int)carCrate.y);
            game.SetTint(car.renderer, inTintNr);
            gfx.SetNormalTintColor(car.renderer);
            game.SetTint(door.renderer, inTintNr);
            gfx.SetNormalTintColor(door.renderer);
            game.SetTint(lights.renderer, inTintNr);
            gfx.SetNormalTintColor(lights.renderer);
            game.SetTint(head.renderer, inTintNr);
            gfx.SetNormalTintColor(head.renderer);
        }
        carCrate.introCar = true;
        delay = inDelay;
        // The counter starts at the delay itself, so the first timeline step sees delay + 1.
        time = delay;
    }

    /// <summary>
    /// Runs the timeline for the current character first, then checks whether the car should be
    /// swapped for its crate. Returns isOK, and clears game.levelIntro each frame once the timeline
    /// has ended.
    /// </summary>
    public bool FrameEvent() {
        if (character == Character.SawJaw) {
            DoCar1();
        } else if (character == Character.Mamba) {
            DoCar2();
        } else if (character == Character.MowMan) {
            DoCar3();
        }

        // The swap only happens when exactly one player is active and that player is already in
        // "play". StartCarCrate sets carCrate to null, so this fires at most once. With two active
        // players the crate stays hidden unless StartCarCrate is called directly.
        if ((carCrate != null) && (game.TwoActivePlayers() == false) && (game.GetSingleActivePlayer().gameStatus == "play")) {
            StartCarCrate();
        }

        if (isOK == false) {
            game.levelIntro = false;
        }

        return isOK;
    }

    /// <summary>
    /// SawJaw timeline: exhaust smoke, lights flash and go out, the door opens, the head rises, the
    /// player runs off, and the door closes.
    /// </summary>
    private void DoCar1() {
        time++;

        // The + 100 keeps the modulo positive when a negative delay makes time negative. In C#, -7
        // % 10 is -7, but (-7 + 100) % 10 is 3, so smoke still appears every 10 frames from time
        // -97 up to 123.
        if ((time < 130) && (((time + 100) % 10) == 3)) {
            game.effects.AddEffect("smoke2", 4, (carX + 4f - 5f), (carY + 22f - 10f), -1f, 0f, 1, null, "Effects", 96);
        }

        if (time == 1) {
            // The player intro is placed 70 px right of the car's drawn x. The -1f is passed
            // through to StartLevelIntro unchanged.
            player.StartLevelIntro(carX + 70f, -1f);
        } else if (time == 100) {
            lights.SetSprite(sprites[54]);
        } else if (time == 112) {
            lights.SetSprite(null);
            lights.SetActive(false);
        } else if (time == 126) {
            main.snd.PlayGameSound("CarDoorOpen");
        } else if (time == 130) {
            // The door position is set again at 137 and 173 together with each sprite change. This
            // keeps every frame's sprite at the same spot.
            door.SetPos(carX + 53f, carY);
            door.SetActive(true);
        } else if (time == 137) {
            door.SetPos(carX + 53f, carY);
            door.SetSprite(sprites[56]);
        } else if (time == 139) {
            // The head moves from (53, -4) through (57, -5) to (61, -7) relative to the car over
            // 11 frames, switching to sprite 51 for the last step.
            head.SetPos(carX + 53f, carY - 4f);
            head.SetActive(true);
        } else if (time == 144) {
            head.SetPos(carX + 57f, carY - 5f);
        } else if (time == 150) {
            head.SetSprite(sprites[51]);
            head.SetPos(carX + 61f, carY - 7f);
        } else if (time == 156) {
            head.SetSprite(null);
            head.SetActive(false);
            // A player only gets the run command when their own slot is on: player 1 needs
            // playerOnA and player 2 needs playerOnB. Otherwise the car finishes its timeline
            // without moving the player.
            if (((playerNr == 1) && (game.playerOnA)) || ((playerNr == 2) && (game.playerOnB))) {
                player.StartLevelIntroRunToX(walkToX);
            }
        } else if (time == 173) {
            main.snd.PlayGameSound("CarDoorClose1");
            door.SetPos(carX + 53f, carY);
            door.SetSprite(sprites[55]);
        } else if (time == 179) {
            door.SetSprite(null);
            door.SetActive(false);
        } else if (time == 240 - delay) {
            isOK = false;
        }
    }

    /// <summary>
    /// Mamba timeline: two exhaust points, lights, a door that lifts upward in steps and drops
    /// back, and the head rising out.
    /// </summary>
    private void DoCar2() {
        time++;

        // Without a + 100 offset, negative time values give negative remainders, so no smoke
        // appears until time becomes positive. Between 1 and 129, smoke alternates between x
        // offset 10 at time % 10 == 1 and x offset 23 at time % 10 == 5.
        if (time < 130) {
            if ((time % 10) == 1) {
                game.effects.AddEffect("smoke2", 4, (carX + 15f - 5f), (carY + 23f - 10f), -1f, 0f, 1, null, "Effects", 96);
            }
            if ((time % 10) == 5) {
                game.effects.AddEffect("smoke2", 4, (carX + 28f - 5f), (carY + 23f - 10f), -1f, 0f, 1, null, "Effects", 96);
            }
        }

        if (time == 1) {
            player.StartLevelIntro(carX + 40f, -1f);
        } else if (time == 80) {
            lights.SetSprite(sprites[54]);
        } else if (time == 122) {
            lights.SetSprite(null);
            lights.SetActive(false);

            // The door opens upward: y goes from carY - 3 to carY - 13, then it switches to sprite
            // 56 at (36, -22). The closing steps at 170 and 176 reverse these positions.
            door.SetPos(carX + 24f, carY - 3f);
            door.SetSprite(sprites[55]);
            door.SetActive(true);
        } else if (time == 128) {
            door.SetPos(carX + 24f, carY - 13f);
        } else if (time == 134) {
            door.SetSprite(sprites[56]);
            door.SetPos(carX + 36f, carY - 22f);
        } else if (time == 137) {
            head.SetPos(carX + 31f, carY - 4f);
            head.SetActive(true);
        } else if (time == 141) {
            head.SetPos(carX + 28f, carY - 11f);
        } else if (time == 147) {
            head.SetSprite(sprites[51]);
            head.SetPos(carX + 31f, carY - 9f);
        } else if (time == 153) {
            head.SetSprite(null);
            head.SetActive(false);
            if (((playerNr == 1) && (game.playerOnA)) || ((playerNr == 2) && (game.playerOnB))) {
                player.StartLevelIntroRunToX(walkToX);
            }
        } else if (time == 170) {
            door.SetSprite(sprites[55]);
            door.SetPos(carX + 24f, carY - 13f);
        } else if (time == 176) {
            main.snd.PlayGameSound("CarDoorClose2");
            door.SetPos(carX + 24f, carY - 3f);
        } else if (time == 182) {
            door.SetSprite(null);
            door.SetActive(false);
        } else if (time == 240 - delay) {
            isOK = false;
        }
    }

    /// <summary>
    /// Hides the car body and hands the crate to game.ActivateObject before activating the crate
    /// itself. Clearing carCrate makes repeat calls do nothing, makes the FrameEvent check skip,
    /// and stops Kill from killing the crate.
    /// </summary>
    public void StartCarCrate() {
        if (carCrate != null) {
            car.SetSprite(null);
            car.SetActive(false);

            game.ActivateObject(carCrate);
            carCrate.ActivateObject();
            carCrate = null;
        }
    }

    /// <summary>
    /// MowMan timeline. Its door, head and lights are children of the car, so every SetPos here
    /// uses car-relative numbers. The door opens through sprites 55, 56, 57, 77 and 78 while the
    /// head climbs through sprites 51 and 79 to 83. Closing runs 77, 57, 56 and back to 55.
    /// </summary>
    private void DoCar3() {
        time++;

        // Smoke stops at 123, the same frame the lights are switched off, rather than at 130 as in
        // the SawJaw timeline.
        if ((time < 123) && (((time + 100) % 10) == 3)) {
            game.effects.AddEffect("smoke2", 4, (carX + 4f - 5f), (carY + 22f - 10f), -1f, 0f, 1, null, "Effects", 96);
        }

        // This check is a separate if, so the player start at time 1 cannot be blocked by the
        // light steps below.
        if (time == 1) {
            player.StartLevelIntro(carX + 96, -1);
        }

        if (time == 112) {
            lights.SetSprite(sprites[54]);
        } else if (time == 123) {
            // The lights sprite is not cleared here. Only the object is deactivated.
            lights.SetActive(false);
        } else if (time == 136) {
            main.snd.PlayGameSound("CarDoorOpen");
            door.SetSprite(sprites[56]);
            door.SetPos(59, 10);
            head.SetPos(68, 5);
            head.SetActive(true);
        } else if (time == 140) {
            door.SetSprite(sprites[57]);
            door.SetPos(59, 9);
            head.SetSprite(sprites[51]);
            head.SetPos(70, 2);
        } else if (time == 144) {
            door.SetSprite(sprites[77]);
            head.SetSprite(sprites[79]);
            head.SetPos(69, -2);
        } else if (time == 148) {
            door.SetSprite(sprites[78]);
            door.SetPos(59, 3);
            head.SetSprite(sprites[80]);
            head.SetPos(71, -5);
        } else if (time == 152) {
            head.SetSprite(sprites[81]);
            head.SetPos(75, -12);
        } else if (time == 159) {
            head.SetSprite(sprites[82]);
            head.SetPos(75, -10);
        } else if (time == 163) {
            head.SetSprite(sprites[83]);
            head.SetPos(79, -12);
        } else if (time == 167) {
            head.SetActive(false);
            if (((playerNr == 1) && (game.playerOnA)) || ((playerNr == 2) && (game.playerOnB))) {
                player.StartLevelIntroRunToX(walkToX);
            }
        } else if (time == 184) {
            door.SetSprite(sprites[77]);
            door.SetPos(59, 9);
        } else if (time == 188) {
            door.SetSprite(sprites[57]);
        } else if (time == 192) {
            main.snd.PlayGameSound("CarDoorClose1");
            door.SetSprite(sprites[56]);
            door.SetPos(59, 10);
        } else if (time == 196) {
            door.SetSprite(sprites[55]);
            door.SetPos(57, 12);
        }

        // This end check is a separate if rather than part of the chain above, so it still fires
        // when 240 - delay matches one of the step frames.
        if (time == 240 - delay) {
            isOK = false;
        }
    }

    /// <summary>
    /// Guarded by car: the door, lights and head were created together with the car, so they are
    /// killed in the same block, and a second call skips it. The crate is only killed if it was
    /// never handed over by StartCarCrate.
    /// </summary>
    public void Kill() {
        if (car != null) {
            car.Kill();
            car = null;
            door.Kill();
            door = null;
            lights.Kill();
            lights = null;
            head.Kill();
            head = null;
            sprites = null;
            player = null;
            main = null;
            gfx = null;
            game = null;
        }

        if (carCrate != null) {
            carCrate.Kill();
            carCrate = null;
        }
    }
}

/// <summary>
/// Runs a lift ride: the platform rises 160 px while one or two PlayerElevator riders keep their
/// player standing on it. Once every rider has finished, player control is restored and the intro
/// ends.
/// </summary>
public class LevelIntroElevator : GeneralObject {
    private const string RUN = "run";
    /// <summary>
    /// p1on starts true. p2on only becomes true when a second player exists. Each flag drops when
    /// its rider's FrameEvent returns false, and that rider is not called again.
    /// </summary>
    private bool p1on = true;
    private bool p2on;
    private LevelIntroElevator.PlayerElevator p1;
    private LevelIntroElevator.PlayerElevator p2;
    private SpriteObject elevator;
    private SpriteObject elevatorLight;
    private int time;
    private string status;
    private int lightTime;

    private AudioSource elevatorLoop;

    private int fromY;
    private int toY;
    private Sprite[] frames;

    public LevelIntroElevator(Main inMain, int inArea) {
        SetGeneralVars(inMain, 200, 400);
        keepActive = true;

        // These clips are registered here because DoFrameEvent later starts and stops sounds by
        // these names.
        snd.AddLevelClip("ElevatorLoop", "Audio/Effects/Effects/Elevator_Loop");
        snd.AddLevelClip("ElevatorStop", "Audio/Effects/Effects/Elevator_Stop");

        int gfxNr;
        int startX;
        int lightX;
        // Area 4 uses Elevator3 frame 19 at x 48, moving from 560 to 400. Every other area uses
        // Elevator2 frame 0 at x 128, moving from 576 to 416. Both rides cover 160 px.
        if (inArea == 4) {
            fromY = 560;
            toY = 400;
            startX = 48;
            gfxNr = 19;
            p1 = new LevelIntroElevator.PlayerElevator(main, os.player, inArea, toY, startX);
            if (os.playerOnB) {
                p2 = new LevelIntroElevator.PlayerElevator(main, os.playerB, inArea, toY, startX);
                p2on = true;
            }
            frames = gfx.GetLevelGfx("LevelObjects/Elevators/Elevator3");
            elevator = new SpriteObject(main, "introelevator", frames[gfxNr], startX, fromY, null, "Level", 10);
            lightX = 13;
        } else {
            fromY = 576;
            toY = 416;
            startX = 128;
            gfxNr = 0;
            p1 = new LevelIntroElevator.PlayerElevator(main, os.player, inArea, toY, startX);
            if (os.playerOnB) {
                p2 = new LevelIntroElevator.PlayerElevator(main, os.playerB, inArea, toY, startX);
                p2on = true;
            }
            frames = gfx.GetLevelGfx("LevelObjects/Elevators/Elevator2");
            elevator = new SpriteObject(main, "introelevator", frames[gfxNr], startX, fromY, null, "Level", 10);
            lightX = 72;
        }

        // The light is parented to the elevator transform, so it rides along at the local position
        // (lightX, 5). It starts on frame 3.
        elevatorLight = new SpriteObject(main, "light", frames[3], lightX, 5, elevator.GetTransform(), "Level", 11);
        lightTime = 0;
        status = RUN;
        time = 0;

        // Movement is switched off here with SetMoveOK(false, false) and switched back on with
        // (true, true) when both riders finish.
        os.SetMoveOK(false, false);
    }

    public override void ActivateObject() {
        if (elevator != null) { elevator.SetActive(true); }
    }

    public override void InactivateObject() {
        if (elevator != null) { elevator.SetActive(false); }
    }

    public override void DoFrameEvent() {
        if (status == RUN) {
            time++;

            // The light runs a 60-frame cycle. lightTime 10, 20, 30 and 40 show frames 4 to 7 (3 +
            // lightTime / 10), 50 clears the sprite, and after 58 the counter resets to -1. The
            // next increment gives 0, which shows frame 3 again.
            lightTime++;
            if ((lightTime % 10) == 0) {
                if (lightTime < 50) {
                    elevatorLight.SetSprite(frames[3 + (lightTime / 10)]);
                } else {
                    elevatorLight.SetSprite(null);
                }
            }
            if (lightTime > 58) {
                lightTime = -1;
            }

            // On frame 1 the ride starts at fromY and the loop starts at volume 0. Frames 2 to 39
            // fade it in as time / 40, so frame 20 gives 0.5. At frame 135 the loop is replaced by
            // the stop clip and the reference is cleared.
            if (time == 1) {
                y = fromY;
                elevatorLoop = snd.StartEnemyLoop("ElevatorLoop", 0f, "level");
            } else if (time < 40) {
                elevatorLoop.volume = (float)time / 40f;
            }
            if (time == 135) {
                snd.StopEnemyLoopInstant(elevatorLoop, "ElevatorStop");
                elevatorLoop = null;
            }

            // y is eased toward toY each frame, and the sprite is drawn 32 px above it. Riders
            // receive this y and finish once it reaches toY or less.
            y = os.LimitSmoothTo(1f, y, toY, 10f, 0.2f);
            elevator.SetPosY(y - 32);

            if (p1on && (p1.FrameEvent(y) == false)) {
                p1on = false;
            }
            if (p2on && (p2.FrameEvent(y) == false)) {
                p2on = false;
            }

            // Status leaves RUN here, so no later frame repeats this block. The light is set to
            // frame 12 and stays there, since the blink cycle only runs inside RUN.
            if (p1on == false && p2on == false) {
                os.showMessage.Show("EngageMessage");
                os.SetMoveOK(true, true);
                status = "done";
                elevatorLight.SetSprite(frames[12]);
                keepActive = false;
                os.levelIntro = false;
            }
        }
    }

    /// <summary>
    /// Returns the loop only if it is still playing, for example when the object is killed before
    /// frame 135.
    /// </summary>
    private void KillLoop() {
        if (elevatorLoop != null) {
            snd.ReturnEnemyLoop(elevatorLoop, true);
            elevatorLoop = null;
        }
    }

    public override void Kill() {
        KillLoop();
        if (p1 != null) { p1.Kill(); p1 = null; }
        if (p2 != null) { p2.Kill(); p2 = null; }
        // The light is killed inside the elevator's guard because it is a child of the elevator
        // and was created with it.
        if (elevator != null) { elevator.Kill(); elevator = null; elevatorLight.Kill(); elevatorLight = null; }
        frames = null;
    }

    /// <summary>
    /// Holds one player on the lift. Player 1 starts play on the frame the lift arrives, while
    /// player 2 waits 20 more frames. FrameEvent returns false once play has started.
    /// </summary>
    private class PlayerElevator {
        private Main main;
        private Gfx gfx;
        private Game game;
        private Player player;
        private float x;
        private float y;
        private float speedY;
        private int toY;
        private int time;
        private string status;
        private int playerNr;

        public PlayerElevator(Main inMain, Player inPlayer, int inArea, int inToY, int inElevatorX) {
            main = inMain; game = main.game; gfx = main.gfx;
            player = inPlayer;
            playerNr = player.playerNr;
            player.gameStatus = "introstand";
            y = 500;
            toY = inToY;

            // In area 4, player 1 stands at 48 + 52 = 100 and player 2 at 48 + 12 = 60. Elsewhere,
            // player 1 is at 128 + 37 = 165 and player 2 at 128 + 112 = 240.
            if (inArea == 4) {
                x = (playerNr == 1 ? 52 : 12) + inElevatorX;
            } else {
                x = (playerNr == 2 ? 112 : 37) + inElevatorX;
            }
            status = RUN;
            time = 0;
        }

        public bool FrameEvent(float inY) {
            if (status == RUN) {
                time++;
                if (time == 1) {
                    player.gameStatus = "introstand";
                } else if (time == 100 && playerNr == 1) {
                    player.SetTopAnim("lookback");
                }
                y = inY;
                // The player is repositioned every frame from the lift y passed in, so they move
                // exactly with the platform.
                player.SetPlayerPos(x, y, 1);

                if (inY <= toY) {
                    if (playerNr == 1) {
                        player.IntroStartPlay(false, true);
                        return false;
                    } else {
                        // Resetting time lets the wait branch count 20 fresh frames after arrival.
                        status = "wait";
                        time = 0;
                    }
                }
            } else if (status == "wait") {
                time++;
                if (time >= 20) {
                    player.IntroStartPlay(false, true);
                    return false;
                }
            }
            return true;
        }

        public void Kill() {
            main = null;
            gfx = null;
            game = null;
            player = null;
        }
    }
}

/// <summary>
/// Moves each player diagonally up the escalator until they reach x 210, then sends them running.
/// Thirty frames after both riders finish, it moves the two screen animations to the Level layer,
/// records a persistent flag and kills itself.
/// </summary>
public class LevelIntroEscalator : GeneralObject {
    private const string RUN = "run";
    private bool p1on = true;
    private bool p2on;
    private LevelIntroEscalator.PlayerEscalator p1;
    private LevelIntroEscalator.PlayerEscalator p2;
    private SpriteObject front;
    private AnimObject tv1;
    private AnimObject tv2;
    private int time;
    private string status;

    public LevelIntroEscalator(Main inMain) {
        SetGeneralVars(inMain, 165, 304);
        keepActive = true;
        p1 = new LevelIntroEscalator.PlayerEscalator(main, os.player);
        if (os.playerOnB) {
            p2 = new LevelIntroEscalator.PlayerEscalator(main, os.playerB);
            p2on = true;
        }
        // The front piece is frame 51 of level_2-2, drawn on the Walls layer. The screens are
        // added with AddLevelObject, so Kill only drops references to them and does not kill them.
        front = new SpriteObject(main, "introfront", gfx.GetLevelGfxFrame("LevelObjects/Anims/level_2-2", 51), 70, 90, null, "Walls", 0);
        tv1 = new AnimObject(main, "area2screen2", 205, 164, 0, 0, 0, 0, 0, 0, null, 0, null, 1, "", null, 0, 0, null);
        tv2 = new AnimObject(main, "area2screen3", 153, 158, 0, 0, 0, 0, 0, 0, null, 0, null, 1, "", null, 0, 0, null);
        os.AddLevelObject(tv1);
        os.AddLevelObject(tv2);
        // Unlike the elevator, this intro passes true as the second SetMoveOK argument from the
        // start.
        os.SetMoveOK(false, true);
        status = RUN;
        time = 0;
    }

    public override void DoFrameEvent() {
        if (status == RUN) {
            if (p1on && (p1.FrameEvent() == false)) {
                p1on = false;
            }
            if (p2on && (p2.FrameEvent() == false)) {
                p2on = false;
            }
            if (p1on == false && p2on == false) {
                os.showMessage.Show("EngageMessage");
                os.SetMoveOK(true, true);
                // The "enter" state gives a 30-frame gap after control returns before the screens
                // change layer and the intro clears itself.
                status = "enter";
                return;
            }
        } else if (status == "enter") {
            time++;
            if (time == 30) {
                tv1.subAnim.so.SetLayer("Level");
                tv2.subAnim.so.SetLayer("Level");
                status = "done";
                // When a later LevelIntroEscalator runs while this flag is still present, each
                // rider starts 50 px further along on both axes.
                os.levelPersistentFlags.Add("levelIntro");
                os.levelIntro = false;
                Kill();
                isOK = false;
            }
        }
    }

    public override void Kill() {
        if (p1 != null) { p1.Kill(); p1 = null; }
        if (p2 != null) { p2.Kill(); p2 = null; }
        if (front != null) { front.Kill(); front = null; }
        tv1 = null;
        tv2 = null;
    }

    private class PlayerEscalator {
        private Main main;
        private Gfx gfx;
        private Game game;
        private Player player;
        private float x;
        private float y;
        private float speedY;
        private int time;
        private string status;
        private int playerNr;

        public PlayerEscalator(Main inMain, Player inPlayer) {
            main = inMain; game = main.game; gfx = main.gfx;
            player = inPlayer;
            playerNr = player.playerNr;
            player.gameStatus = "introstand";
            if (playerNr == 1) {
                x = 92;
                y = 140;
            } else {
                x = 72;
                y = 120;
            }
            status = RUN;
            time = 0;
        }

        /// <summary>
        /// x grows by 0.5 per frame, so player 1 needs (210 - 92) / 0.5 = 236 frames and player 2
        /// needs 276. With the flag set, player 1 needs (210 - 142) / 0.5 = 136 frames. y eases
        /// toward 240 and is snapped to it on arrival.
        /// </summary>
        public bool FrameEvent() {
            if (status == RUN) {
                time++;
                if (time == 1 && game.levelPersistentFlags.Contains("levelIntro")) {
                    x = x + 50;
                    y = y + 50;
                }
                if (time == 140 && playerNr == 1) {
                    player.SetTopAnim("lookback");
                }

                x = x + 0.5f;
                if (y < 240) {
                    y = game.LimitSmoothTo(0.5f, y, 240, 10f, 0.2f);
                }
                player.SetPlayerPos(x, y, 1);

                if (x >= 210) {
                    y = 240;
                    player.SetPlayerPos(x, y, 1);
                    // Run targets are 280 - 30 = 250 for player 1 and 220 for player 2, so the two
                    // players do not stop on top of each other.
                    player.StartLevelIntroRunToX(280 - (playerNr * 30));
                    return false;
                }
            }
            return true;
        }

        public void Kill() {
            main = null;
            gfx = null;
            game = null;
            player = null;
        }
    }
}

/// <summary>
/// Players climb over a fence using their own intro sprites, handing control back once they land.
/// Separately, the fence sprite shakes through three frames on its own timeline. That timeline
/// keeps running after the players are done until its jump phase ends.
/// </summary>
public class LevelIntroFence : GeneralObject {
    private const string RUN = "run";
    private bool p1on = true;
    private bool p2on;
    private LevelIntroFence.PlayerFence p1;
    private LevelIntroFence.PlayerFence p2;
    private SpriteObject fence;
    private Sprite[] fenceFrames;
    private int fenceTime;
    private string status;
    private bool doFence = true;
    private string fenceStatus = "climb";

    public LevelIntroFence(Main inMain) {
        SetGeneralVars(inMain, 230, 480);
        keepActive = true;

        snd.AddLevelClip("FenceClimb", "Audio/Effects/Environment/FenceClimb");

        fenceFrames = gfx.GetLevelGfxFrames("LevelObjects/Anims/level_1-3", new int[] { 47, 48, 49 });
        fence = new SpriteObject(main, "fence", fenceFrames[0], 207, 405, null, "Player", -10);
        // Player 1 starts at x 222 when a second player exists and at 232 otherwise. Player 2
        // starts at 242, begins 30 frames later, and has its car drawn at x 78.
        p1 = new LevelIntroFence.PlayerFence(main, os.player, os.playerOnB ? 222 : 232, 494, 168, 0);
        if (os.playerOnB) {
            p2 = new LevelIntroFence.PlayerFence(main, os.playerB, 242, 494, 78, 30);
            p2on = true;
        }
        status = RUN;
    }

    public override void ActivateObject() {
        fence.SetActive(true);
        if (p1 != null) { p1.SetActive(true); }
        if (p2 != null) { p2.SetActive(true); }
    }

    public override void InactivateObject() {
        fence.SetActive(false);
        if (p1 != null) { p1.SetActive(false); }
        if (p2 != null) { p2.SetActive(false); }
    }

    public override void DoFrameEvent() {
        if (status == RUN) {
            if (p1on && (p1.FrameEvent() == false)) {
                p1on = false;
            }
            if (p2on && (p2.FrameEvent() == false)) {
                p2on = false;
            }
            // Reaching this block does not kill the object. The fence animation below carries on
            // after the players have finished.
            if (p1on == false && p2on == false) {
                os.showMessage.Show("EngageMessage");
                os.objectMoveCam = false;
                status = "done";
                keepActive = false;
            }
        }

        if (doFence) {
            fenceTime++;
            if (fenceStatus == "climb") {
                // During the climb phase the pattern repeats every 50 frames. For example,
                // fenceTime 52 gives 52 % 50 = 2 and shows frame 1, and fenceTime 60 shows frame
                // 2.
                switch (fenceTime % 50) {
                    case 2:
                    case 24:
                        Fence(1);
                        break;
                    case 7:
                    case 20:
                    case 30:
                    case 49:
                        Fence(0);
                        break;
                    case 10:
                    case 35:
                        Fence(2);
                        break;
                }
                // After 135 frames the counter restarts for the jump phase. The return skips that
                // phase for this frame.
                if (fenceTime >= 135) {
                    fenceTime = 0;
                    fenceStatus = "jump";
                    return;
                }
            } else if (fenceStatus == "jump") {
                // Up to frame 64 the fence changes every 2 frames in the order 1, 0, 2, 0. From 65
                // to 160 it follows a 48-frame pattern: 80 shows frame 2, 96 frame 0, 104 frame 1,
                // 112 frame 0 and 128 frame 2. After 160 the animation stops for good.
                if (fenceTime <= 64) {
                    if ((fenceTime % 8) == 0) Fence(0); else
                    if ((fenceTime % 8) == 2) Fence(1); else
                    if ((fenceTime % 8) == 4) Fence(0); else
                    if ((fenceTime % 8) == 6) Fence(2);
                } else if (fenceTime <= 160) {
                    if ((fenceTime % 48) == 0) Fence(0); else
                    if ((fenceTime % 48) == 8) Fence(1); else
                    if ((fenceTime % 48) == 16) Fence(0); else
                    if ((fenceTime % 48) == 32) Fence(2);
                } else {
                    doFence = false;
                    fenceTime = 0;
                }
            }
        }
    }

    private void Fence(int inNr) {
        fence.SetSprite(fenceFrames[inNr]);
    }

    public override void Kill() {
        if (fence != null) { fence.Kill(); fence = null; }
        if (p1 != null) { p1.Kill(); p1 = null; }
        if (p2 != null) { p2.Kill(); p2 = null; }
    }

    private class PlayerFence {
        private Main main;
        private Gfx gfx;
        private Game game;
        private float x;
        private float y;
        private SpriteObject sprite;
        private SpriteObject car;
        private Player player;
        private Sprite[] frames;
        private int time;
        private string status;
        private int frameNr;
        private int frameTime;

        /// <summary>
        /// A positive inWait starts time at -inWait in the "wait" state, so climbing begins after
        /// that many frames. The car sprite is frame 0 of the intro set, placed at y 480 on the
        /// Level layer.
        /// </summary>
        public PlayerFence(Main inMain, Player inPlayer, float inX, float inY, float inCarX, int inWait = 0) {
            main = inMain; game = main.game; gfx = main.gfx;
            x = inX;
            y = inY;
            player = inPlayer;
            frames = gfx.GetLevelGfx("Players/" + player.character + "/Intro");
            sprite = new SpriteObject(main, "p1intro", frames[1], (int)x, (int)y, null, "Enemies2", 10);
            car = new SpriteObject(main, "p1introcar", frames[0], (int)inCarX, 480, null, "Level", -10);
            status = "climb";
            time = 0;
            if (inWait > 0) {
                status = "wait";
                time = -inWait;
            }
        }

        /// <summary>
        /// Steps run through wait, climb, over, fall and ground. The method returns false only
        /// after 20 frames on the ground, once control and play have been handed back.
        /// </summary>
        public bool FrameEvent() {
            time++;
            if (status == "climb") {
                if (time == 1) {
                    player.StartLevelIntro(x, y);
                } else if (time == 20) {
                    main.snd.PlayLevelGameSound("FenceClimb");
                }
                // The climb rises 0.4 px per frame. From y 494 to 446 this takes 120 frames, with
                // climb frames 1 to 6 cycling every 10 frames.
                y = y - 0.4f;
                frameTime++;
                if (frameTime >= 10) {
                    frameTime = 0;
                    frameNr++;
                    if (frameNr > 6) frameNr = 1;
                    sprite.SetSprite(frames[frameNr]);
                }
                // Passing 446 snaps the sprite up to 431 for the over-the-top frames.
                if (y <= 446) {
                    y = 431;
                    status = "over";
                    time = 0;
                    sprite.SetSprite(frames[7]);
                }
                sprite.SetPosY(y);
                // locY and locX are copied from the intro sprite each frame so the player's stored
                // position follows it.
                player.locY = y;
            } else if (status == "over") {
                x = x + 0.3f;
                sprite.SetPosX(x);
                player.locX = x;
                switch (time) {
                    case 8:
                        sprite.SetSprite(frames[8]);
                        break;
                    case 15:
                        sprite.SetSprite(frames[9]);
                        break;
                    case 24:
                        sprite.SetSprite(frames[10]);
                        sprite.SetLayer("Player");
                        break;
                }
                if (time > 24) {
                    // After frame 24 the sprite rises by (time - 24) / 2 per frame: 0.5 at time
                    // 25, then 1, 1.5, and so on until the fall starts at 30.
                    y = y - ((time - 24) / 2f);
                    sprite.SetPosY(y);
                    player.locY = y;
                }
                if (time >= 30) {
                    status = "fall";
                    time = 0;
                    sprite.SetActive(false);
                    // The player is placed at the sprite's final position before the sprite is
                    // hidden. Player 1 jumps with speeds (2, -2) and player 2 with (4, -2.5), so
                    // the two land at different spots.
                    player.StartLevelIntro(sprite.x, sprite.y);
                    player.IntroStartPlay(false, false);
                    player.GoPlayer(1, 0, 0, 0, false);
                    player.speedX = (player.playerNr == 1 ? 2 : 4f);
                    player.speedY = (player.playerNr == 1 ? -2 : -2.5f);
                    game.AddLandEffect((int)x, (int)y, 1, true, false);
                    player.animFallTime = 30;
                    player.gameStatus = "moveright";
                }
            } else if (status == "fall") {
                if (player.status == "ground") {
                    status = "ground";
                    player.gameStatus = "play";
                    time = 0;
                }
            } else if (status == "ground") {
                // time was reset when the ground state began, so this waits 20 frames after
                // landing.
                if (time >= 20) {
                    game.SetMoveOK(true, true);
                    player.IntroStartPlay(false, true);
                    return false;
                }
            } else if (status == "wait") {
                if (time >= 0) {
                    status = "climb";
                    time = 0;
                }
            }
            return true;
        }

        /// <summary>
        /// Only the car sprite is toggled. The climbing sprite keeps its own state.
        /// </summary>
        public void SetActive(bool inVal) {
            if (car != null) { car.SetActive(inVal); }
        }

        public void Kill() {
            if (sprite != null) {
                sprite.Kill();
                sprite = null;
            }
            if (car != null) {
                car.Kill();
                car = null;
            }
            frames = null;
            main = null;
            game = null;
            gfx = null;
        }
    }
}

/// <summary>
/// Players slide down a ladder into the level while this object drives the camera, then each rider
/// hands control back after landing. Once both are done, the object kills itself and clears isOK.
/// </summary>
public class LevelIntroLadder : GeneralObject {
    private const string RUN = "run";
    private bool p1on = true;
    private bool p2on;
    private LevelIntroLadder.PlayerLadder p1;
    private LevelIntroLadder.PlayerLadder p2;
    private string status;
    private float camY;

    public LevelIntroLadder(Main inMain) {
        SetGeneralVars(inMain, 165, 304);
        keepActive = true;

        snd.AddLevelClip("LadderSlide", "Audio/Effects/Environment/LadderSlide");

        p1 = new LevelIntroLadder.PlayerLadder(main, os.player, x, 0);
        if (os.playerOnB) {
            // Player 2 starts at y -100, so they land after player 1.
            p2 = new LevelIntroLadder.PlayerLadder(main, os.playerB, x, -100);
            p2on = true;
        }
        os.objectMoveCam = true;
        status = RUN;
    }

    public override void DoFrameEvent() {
        if (status == RUN) {
            Vector2 camValues;
            // The camera's y is eased toward the computed value, while its x follows directly.
            // Each axis also adds its boing offset every frame.
            camValues = os.GetCamValues(1, 0f, 0f, false, 1f, -1f);
            camY = os.LimitSmoothTo(1f, camY, camValues.y, 10f, 0.1f);
            os.camX = camValues.x + os.camBoingX.FrameEvent();
            os.camY = camY + os.camBoingY.FrameEvent();
            if (p1on && (p1.FrameEvent() == false)) {
                p1on = false;
            }
            if (p2on && (p2.FrameEvent() == false)) {
                p2on = false;
            }
            if (p1on == false && p2on == false) {
                os.showMessage.Show("EngageMessage");
                os.objectMoveCam = false;
                status = "done";
                Kill();
                isOK = false;
            }
        }
    }

    public override void Kill() {
        if (p1 != null) { p1.Kill(); p1 = null; }
        if (p2 != null) { p2.Kill(); p2 = null; }
    }

    private class PlayerLadder {
        private Main main;
        private Gfx gfx;
        private Game game;
        private float x;
        private float y;
        private float speedY;
        private SpriteObject sprite;
        private Player player;
        private Sprite[] frames;
        private int time;
        private string status;
        private int frameNr;
        private int frameTime;

        public PlayerLadder(Main inMain, Player inPlayer, float inX, float inY) {
            main = inMain; game = main.game; gfx = main.gfx;
            x = inX;
            y = inY;
            player = inPlayer;
            frames = gfx.GetLevelGfx("Players/" + player.character + "/Intro");
            sprite = new SpriteObject(main, "p1intro", frames[12], (int)x, (int)y, null, "Player", 0);
            status = "glide";
            time = 0;

            // Player 1 falls at 2 px per frame and needs 108 frames from 0 to 215. Player 2 falls
            // at 2.5 px per frame and needs (215 + 100) / 2.5 = 126 frames.
            speedY = (player.playerNr == 1 ? 2 : 2.5f);
        }

        public bool FrameEvent() {
            time++;
            if (status == "glide") {
                // The slide sound starts on frame 1 for player 1 and on frame 20 for player 2.
                if (time == (player.playerNr == 1 ? 1 : 20)) {
                    main.snd.PlayLevelGameSound("LadderSlide");
                }
                frameTime++;
                // The slide animation cycles through frames 12, 13 and 14, changing every 3
                // frames.
                if (frameTime >= 3) {
                    frameTime = 0;
                    frameNr++;
                    if (frameNr > 2) frameNr = 0;
                    sprite.SetSprite(frames[12 + frameNr]);
                }
                if (time == 1) {
                    // The player intro always starts at (164, 215), the height where the slide
                    // ends, whatever x was passed in.
                    player.StartLevelIntro(164, 215);
                }
                y += speedY;
                sprite.SetPosY(y);
                if (y >= 215) {
                    status = "fall";
                    time = 0;
                    sprite.SetActive(false);
                    player.IntroStartPlay(false, false);
                    player.speedY = 3;
                    player.GoPlayer(0, 0, 0, 0, false);
                    player.animFallTime = 30;
                }
            } else if (status == "fall") {
                if (player.status == "ground") {
                    game.SetMoveOK(true, true);
                    game.levelIntro = false;
                    // When two players are present, player 1 runs to x 200 after landing instead
                    // of starting play immediately.
                    if ((player.playerNr == 1) && (game.playerOnB)) {
                        player.StartLevelIntroRunToX(200);
                    } else {
                        player.IntroStartPlay(false, true);
                    }
                    return false;
                }
            }
            return true;
        }

        public void Kill() {
            if (sprite != null) {
                sprite.Kill();
                sprite = null;
            }
            frames = null;
            main = null;
            game = null;
            gfx = null;
        }
    }
}
