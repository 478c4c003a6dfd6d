/*
 * Runs the per-frame game loop and the camera for the Game component. Update calls UpdateGame
 * once, or twice when fps30 is set, and UpdateGame branches on gameStatus to choose which
 * subsystems step. In play, keyboard, gamepad and touch input become held-key flags (GoKeys),
 * those flags become per-player move values (GoHandleInput), and then players, bullets, camera,
 * objects, effects, sound, timers and HUD step in that order. GoCam builds a camera target from
 * one or two players, applies hidden-area clamps and top-edge easing, smooths toward the target
 * and moves the level, middle and background layers. The hidden-area lists are kept in step with
 * explicit length counters by the Add/Remove methods, and screen-range and hide-position queries
 * read the current camera values.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

public partial class Game : MonoBehaviour
{
    /// <summary>
    /// The second pass runs with inUpdateControls false, so input is polled once but everything
    /// else, timers included, advances two steps in one Update call.
    /// </summary>
    private void Update()
    {
        UpdateGame();
        if (fps30)
        {
            UpdateGame(false);
        }
    }

    /// <summary>
    /// PLAY is compared as a constant while the other states use string literals; each branch steps
    /// a different subset of subsystems.
    /// </summary>
    private void UpdateGame(bool inUpdateControls=true)
    {
        if (gameStatus == PLAY)
        {
            if (inUpdateControls)
            {
                // Input is gathered only on the first pass of a frame; the second pass reuses the
                // flags already set.
                touchButtons.GetInput();
                gamepad.GetInput();
                GoKeys();
            }
            gamepad.GoGameControls();
            GoHandleInput();
            // The input step can switch the status to "gameMenu"; returning here skips the rest of
            // the step, including the showMessage update at the end.
            if (gameStatus == "gameMenu")
            {
                return;
            }
            if (playerOnA)
            {
                // playerALimitX and playerBLimitX were written by the previous GoCam call, because
                // GoCam runs after the players, so the limits lag one step.
                player.GoPlayer(goX, goJump, playerALimitX, goDuck, goDash);
            }
            if (playerOnB)
            {
                playerB.GoPlayer(goXB, goJumpB, playerBLimitX, goDuckB, goDashB);
            }
            bulletEffects.Update();
            GoBullets();
            // The camera runs after players and bullets so it follows their positions from this
            // step.
            GoCam();
            GoObjects(true);
            flyingObjects.FrameEvent();
            effects.FrameEvent();
            if (flamesOn)
            {
                flames.FrameEvent(true);
            }
            snd.FrameEvent();
            // These counters advance once per pass, so twice per Update when fps30 is set.
            if (timerActive)
            {
                gameTime++;
                levelTime++;
                continueTime++;
            }
            hud.FrameEvent();
            // Click is sent on every step while action is held, but ClickOff only once, on the
            // step the action is released, because actionKeyOn records that a click was sent.
            if (goAction)
            {
                actionButton.Click();
                actionKeyOn = true;
            }
            else
            {
                if (actionKeyOn)
                {
                    actionButton.ClickOff();
                    actionKeyOn = false;
                }
            }
            if (goActionB)
            {
                actionButton.Click2();
                actionKeyOnB = true;
            }
            else
            {
                if (actionKeyOnB)
                {
                    actionButton.ClickOff2();
                    actionKeyOnB = false;
                }
            }
        }
        else if (gameStatus == "gameover")
        {
            // During gameover the world keeps running without input, camera or HUD updates.
            time++;
            GoBullets();
            GoObjects(true);
            flyingObjects.FrameEvent();
            effects.FrameEvent();
            if (flamesOn)
            {
                flames.FrameEvent(true);
            }
            snd.FrameEvent();
            // The check comes after the updates because any of them can change gameStatus; any
            // status other than gameover or gamefreeze is forced to gamefreeze with time reset to
            // 0.
            if (gameStatus != "gameover" && gameStatus != "gamefreeze")
            {
                Debug.LogError(gameStatus + " has interupted gameover state. Swapping to gamefreeze to avoid problems.");
                gameStatus = "gamefreeze";
                time = 0;
            }
        }
        else if (gameStatus == "gamefreeze")
        {
            // Only the time counter advances while frozen.
            time++;
        }
        else if (gameStatus == "pause")
        {
            // Input is still read during pause so that Escape, through GoKeys, and the menu switch
            // can be reached; the game timers are not advanced here.
            if (inUpdateControls)
            {
                touchButtons.GetInput();
                gamepad.GetInput();
                GoKeys();
            }
            gamepad.GoGameControls();
            GoHandleInput();
            if (gameStatus == "gameMenu")
            {
                return;
            }
            if (runPlayersDuringPause)
            {
                // Shoot and throw are cleared and GoPlayer gets zero input, so players can finish
                // their motion without acting.
                if (playerOnA)
                {
                    player.goShoot = false;
                    player.goThrow = false;
                    player.GoPlayer(0, 0, playerALimitX, 0, false);
                }
                if (playerOnB)
                {
                    playerB.goShoot = false;
                    playerB.goThrow = false;
                    playerB.GoPlayer(0, 0, playerBLimitX, 0, false);
                }
            }
            GoBullets();
            GoCam();
            GoObjects(false);
            if (pauseObject != null)
            {
                pauseObject.FrameEvent();
            }
            flyingObjects.FrameEvent();
            effects.FrameEvent();
            snd.FrameEvent();
            hud.FrameEvent();
            if (flamesOn)
            {
                flames.FrameEvent(false);
            }
        }
        else if (gameStatus == "waitplay")
        {
            // The camera is snapped to its target rather than smoothed while waiting to start.
            InstantCam();
        }
        else if (gameStatus == "levelDone")
        {
            // No input or camera update here; a status change caused during this step is only
            // logged, not corrected.
            if (runPlayersDuringPause)
            {
                if (playerOnA)
                {
                    player.goShoot = false;
                    player.goThrow = false;
                    player.GoPlayer(0, 0, playerALimitX, 0, false);
                }
                if (playerOnB)
                {
                    playerB.goShoot = false;
                    playerB.goThrow = false;
                    playerB.GoPlayer(0, 0, playerBLimitX, 0, false);
                }
            }
            hud.FrameEvent();
            flyingObjects.FrameEvent();
            effects.FrameEvent();
            if (gameStatus != "levelDone")
            {
                Debug.LogError(gameStatus + " has interupted levelDone state. This has needs to be adressed!");
            }
        }
        // This runs in every status unless an earlier branch has returned.
        if (showMessageOn)
        {
            showMessage.FrameEvent();
        }
    }

    /// <summary>
    /// Clears every held-key flag, the dash move flags, the scripted override values (the O fields)
    /// and both shoot-hold counters.
    /// </summary>
    private void ResetKeys()
    {
        leftKey = leftKeyB = rightKey = rightKeyB = jumpKey = jumpKeyB = duckKey = duckKeyB = coverKey = coverKeyB = shootKey = shootKeyB = actionKey = actionKeyB = throwKey = throwKeyB = goDash = goDashB = false;
        goXO = goXBO = goJumpO = goJumpBO = goDuckO = goDuckBO = shootHold = shootHoldB = 0;
    }

    /// <summary>
    /// Only disabling with inReset clears all three input sources, so no key stays latched when
    /// movement is enabled again. While okMove is false, GoHandleInput uses the O override values
    /// instead of keys.
    /// </summary>
    public void SetMoveOK(bool inVal, bool inReset=true)
    {
        if (!inVal&&inReset)
        {
            ResetKeys();
            gamepad.Reset();
            touchButtons.ResetButtons();
        }
        okMove = inVal;
    }

    public void ResetPlayersKeys()
    {
        ResetPlayerKeys(1);
        ResetPlayerKeys(2);
    }

    /// <summary>
    /// Any value other than 1 resets player B; the override values and shoot-hold counters are left
    /// as they are.
    /// </summary>
    public void ResetPlayerKeys(int inPlayer)
    {
        if (inPlayer==1)
        {
            leftKey = rightKey = jumpKey = duckKey = coverKey = actionKey = throwKey = shootKey = dashKey = false;
        }
        else
        {
            leftKeyB = rightKeyB = jumpKeyB = duckKeyB = coverKeyB = actionKeyB = throwKeyB = shootKeyB = dashKeyB = false;
        }
    }

    public void ResetPlayersLastKeys()
    {
        ResetPlayerLastKey(1);
        ResetPlayerLastKey(2);
    }

    /// <summary>
    /// Clears the direction latch that GoHandleInput uses to hold a tapped direction.
    /// </summary>
    public void ResetPlayerLastKey(int inPlayer)
    {
        if (inPlayer == 1)
        {
            lastKey = 0;
            lastKeyTime = 0;
        }
        else
        {
            lastKeyB = 0;
            lastKeyTimeB = 0;
        }
    }

    /// <summary>
    /// Each flag changes only on a press or release event in the frame it is read, so a release in
    /// a frame where GoKeys is not called (gameover, levelDone) leaves the flag true until a reset.
    /// </summary>
    private void GoKeys()
    {
        if (Input.GetKeyDown(keyboard.LeftKey_p0))
        {
            leftKey = true;
        }
        if (Input.GetKeyUp(keyboard.LeftKey_p0))
        {
            leftKey = false;
        }
        if (Input.GetKeyDown(keyboard.RightKey_p0))
        {
            rightKey = true;
        }
        if (Input.GetKeyUp(keyboard.RightKey_p0))
        {
            rightKey = false;
        }
        if (Input.GetKeyDown(keyboard.UpKey_p0))
        {
            coverKey = true;
        }
        if (Input.GetKeyUp(keyboard.UpKey_p0))
        {
            coverKey = false;
        }
        if (Input.GetKeyDown(keyboard.DownKey_p0))
        {
            duckKey = true;
        }
        if (Input.GetKeyUp(keyboard.DownKey_p0))
        {
            duckKey = false;
        }
        if (Input.GetKeyDown(keyboard.JumpKey_p0))
        {
            jumpKey = true;
        }
        if (Input.GetKeyUp(keyboard.JumpKey_p0))
        {
            jumpKey = false;
        }
        if (Input.GetKeyDown(keyboard.ShootKey_p0))
        {
            shootKey = true;
        }
        if (Input.GetKeyUp(keyboard.ShootKey_p0))
        {
            shootKey = false;
        }
        if (Input.GetKeyDown(keyboard.ActionKey_p0))
        {
            actionKey = true;
        }
        if (Input.GetKeyUp(keyboard.ActionKey_p0))
        {
            actionKey = false;
        }
        if (Input.GetKeyDown(keyboard.ThrowKey_p0))
        {
            throwKey = true;
        }
        if (Input.GetKeyUp(keyboard.ThrowKey_p0))
        {
            throwKey = false;
        }
        if (Input.GetKeyDown(keyboard.DashKey_p0))
        {
            dashKey = true;
        }
        if (Input.GetKeyUp(keyboard.DashKey_p0))
        {
            dashKey = false;
        }
        // Escape is checked in both play and pause, since both states call GoKeys.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PauseGame(false);
        }
        // Keyboard input for player B is read only when the game data says two players.
        if (main.gameData.players == 2)
        {
            if (Input.GetKeyDown(keyboard.LeftKey_p1))
            {
                leftKeyB = true;
            }
            if (Input.GetKeyUp(keyboard.LeftKey_p1))
            {
                leftKeyB = false;
            }
            if (Input.GetKeyDown(keyboard.RightKey_p1))
            {
                rightKeyB = true;
            }
            if (Input.GetKeyUp(keyboard.RightKey_p1))
            {
                rightKeyB = false;
            }
            if (Input.GetKeyDown(keyboard.JumpKey_p1))
            {
                jumpKeyB = true;
            }
            if (Input.GetKeyUp(keyboard.JumpKey_p1))
            {
                jumpKeyB = false;
            }
            if (Input.GetKeyDown(keyboard.UpKey_p1))
            {
                coverKeyB = true;
            }
            if (Input.GetKeyUp(keyboard.UpKey_p1))
            {
                coverKeyB = false;
            }
            if (Input.GetKeyDown(keyboard.DownKey_p1))
            {
                duckKeyB = true;
            }
            if (Input.GetKeyUp(keyboard.DownKey_p1))
            {
                duckKeyB = false;
            }
            if (Input.GetKeyDown(keyboard.ShootKey_p1))
            {
                shootKeyB = true;
            }
            if (Input.GetKeyUp(keyboard.ShootKey_p1))
            {
                shootKeyB = false;
            }
            if (Input.GetKeyDown(keyboard.ThrowKey_p1))
            {
                throwKeyB = true;
            }
            if (Input.GetKeyUp(keyboard.ThrowKey_p1))
            {
                throwKeyB = false;
            }
            if (Input.GetKeyDown(keyboard.ActionKey_p1))
            {
                actionKeyB = true;
            }
            if (Input.GetKeyUp(keyboard.ActionKey_p1))
            {
                actionKeyB = false;
            }
            if (Input.GetKeyDown(keyboard.DashKey_p1))
            {
                dashKeyB = true;
            }
            if (Input.GetKeyUp(keyboard.DashKey_p1))
            {
                dashKeyB = false;
            }   
        }
    }

    /// <summary>
    /// Move values are rebuilt from zero on every step, so a value comes only from keys held now,
    /// from the latch, or from the override values.
    /// </summary>
    private void GoHandleInput()
    {
        goX = 0;
        goJump = 0;
        goDuck = 0;
        // Action, throw and dash are copied before the okMove check; the blocked branch below sets
        // them back to false.
        goAction = actionKey;
        goThrow = throwKey;
        goDash = dashKey;
        goXB = 0;
        goJumpB = 0;
        goDuckB = 0;
        goDashB = dashKeyB;
        goActionB = actionKeyB;
        goThrowB = throwKeyB;
        // The players' shoot and throw flags are cleared on every step before the shooting logic
        // runs.
        if (playerOnA)
        {
            player.goShoot = false;
            player.goThrow = false;
        }
        if (playerOnB)
        {
            playerB.goShoot = false;
            playerB.goThrow = false;
        }
        // With movement blocked, the override values drive the players and every action is
        // suppressed; the return also skips shooting and the direction latch.
        if (!okMove)
        {
            goX = goXO;
            goJump = goJumpO;
            goDuck = goDuckO;
            goAction = false;
            goThrow = false;
            goDash = false;
            goXB = goXBO;
            goJumpB = goJumpBO;
            goDuckB = goDuckBO;
            goActionB = false;
            goThrowB = false;
            goDashB = false;
            return;
        }
        // Right wins when both directions are held. A press while lastKeyTime is 0 latches the
        // direction for 4 steps.
        if (rightKey)
        {
            goX = 1;
            if (lastKeyTime == 0)
            {
                lastKey = 1;
                lastKeyTime = 4;
            }
        }
        else if (leftKey)
        {
            goX = -1;
            if (lastKeyTime == 0)
            {
                lastKey = -1;
                lastKeyTime = 4;
            }
        }
        // Jump is the only value set here without a matching latch.
        if (jumpKey)
        {
            goJump = 1;
        }
        // Duck wins over cover: goDuck is 1 for duck, -1 for cover and 0 for neither.
        if (duckKey)
        {
            goDuck = 1;
        }
        else if (coverKey)
        {
            goDuck = -1;
        }
        // shootHold counts down once per step and keeps firing while it is above zero, even with
        // no shoot key held.
        if (shootHold > 0)
        {
            shootHold--;
        }
        bool continueShoot = true;
        // A throw accepted by Throw ends shooting and auto-fire for this step. With the throw key
        // up, throwManualShot is set to true on every step.
        if (throwKey)
        {
            if (player.Throw())
            {
                player.ReleaseShootKey();
                player.StopAutoFire();
                continueShoot = false;
            }
        }
        else
        {
            player.throwManualShot = true;
        }
        if (continueShoot)
        {
            if (shootKey || shootHold > 0)
            {
                // Shoot receives goDuck, so it sees duck (1), cover (-1) or neither (0).
                player.Shoot(goDuck);
            }
            else
            {
                player.ReleaseShootKey();
            }
        }
        else
        {
            player.ReleaseShootKey();
        }
        // The latch forces goX for 4 steps. A one-step tap of right gives timer 4→3 with goX 1,
        // then 3→2, 2→1 and 1→0, each with goX 1; on step 5 goX is 0. Pressing left during that
        // window still moves right.
        if (lastKeyTime > 0)
        {
            lastKeyTime--;
            goX = lastKey;
        }
        // After this block each Btn field equals its key flag for this step.
        if (rightKey != rightBtn)
        {
            rightBtn = rightKey;
        }
        if (leftKey != leftBtn)
        {
            leftBtn = leftKey;
        }
        if (jumpKey != jumpBtn)
        {
            jumpBtn = jumpKey;
        }
        if (shootKey != shootBtn)
        {
            shootBtn = shootKey;
        }
        if (actionKey != actionBtn)
        {
            actionBtn = actionKey;
        }
        if (throwKey != throwBtn)
        {
            throwBtn = throwKey;
        }
        if (dashKey!=dashBtn)
        {
            dashBtn = dashKey;
        }
        // Player B follows the same rules with its own fields, but has no Btn mirror.
        if (playerOnB)
        {
            if (rightKeyB)
            {
                goXB = 1;
                if (lastKeyTimeB == 0)
                {
                    lastKeyB = 1;
                    lastKeyTimeB = 4;
                }
            }
            else if (leftKeyB)
            {
                goXB = -1;
                if (lastKeyTimeB == 0)
                {
                    lastKeyB = -1;
                    lastKeyTimeB = 4;
                }
            }
            if (jumpKeyB)
            {
                goJumpB = 1;
            }
            if (duckKeyB)
            {
                goDuckB = 1;
            }
            else if (coverKeyB)
            {
                goDuckB = -1;
            }
            if (shootHoldB > 0)
            {
                shootHoldB--;
            }
            bool continueShootB = true;
            if (throwKeyB)
            {
                if (playerB.Throw())
                {
                    playerB.ReleaseShootKey();
                    playerB.StopAutoFire();
                    continueShootB = false;
                }
            }
            else
            {
                playerB.throwManualShot = true;
            }
            if (continueShootB)
            {
                if (shootKeyB || shootHoldB > 0)
                {
                    playerB.Shoot(goDuckB);
                }
                else
                {
                    playerB.ReleaseShootKey();
                }                
            }
            else
            {
                playerB.ReleaseShootKey();
            }
            if (lastKeyTimeB > 0)
            {
                lastKeyTimeB--;
                goXB = lastKeyB;
            }
        }
    }

    /// <summary>
    /// 60 is the cap that DoHiddenAreasX counts toward, so its clamp is eased at its final step
    /// instead of ramping from the current target.
    /// </summary>
    public void InstantCamWalls()
    {
        toHiddenXTime = 60;
    }

    /// <summary>
    /// Computes a camera target without moving the camera. inUsePlayerDir scales the look-ahead
    /// from CameraDir, inX/inY blend in a point, inPart/inPartY set how far toward the midpoint
    /// with that point to go, and inPartY of -1 means use inPart.
    /// </summary>
    public Vector2 GetCamValues(int inUsePlayerDir=1,float inX=0,float inY=0,bool skipY=false,float inPart=1,float inPartY=-1)
    {
        GoCamGuide();
        float toCamX = 0f;
        float toCamY = 0f;
        if (inPartY==-1)
        {
            inPartY = inPart;
        }
        if (playerOnA && playerOnB)
        {
            // X1 includes the facing look-ahead and X2 is the plain midpoint. They are blended by
            // separation over screen width, so players standing together use X1 and players a
            // screen apart use X2. For example, X1 110, X2 100 and a ratio of 0.5 give 105; ratios
            // above 1 go past X2.
            float ttempCamX1 = LimitVal(((player.locX - playerCenterX) * myRes + camExtraX + camPoiX + ((player.CameraDir() * inUsePlayerDir) + (playerB.locX - playerCenterX) * myRes + playerB.CameraDir() * inUsePlayerDir)) / 2, camLimitLeftX, camLimitX * myRes);
            float ttempCamX2 = LimitVal((((player.locX - playerCenterX) * myRes + camExtraX + camPoiX) + ((playerB.locX - playerCenterX) * myRes)) / 2, camLimitLeftX, camLimitX * myRes);
            float tperten = Mathf.Abs(player.locX - playerB.locX) * myRes / gfx.screenWidth;
            float tdist = ttempCamX2 - ttempCamX1;
            toCamX = ttempCamX1 + tdist * tperten;
            float ttempCamY1 = player.GetCamY(camLimitY + playerCenterY);
            float ttempCamY2 = playerB.GetCamY(camLimitY + playerCenterY);
            // The average is biased toward the greater value by a quarter of the gap: Y values of
            // 100 and 60 give 80 + 10 = 90, before playerCenterY is subtracted.
            toCamY = (ttempCamY1 + ttempCamY2) / 2 + Mathf.Abs(ttempCamY1 - ttempCamY2) / 4 - playerCenterY;
        }
        else if (playerOnA)
        {
            toCamX = LimitVal(player.GetToCamX(playerCenterX, inUsePlayerDir) + camExtraX + camPoiX, camLimitLeftX, camLimitX * myRes);
            toCamY = player.GetCamY(camLimitY + playerCenterY) - playerCenterY;
        }
        else if (playerOnB)
        {
            toCamX = LimitVal(playerB.GetToCamX(playerCenterX, inUsePlayerDir) + camExtraX + camPoiX, camLimitLeftX, camLimitX * myRes);
            toCamY = playerB.GetCamY(camLimitY + playerCenterY) - playerCenterY;
        }
        // An inX of 0 counts as no point, so a point at x 0 cannot be blended in.
        if (inX!=0)
        {
            float ttempX = LimitVal((inX - playerCenterX) * myRes, camLimitLeftX, camLimitX * myRes);
            float ttempY = inY - playerCenterY;
            // The target moves inPart of the way to the midpoint: toCamX 100, point 300 and inPart
            // 0.5 give a midpoint of 200 and a result of 150.
            toCamX += (((toCamX + ttempX) / 2)-toCamX) * inPart;
            if (skipY)
            {
                // With skipY, Y is half the point's offset and ignores the player target.
                toCamY = ttempY / 2;
            }
            else
            {
                toCamY += (((toCamY + ttempY) / 2)-toCamY) * inPartY;
            }
        }
        // The same clamp as DoHiddenAreasX but with no easing, and without writing hiddenX or
        // toHiddenXTime.
        if (hiddenAreasXLength>0)
        {
            for (int i = 0; i < hiddenAreasXLength; i++)
            {
                Rect tstrObj = hiddenAreasX[i];
                Player tplayer = GetClosestPlayer(tstrObj.center.x, tstrObj.center.y, true);
                if (tplayer.locY>=tstrObj.y && tplayer.locY<=tstrObj.yMax)
                {
                    // When the closest player is on the left half, the camera's right edge cannot
                    // pass the area's left edge. On the right half, its left edge cannot come
                    // before the area's right edge, so the area stays off screen. Rect values are
                    // in level units and are scaled by myRes.
                    if (tplayer.locX<tstrObj.x+tstrObj.width/2)
                    {
                        if (toCamX + gfx.screenWidth > tstrObj.x * myRes)
                        {
                            toCamX = tstrObj.x * myRes - gfx.screenWidth;
                        }
                    }
                    else
                    {
                        if (toCamX < tstrObj.xMax*myRes)
                        {
                            toCamX = tstrObj.xMax*myRes;
                        }
                    }
                }
            }
        }
        // Only Y is clamped here, after camPoiY is added; X was clamped before the hidden-area
        // step, so that step can push it outside the limits.
        return new Vector2(toCamX,LimitVal(toCamY+camPoiY,camTopLimit,camLimitY));
    }

    /// <summary>
    /// Snaps the camera: camY and camX are assigned directly, with no speed or smoothing.
    /// </summary>
    public void InstantCam()
    {
        if (camPoiOn)
        {
            camPoi.Instant();
        }
        if (playerOnA && playerOnB)
        {
            float ttempCamX1 = LimitVal((((player.locX - playerCenterX) * myRes) + player.CameraDir() + camExtraX + camPoiX + ((playerB.locX - playerCenterX) * myRes + playerB.CameraDir())) / 2, camLimitLeftX, camLimitX * myRes);
            float ttempCamX2 = LimitVal((((player.locX - playerCenterX) * myRes) + camExtraX + camPoiX + ((playerB.locX - playerCenterX) * myRes)) / 2, camLimitLeftX, camLimitX * myRes);
            float tpertse = Mathf.Abs(player.locX - playerB.locX) * myRes / gfx.screenWidth;
            float tdist = ttempCamX2 - ttempCamX1;
            toCamX = ttempCamX1 + tdist * tpertse;
            float ttempCamY1 = player.GetCamY(camLimitY + playerCenterY);
            float ttempCamY2 = playerB.GetCamY(camLimitY + playerCenterY);
            camY = (ttempCamY1 + ttempCamY2) / 2 + Mathf.Abs(ttempCamY1 - ttempCamY2) / 4 - playerCenterY + camPoiY;
        }
        else if (playerOnA)
        {
            toCamX = LimitVal(player.GetToCamX(playerCenterX, 1) + camExtraX, camLimitLeftX, camLimitX * myRes);
            camY = player.GetCamY(camLimitY + playerCenterY) - playerCenterY + camPoiY;
        }
        else if (playerOnB)
        {
            toCamX = LimitVal(playerB.GetToCamX(playerCenterX, 1) + camExtraX, camLimitLeftX, camLimitX * myRes);
            camY = playerB.GetCamY(camLimitY + playerCenterY) - playerCenterY + camPoiY;
        }
        // Hidden-area clamps go into toCamX before camX is set from it at the end; the instant Y
        // call also sets time to 90.
        if (hiddenAreasXLength > 0)
        {
            DoHiddenAreasX();
        }
        if (hiddenAreasYLength>0)
        {
            DoHiddenAreasY(true);
        }
        camX = toCamX;
    }

    /// <summary>
    /// oldToCamX is taken once before the loop, so each matching area eases from the unclamped
    /// target. hiddenX records the clamp offset, and its sign shows the side; RemoveHiddenAreaX
    /// reads it.
    /// </summary>
    private void DoHiddenAreasX()
    {
        float oldToCamX = toCamX;
        for (int i = 0; i < hiddenAreasXLength; i++)
        {
            Rect tstrObj = hiddenAreasX[i];
            Player tplayer = GetClosestPlayer(tstrObj.center.x, tstrObj.center.y, true);
            if (tplayer.locY >= tstrObj.y && tplayer.locY <= tstrObj.yMax)
            {
                // The counter steps once for each matching area, so two matching areas ramp it
                // twice as fast.
                if (toHiddenXTime<60)
                {
                    toHiddenXTime++;
                }
                if (tplayer.locX < tstrObj.x + tstrObj.width / 2)
                {
                    if (toCamX + gfx.screenWidth >= (tstrObj.x * myRes))
                    {
                        toCamX = tstrObj.x * myRes - gfx.screenWidth;
                        if (toHiddenXTime <= 60)
                        {
                            // The clamp is blended in with EaseInOut over 60 steps between the
                            // unclamped and clamped targets.
                            float tease = EaseInOut(toHiddenXTime, 0, 1, 60);
                            toCamX = oldToCamX + (toCamX - oldToCamX) * tease;
                        }
                        hiddenX = toCamX - oldToCamX;
                        // An offset of exactly zero is stored as -1 so that a nonzero hiddenX
                        // still marks an active left-side clamp.
                        if (hiddenX == 0)
                        {
                            hiddenX = -1;
                        }
                    }
                }
                else
                {
                    if (toCamX <= (tstrObj.xMax*myRes))
                    {
                        toCamX = tstrObj.xMax*myRes;
                        if (toHiddenXTime <= 60)
                        {
                            float tease = EaseInOut(toHiddenXTime, 0, 1, 60);
                            toCamX = oldToCamX + (toCamX - oldToCamX) * tease;
                        }
                        hiddenX = toCamX - oldToCamX;
                        if (hiddenX == 0)
                        {
                            // Zero becomes 1 for the right side, for the same reason.
                            hiddenX = 1;
                        }
                    }
                    else
                    {
                        // When the camera is already past the area, the counter jumps to 60, so a
                        // later clamp applies fully at once.
                        if (toHiddenXTime < 60)
                        {
                            toHiddenXTime = 60;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Changes camY directly rather than a target. Camera height is divided by myRes here because
    /// camY is in level units.
    /// </summary>
    private void DoHiddenAreasY(bool inInstant=false)
    {
        for (int i = 0; i < hiddenAreasYLength; i++)
        {
            Rect tstrObj = hiddenAreasY[i];
            // For a player above the area's center, the camera's bottom edge is kept at or above
            // the area's top.
            if (GetClosestPlayer(tstrObj.center.x, tstrObj.center.y, true).locY<tstrObj.center.y)
            {
                if (camY + gfx.screenHeight / myRes > tstrObj.y)
                {
                    camY = tstrObj.y - gfx.screenHeight / myRes;
                }
            }
            else
            {
                // Otherwise a top ease starts from the current camY toward yMax; when one is
                // already running, its target only ever rises to the largest yMax.
                if (!easeTopY)
                {
                    easeTopY = true;
                    easeTopYTime = 0;
                    easeTopYVer = 1;
                    easeTopYFrom = camY;
                    easeTopYTo = tstrObj.yMax;
                }
                else
                {
                    if (easeTopYTo<tstrObj.yMax)
                    {
                        easeTopYTo = tstrObj.yMax;
                    }
                }
                if (inInstant)
                {
                    time = 90;
                }
            }
        }
    }

    /// <summary>
    /// Phase 1 (easeTopYVer 1) runs while DoHiddenAreasY refreshes easeTopYTo on each step, since
    /// GoCam calls it just before this. Phase 0 eases back once a step passes without a refresh.
    /// Reassigning tToCamY changes only the local copy, so its only effect is the camSpeedY it
    /// feeds.
    /// </summary>
    private void DoEaseTopY(float tToCamY)
    {
        if (easeTopYVer==1)
        {
            // No refresh this step: the ease switches to phase 0, starting from the last eased
            // value toward the normal target.
            if (easeTopYTo==0)
            {
                easeTopYVer = 0;
                easeTopYTime = 0;
                easeTopYTo = tToCamY;
                easeTopYFrom = easeTopYVal;
                camSpeedY = 0;
            }
            else
            {
                if (easeTopYTime < 90)
                {
                    easeTopYTime++;
                }
                easeTopYVal = EaseInOut(easeTopYTime, easeTopYFrom, easeTopYTo, 90f);
                if (easeTopYVal>tToCamY)
                {
                    tToCamY = easeTopYVal;
                    // camSpeedY is an eighth of the gap: camY 100 and a target of 60 give 5, so
                    // the next camY is 95.
                    camSpeedY = (camY - tToCamY) / 8;
                }
                // Cleared so that the next step can tell whether the area still applies.
                easeTopYTo = 0;
            }
        }
        else
        {
            // The ease back ends early once the normal target passes the eased value, or after 90
            // steps.
            if (tToCamY>easeTopYVal)
            {
                easeTopY = false;
                return;
            }
            if (easeTopYTime<90)
            {
                easeTopYTime++;
                easeTopYVal = EaseInOut(easeTopYTime, easeTopYFrom, tToCamY, 90f);
                if (easeTopYVal>=tToCamY)
                {
                    tToCamY = easeTopYVal;
                    camSpeedY = (camY - tToCamY) / 8;
                }
            }
            else
            {
                easeTopY = false;
            }
        }
    }

    /// <summary>
    /// The step order matters: raw target, Y cap and speed, hidden X clamp, ease back from a
    /// removed area, hidden Y, top ease, then smoothing and the layer moves.
    /// </summary>
    private void GoCam()
    {
        GoCamGuide();
        GoReverb();
        float toCamY = 0f;
        if (playerOnA && playerOnB)
        {
            float ttempCamX1 = LimitVal((((player.locX - playerCenterX) * myRes) + player.CameraDir() + camExtraX + camPoiX + ((playerB.locX - playerCenterX) * myRes + playerB.CameraDir())) / 2, camLimitLeftX, camLimitX * myRes);
            float ttempCamX2 = LimitVal((((player.locX - playerCenterX) * myRes) + camExtraX + camPoiX + ((playerB.locX - playerCenterX) * myRes)) / 2, camLimitLeftX, camLimitX * myRes);
            float tdist0 = Mathf.Abs(player.locX - playerB.locX) * myRes;
            float tpertse = tdist0 / gfx.screenWidth;
            float tdist = ttempCamX2 - ttempCamX1;
            toCamX = ttempCamX1 + tdist * tpertse;
            // Limits are reset on every step and set only when the players are more than a screen
            // width apart: the player further right gets 1 and the other -1. The players read them
            // on the next step.
            playerALimitX = 0;
            playerBLimitX = 0;
            if (tdist0>gfx.screenWidth)
            {
                if (player.locX>playerB.locX)
                {
                    playerALimitX = 1;
                    playerBLimitX = -1;
                }
                else
                {
                    playerALimitX = -1;
                    playerBLimitX = 1;
                }
            }
            float ttempCamY1 = player.GetCamY(camLimitY + playerCenterY);
            float ttempCamY2 = playerB.GetCamY(camLimitY + playerCenterY);
            toCamY = (ttempCamY1 + ttempCamY2) / 2 + Mathf.Abs(ttempCamY1 - ttempCamY2) / 4 - playerCenterY + camPoiY;
        }
        else if (playerOnA)
        {
            toCamX = LimitVal(player.GetToCamX(playerCenterX, 1) + camExtraX + camPoiX, camLimitLeftX, camLimitX * myRes);
            toCamY = player.GetCamY(camLimitY + playerCenterY) - playerCenterY + camPoiY;
        }
        else if (playerOnB)
        {
            toCamX = LimitVal(playerB.GetToCamX(playerCenterX, 1) + camExtraX + camPoiX, camLimitLeftX, camLimitX * myRes);
            toCamY = playerB.GetCamY(camLimitY + playerCenterY) - playerCenterY + camPoiY;
        }

        // The target is capped at camLimitY + playerCenterY before the speed is derived from it.
        if (toCamY > camLimitY + playerCenterY)
        {
            toCamY = camLimitY + playerCenterY;
        }

        // The camera moves an eighth of the remaining Y gap per step; DoEaseTopY may replace this
        // value.
        camSpeedY = (camY - toCamY) / 8;
        if (hiddenAreasXLength > 0)
        {
            DoHiddenAreasX();
        }
        // An offset started in RemoveHiddenAreaX is added until it reports done, so removing an
        // area does not make the camera jump.
        if (doEaseFromHiddenX)
        {
            toCamX += easeFromHiddenX.FrameEvent();
            if (easeFromHiddenX.IsDone())
            {
                doEaseFromHiddenX = false;
            }
        }
        if (hiddenAreasYLength > 0)
        {
            DoHiddenAreasY();
        }
        if (easeTopY)
        {
            DoEaseTopY(toCamY);
        }
        // tmoveCamX is this step's X movement; lastSmoothCamX takes it only when the two differ by
        // at least myRes.
        float tmoveCamX = SmoothTo(camX, toCamX, 8f, 0.2f) - camX;
        if (Mathf.Abs(tmoveCamX - lastSmoothCamX)>=myRes)
        {
            lastSmoothCamX = tmoveCamX;
        }
        bool tpass = true;
        // While objectMoveCam is set, camX and camY are left alone here, but the layers are still
        // moved with their current values.
        if (!objectMoveCam)
        {
            camX = LimitVal(camX + tmoveCamX + camBoingX.FrameEvent(), camLimitLeftX, camLimitX * myRes);
            // When the next Y would go below 0 with camTopLimit above -1, the speed is dropped and
            // camY is smoothed to 0; the else branch below still steps camBoingY so its state
            // keeps moving.
            if (camTopLimit > -1 && (camY - camSpeedY * 2) < 0f)
            {
                camSpeedY = 0f;
                camY = SmoothTo(camY, 0, 10f, 0.2f);
                tpass = false;
            }
            if (tpass)
            {
                float ttempCamY = camY - camSpeedY;
                // Upward motion within 32 units of camTopLimit is damped. With camTopLimit 0, camY
                // 40 and a next Y of 20: pper = 1 + 12/10 = 2.2, and Y becomes 40 - 20/2.2 ≈ 30.9.
                if (ttempCamY < camTopLimit + 32)
                {
                    if (ttempCamY < camTopLimit)
                    {
                        ttempCamY = camTopLimit;
                    }
                    if (ttempCamY < camY)
                    {
                        float pper = 1 + (camTopLimit + 32 - ttempCamY) / 10f;
                        ttempCamY = camY + ((ttempCamY - camY) / pper);
                    }
                }
                else if (ttempCamY > (camLimitY - 16f))
                {
                    if (ttempCamY > camLimitY)
                    {
                        ttempCamY = camLimitY;
                    }
                    if (ttempCamY > camY)
                    {
                        // Downward motion near camLimitY is damped by the same method over 16
                        // units. With camLimitY 200, camY 180 and a next Y of 194: pper = 3, and Y
                        // becomes ≈184.7.
                        float pper = 1 + ((ttempCamY - (camLimitY - 16f)) / 5f);
                        ttempCamY = camY + ((ttempCamY - camY) / pper);
                    }
                }
                camY = ttempCamY + camBoingY.FrameEvent();
            }
            else
            {
                camBoingY.FrameEvent();
            }
        }
        // camX is already scaled and camY is scaled here. The middle layer wraps at midMaxX, and
        // the divisors set each layer's parallax.
        gfx.MoveLevel(-camX, camY * myRes);
        gfx.MoveMid(-camX / midMovePartX % -midMaxX, (levelMidY + -camY * myRes) / midMovePartY - midMidY);
        gfx.MoveBg(-camX / bgMovePartX, camY * myRes / bgMovePartY);
    }

    /// <summary>
    /// Duplicates are skipped so the counter matches the list; Rect compares by value.
    /// </summary>
    public void AddHiddenAreaX(Rect inRect)
    {
        if (hiddenAreasX.Contains(inRect))
        {
            return;
        }
        hiddenAreasX.Add(inRect);
        hiddenAreasXLength++;
    }

    /// <summary>
    /// After the removal, DoHiddenAreasX reruns with hiddenX zeroed to see whether any remaining
    /// area still clamps; that rerun also writes toCamX.
    /// </summary>
    public void RemoveHiddenAreaX(Rect inRect,int inAlt=0)
    {
        hiddenAreasX.Remove(inRect);
        hiddenAreasXLength--;
        if (hiddenAreasXLength<0)
        {
            hiddenAreasXLength = 0;
        }
        float tref = hiddenX;
        hiddenX = 0;
        DoHiddenAreasX();
        if (hiddenX == 0 || hiddenAreasXLength == 0)
        {
            // inAlt 0 eases back from any offset, 2 only from a positive offset, 3 only from a
            // negative one; any other value never eases.
            if ((tref != 0 && inAlt==0) || (tref>0 && inAlt == 2) || (tref < 0 && inAlt == 3))
            {
                doEaseFromHiddenX = true;
                easeFromHiddenX.Start(tref, 0, 90, false, false, false);
                hiddenX = 0;
                if (hiddenAreasXLength == 0)
                {
                    // The ramp counter restarts only when no areas remain, so the next area added
                    // eases in from the start.
                    toHiddenXTime = 0;
                }
            }
        }
    }

    public void AddHiddenAreaY(Rect inRect)
    {
        if (hiddenAreasY.Contains(inRect))
        {
            return;
        }
        hiddenAreasY.Add(inRect);
        hiddenAreasYLength++;
    }

    /// <summary>
    /// The counter is decremented and floored at zero; no camera easing follows a Y removal.
    /// </summary>
    public void RemoveHiddenAreaY(Rect inRect)
    {
        hiddenAreasY.Remove(inRect);
        hiddenAreasYLength--;
        if (hiddenAreasYLength < 0)
        {
            hiddenAreasYLength = 0;
        }
    }

    /// <summary>
    /// X is compared in level units (camX divided by myRes) with 80 units of slack on each side. Y
    /// allows 20 above and 80 below the view, and inMargin widens all four.
    /// </summary>
    public bool IsObjectInScreenRange(float inX, float inY, int inMarginX = 0,int inMarginY=0)
    {
        if (inX<camX/myRes-(80+inMarginX))
        {
            return false;
        }
        if (inX>camX/myRes+camWidth+(80+inMarginX))
        {
            return false;
        }
        if (inY<camY-(20+inMarginY))
        {
            return false;
        }
        if (inY>camY+camHeight+(80+inMarginY))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The same as IsObjectInScreenRange except for 100 units below the view instead of 80.
    /// </summary>
    public bool IsActiveObjectInScreenRange(float inX, float inY, int inMarginX = 0, int inMarginY = 0)
    {
        if (inX < camX / myRes - (80 + inMarginX))
        {
            return false;
        }
        if (inX > camX / myRes + camWidth + (80 + inMarginX))
        {
            return false;
        }
        if (inY < camY - (20 + inMarginY))
        {
            return false;
        }
        if (inY > camY + camHeight + (100 + inMarginY))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Allows half the object's width on each side, nothing above the top edge and its full height
    /// below.
    /// </summary>
    public bool IsObjectInVisibleScreenRange(float inX,float inY,int inWidth,int inHeight)
    {
        if (inX<camX/myRes-inWidth/2)
        {
            return false;
        }
        if (inX>camX/myRes+camWidth+inWidth/2)
        {
            return false;
        }
        if (inY<camY)
        {
            return false;
        }
        if (inY>camY+camHeight+inHeight)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Each entry is read as {x, y, type}. No duplicate check is made.
    /// </summary>
    public void AddHidePosition(int[] inArray)
    {
        hidePositionArray.Add(inArray);
        hidePositionLength++;
    }

    /// <summary>
    /// Arrays compare by reference, so the removal needs the same array instance that was added.
    /// </summary>
    public void RemoveHidePosition(int[] inArray)
    {
        int tindex = hidePositionArray.IndexOf(inArray);
        if (tindex>-1)
        {
            hidePositionArray.RemoveAt(tindex);
            hidePositionLength--;
        }
    }

    /// <summary>
    /// Returns the first entry on the same row within 18 units, or 16 for type 3, or null.
    /// inLimitDir -1 skips type 1 and 1 skips type 2. For example, inX 100 and x 85 give 15, a
    /// match for both widths; x 84 gives 16, which fails type 3.
    /// </summary>
    public int[] CheckHidePosition(int inX, int inY, int inLimitDir=0)
    {
        for (int i = 0; i < hidePositionLength; i++)
        {
            int[] tposition = hidePositionArray[i];
            int tmyLen = 18;
            if (tposition[2] == 3)
            {
                tmyLen = 16;
            }
            if (tposition[1] == inY && Mathf.Abs(inX - tposition[0]) < tmyLen)
            {
                if (inLimitDir !=-1 || tposition[2]!=1)
                {
                    if (inLimitDir != 1 || tposition[2] != 2)
                    {
                        return tposition;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns 0 unless both players are on.
    /// </summary>
    public float GetPlayersDistX()
    {
        if (!playerOnB)
        {
            return 0;
        }
        if (!playerOnA)
        {
            return 0;
        }
        return Mathf.Abs(player.locX-playerB.locX);
    }

    public float GetPlayersDistY()
    {
        if (!playerOnB)
        {
            return 0;
        }
        if (!playerOnA)
        {
            return 0;
        }
        // Y distance uses the players' camera Y values with the same limit as GoCam, not their raw
        // locY.
        return Mathf.Abs(player.GetCamY(camLimitY + playerCenterY)-playerB.GetCamY(camLimitY + playerCenterY));
    }

    public float GetPlayerCenterX()
    {
        // With B off this returns player A's position even when A is also off.
        if (!playerOnB)
        {
            return player.locX;
        }
        if (!playerOnA)
        {
            return playerB.locX;
        }
        return (player.locX + playerB.locX) / 2;
    }

    public float GetPlayerCenterY()
    {
        if (!playerOnB)
        {
            return player.locY;
        }
        if (!playerOnA)
        {
            return playerB.locY;
        }
        return (player.locY + playerB.locY) / 2;
    }

    /// <summary>
    /// Any number other than 1 returns playerB.
    /// </summary>
    public Player GetPlayerFromNr(int inNr)
    {
        if (inNr==1)
        {
            return player;
        }
        return playerB;
    }
}
