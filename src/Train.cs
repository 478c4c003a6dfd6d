/*
 * Drives a subway train built from five body sprites, with seven door sprites parented to the
 * first body sprite. Level code registers actions with AddAction, each paired with a trigger
 * rectangle. While the train is idle, the first rectangle that contains a player starts its action
 * and is then removed. A "pass" action runs the train left at full speed until its right end
 * reaches the target. A "stop" action brakes to a stop point, opens the doors, waits until the
 * required doors have been on screen plus a set time, then closes and accelerates away, updating a
 * bounty value at each step. A status string picks the routine for each frame. One shared loop
 * audio source is panned and faded from the player's distance and from the train's progress.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Train : GeneralObject {

    /// <summary>
    /// One registered trigger's parameters. AddAction fills it and StartPass or StartStop consumes
    /// it.
    /// </summary>
    [Serializable]
    public struct TrainAction {
        public string type;
        public float startX;
        public float startY;
        public float endX;
        public float stopX;
        public int stopTime;
        public string stopId;
        public int seeDoorNr;
        public string waitBounty;
    }

    private int trainLength = 5;
    /// <summary>
    /// The span used for end positions and audio distance. It is shorter than the five sprites at
    /// 256 apiece, 1280.
    /// </summary>
    private int trainWidth = 1154;

    SpriteObject[] trainSprites;
    /// <summary>
    /// These are door x offsets local to the first body sprite. doorVer gives each door's frame
    /// offset after the five body frames.
    /// </summary>
    int[] doorPositions = { 180, 326, 472, 618, 764, 910, 1056 };
    int[] doorVer = { 0, 1, 2, 3, 0, 4, 0 };
    SpriteObject[] doors;


    float speedX;
    float maxSpeed = 4f;
    Sprite[] frames;

    string status = "idle";

    List<Rect> hitRects;
    List<TrainAction> actions;
    int actionLength;

    int time;
    float endX;
    float startX;
    float stopX;
    int stopTime;
    string stopId;
    string waitBounty;
    Easing doorEase;

    bool checkInScreen;
    int seeDoorNr;

    bool audioLoop;
    AudioSource loopSource;

    int doorNr;
    float pan;
    float vol;

    /// <summary>
    /// Set only in arcade mode on level 0. It lets a trigger fire in any state except passing or
    /// killed, interrupting a stop sequence.
    /// </summary>
    bool fastChange;

    public Train(Main inMain) {

        SetGeneralVars(inMain, 0, 0);

        snd.AddLevelClip("TrainLoop", "Audio/Effects/Train/Subway_Train_Loop");
        snd.AddLevelClip("TrainBrake", "Audio/Effects/Train/Subway_Train_Brake");
        snd.AddLevelClip("Effects/Train/Subway_Train_Doors_Open", "Audio/Effects/Train/Subway_Train_Doors_Open");
        snd.AddLevelClip("TrainIdleLoop", "Audio/Effects/Train/Subway_Train_Idle_Loop");
        snd.AddLevelClip("TrainClose", "Audio/Effects/Train/Subway_Train_Doors_Closes");
        snd.AddLevelClip("TrainAccelerate", "Audio/Effects/Train/Subway_Train_Accelerate");

        hitRects = new List<Rect>();
        actions = new List<TrainAction>();
        actionLength = 0;

        frames = Resources.LoadAll<Sprite>("Enemies/Train1");

        trainSprites = new SpriteObject[trainLength];
        SpriteObject ts;
        for (int q = 0; q < trainLength; q++) {
            ts = new SpriteObject(main, "train_" + q);
            ts.SetActive(false);
            ts.Start(x + (q * 256), y - 51, 0, 0f, 0, "Enemies3", 0, 0, 0, 4, false, 1f, 1f, 3840 / 8);
            ts.SetSprite(frames[q]);
            ts.SetSortingOrder(-100);
            trainSprites[q] = ts;
        }

        doors = new SpriteObject[7];
        Transform tr = trainSprites[0].GetTransform();
        for (int q = 0; q < 7; q++) {
            // Parenting to the first body sprite makes the doors follow UpdatePos without being
            // moved themselves.
            doors[q] = new SpriteObject(main, "traindoor", frames[5 + doorVer[q]], doorPositions[q], 9, tr, "Enemies3", -90, 1f, 1f, true);
        }
        doorEase = new Easing(0f);

        if (main.gameData.GetLevelNr() == 0 && main.gameData.gameMode == GameMode.Arcade) {
            fastChange = true;
        }

    }

    public void SetTrainActive(bool inVer) {
        for (int q = 0; q < trainLength; q++) {
            trainSprites[q].SetActive(inVer);
        }
    }

    /// <summary>
    /// hitRects and actions are parallel lists that share indices, and actionLength counts both. A
    /// seeDoorNr of 7 means every door must be seen before the stop timer runs.
    /// </summary>
    public void AddAction(string inType, Rect inRect, float inStartX, float inStartY, float inEndX, float inStopX = 0f, int inStopTime = 0, string inStopId = null, int inSeeDoorNr = 7, string inWaitBounty = null) {
        hitRects.Add(inRect);

        TrainAction ta = new TrainAction();
        ta.type = inType;
        ta.startX = inStartX;
        ta.startY = inStartY;
        ta.endX = inEndX;
        ta.stopX = inStopX;
        ta.stopTime = inStopTime;
        ta.stopId = inStopId;
        ta.seeDoorNr = inSeeDoorNr;
        ta.waitBounty = inWaitBounty;        
        actions.Add(ta);
        actionLength++;

    }

    public override bool FrameEvent() {

        // When fastChange starts a new action, this frame skips both the status routine and the
        // audio update.
        if (fastChange && status != "pass" && status != "killed" && CheckStartAction()) { return isOK; }

        if (status == "pass") {
            DoPass();
        } else if (status == "stop") {
            DoStop();
        } else if (status == "open") {
            DoOpen();
        } else if (status == "wait") {
            DoWait();
        } else if (status == "close") {
            DoClose();
        } else if (status == "continue") {
            DoContinue();
        } else if (status == "idle") {
            DoIdle();
        } else if (status == "bounty") {
            DoWaitBounty();
        }

        // A player 150 units left of the train gives a pan of 0.5 and a volume of 0.625. Past 400
        // units the volume is 0. Right of the far end the values mirror, with negative pan. A
        // player over the train gets centred, full volume.
        if (os.GetPlayerCenterX() < x) {
            pan = Mathf.Min((x - os.GetPlayerCenterX()) / 300f, 0.8f);
            vol = Mathf.Clamp((400f - (x - os.GetPlayerCenterX())) / 400f, 0f, 1f);
        }else if(os.GetPlayerCenterX() > x + trainWidth) {
            pan = Mathf.Max((x + trainWidth - os.GetPlayerCenterX()) / 300f, -0.8f);
            vol = Mathf.Clamp((400f + (x + trainWidth - os.GetPlayerCenterX())) / 400f, 0f, 1f);
        } else {
            pan = 0f;
            vol = 1f;
        }

        if (status == "idle" || status == "bounty") {
            vol = 0f;
        } else {
            // Volume also fades over the last 200 units before endX and the first 200 after
            // startX. The train starts silent at startX and is at half volume 100 units from endX.
            float dx = os.LimitVal((x - endX) / 200f, 0f, 1f);
            float sx = os.LimitVal((startX - x) / 200f, 0f, 1f);
            if(dx < vol) {
                vol = dx;
            }
            if(sx < vol) {
                vol = sx;
            }
            // While accelerating, the volume is capped at the speed ratio, so a speed of 1 allows
            // 0.25.
            if(status == "continue" && speedX < maxSpeed) {
                float cs = speedX / maxSpeed;
                if (cs < vol) {
                    vol = cs;
                }
            }
        }

        if (audioLoop) {
            loopSource.panStereo = pan;
            loopSource.volume = vol;
        }

        return isOK;
    }
    #region Idle

    private void DoIdle() {
        CheckStartAction();

    }
    #endregion
    #region WaitForBounty

    private void DoWaitBounty() {
        // The train stays hidden here until the named bounty's hurt value drops below 1. It then
        // appears at the position StartStop already set and begins braking.
        if(os.GetBountyHurt(waitBounty) < 1f) {
            StartSoundLoop("TrainLoop");
            SetTrainActive(true);
            status = "stop";
        }
    }
    #endregion

    #region Stop

    private void StartStop(TrainAction inAction) {
        x = inAction.startX;
        y = inAction.startY;
        startX = x;
        endX = inAction.endX - trainWidth;
        stopX = inAction.stopX;
        stopId = inAction.stopId;
        stopTime = inAction.stopTime;
        seeDoorNr = inAction.seeDoorNr;
        // With a seeDoorNr of 0, DoOpen skips the door-watching phase and goes straight to the
        // timed wait.
        checkInScreen = (seeDoorNr != 0);
        doorNr = 0;
        status = "stop";
        time = 0;
        UpdatePos();
        SetTrainActive(true);

        // A bounty wait replaces the immediate start: the train is hidden and no loop starts yet.
        if (inAction.waitBounty != null) {
            SetTrainActive(false);
            waitBounty = inAction.waitBounty;
            status = "bounty";
        } else {
            StartSoundLoop("TrainLoop");
        }
    }

    private void DoStop() {
        time++;

        // These sound cues count from the start of the stop, not from arrival at stopX.
        if(time == 20) {
            StopSoundLoopInstant();
            snd.PlayLevelGameSound("TrainBrake", 0f, 1f);
        }
        if (time == 185) {
            snd.PlayLevelGameSound("Effects/Train/Subway_Train_Doors_Open", pan, vol);
        }
        if (time == 190) {
            StartSoundLoop("TrainIdleLoop");
        }

        x = os.LimitSmoothTo(maxSpeed, x, stopX, 20f, 0.2f);
        // Snapping within 0.5 ends the approach exactly on stopX. The doors then ease from 0 to 22
        // over 30 frames.
        if (Mathf.Abs(x - stopX) < 0.5f) {
            x = stopX;
            status = "open";
            time = 0;
            doorEase.Start(0f, 22f, 30);
        }
        UpdatePos();
    }
    #endregion
    #region Open

    private void DoOpen() {

        time++;
        MoveDoors();

        if (time == 2) {
            for (int q = 0; q < 7; q++) {
                doors[q].SetPosY(8f);
            }
        }

        // When doors must be seen, the bounty starts at 0.9. Otherwise it is set to 0.2, and
        // doorNr is set to 7 so DoWait goes straight to its timer.
        if (time >= 30) {
            status = "wait";
            time = 0;
            if (checkInScreen) {
                os.SetBountyHurt(stopId, 0.9f);
            } else {
                os.SetBountyHurt(stopId, 0.2f);
                doorNr = 7;
            }
        }
    }
    #endregion

    #region Wait

    private void DoWait() {

        // A door counts as seen when its point, 46 units past its offset, is on screen. doorNr
        // jumps to that door's index plus one, so seeing the third door sets 0.6 even if earlier
        // doors were never seen. stopTime counts only after all the required doors are seen.
        if (doorNr < seeDoorNr) {
            for (int q = doorNr; q < seeDoorNr; q++) {
                if (os.IsInsideScreen(x + doorPositions[q] + 46, y)) {
                    doorNr = q + 1;
                    os.SetBountyHurt(stopId, 0.9f - (0.1f * doorNr));
                }
            }
        } else {
            time++;

            // If stopTime is below 90, this frame never matches and the close sound does not play.
            if (time == stopTime - 90) {
                snd.PlayLevelGameSound("TrainClose", pan, vol);
            }

            if (time >= stopTime) {
                os.SetBountyHurt(stopId, 0.1f);
                status = "close";
                time = 0;
                doorEase.Start(22f, 0f, 50);
            }
        }

    }
    #endregion
    #region Close

    private void DoClose() {

        time++;
        MoveDoors();

        if (time == 48) {
            for (int q = 0; q < 7; q++) {
                doors[q].SetPosY(9f);
            }
        }

        // Leaving the stop resets the bounty to 0 and swaps the idle loop for the running loop,
        // with the speed starting from 0.
        if (time >= 50) {
            status = "continue";
            time = 0;
            speedX = 0f;
            os.SetBountyHurt(stopId, 0f);
            StopSoundLoopInstant();
            snd.PlayLevelGameSound("TrainAccelerate", pan, vol);
            StartSoundLoop("TrainLoop");
        }        
    }

    private void MoveDoors() {
        float val = doorEase.FrameEvent();
        for (int q = 0; q < 7; q++) {
            // The eased value shifts every door by the same amount from its own offset, truncated
            // to an int.
            doors[q].SetPosX((int)(doorPositions[q] + val));
        }
    }
    #endregion
    #region Continue

    private void DoContinue() {

        // Adding 0.01 per frame reaches maxSpeed 4 after 400 frames. Movement and the end check
        // are shared with DoPass.
        if (speedX < maxSpeed) { speedX += 0.01f; }

        DoPass();

    }
    #endregion

    #region Pass
    private void StartPass(TrainAction inAction) {
        StartSoundLoop("TrainLoop");
        speedX = maxSpeed;
        x = inAction.startX;
        y = inAction.startY;
        startX = x;
        endX = inAction.endX - trainWidth;
        status = "pass";
        time = 0;
        SetTrainActive(true);
        UpdatePos();
    }

    private void DoPass() {

        x -= speedX;
        UpdatePos();
        if (x <= endX) {
            SetIdle();
        }
    }

    private void SetIdle() {
        SetTrainActive(false);
        StopSoundLoopInstant();
        status = "idle";
        time = 0;

        // Once no triggers remain, reaching the end removes the train completely.
        if(actionLength == 0) {
            Kill();
        }
    }
    #endregion

    #region commonCodes

    private bool CheckHitRects(Player inPlayer) {
        Vector2 pos = new Vector2(inPlayer.locX, inPlayer.locY);
        // The first matching rectangle wins. Removing it makes each action fire once, and
        // returning at once avoids continuing the loop after the removal.
        for (int q = 0; q < actionLength; q++) {
            if (hitRects[q].Contains(pos)) {
                TrainAction ta = actions[q];
                if (ta.type == "pass") {
                    StartPass(ta);
                } else if (ta.type == "stop") {
                    StartStop(ta);
                }
                hitRects.RemoveAt(q);
                actions.RemoveAt(q);
                actionLength--;
                return true;
            }
        }
        return false;
    }

    private bool CheckStartAction() {

        // With two active players, the first player's position is checked before the second's.
        if (os.TwoActivePlayers()) {
            if (CheckHitRects(os.player)) { return true; }
            if (CheckHitRects(os.playerB)) { return true; }
        } else {
            return CheckHitRects(os.GetSingleActivePlayer());
        }
        return false;
    }

    public void StartSoundLoop(string inStart) {
        // Only one loop exists at a time. It starts silent, and FrameEvent sets its pan and
        // volume.
        StopSoundLoopInstant();
        loopSource = snd.StartEnemyLoop(inStart, 0f, "level", 1f, null);
        loopSource.volume = 0f;
        audioLoop = true;
    }

    public void StopSoundLoopInstant() {
        if (audioLoop) {
            snd.ReturnEnemyLoop(loopSource, true);
            audioLoop = false;
            loopSource = null;
        }
    }

    private void UpdatePos() {

        for (int q = 0; q < trainLength; q++) {
            // Each body sprite is offset 256 to the right of the previous one, 51 above the
            // train's y.
            trainSprites[q].SetPos(x + (q * 256), y - 51);
        }
    }
    #endregion

    /// <summary>
    /// Setting status to "killed" stops fastChange from triggering. Setting trainLength to 0 turns
    /// the loops in SetTrainActive and UpdatePos into no-ops.
    /// </summary>
    public override void Kill() {
        for (int q = 0; q < trainLength; q++) {
            trainSprites[q].Kill();
        }
        for (int q = 0; q < 7; q++) {
            doors[q].Kill();
        }
        trainSprites = null;
        doors = null;
        trainLength = 0;
        hitRects.Clear();
        hitRects = null;
        actions.Clear();
        actions = null;
        isOK = false;
        status = "killed";
        StopSoundLoopInstant();
    }


}
