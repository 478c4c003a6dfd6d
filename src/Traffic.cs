/*
 * Runs a looping band of freeway traffic. Fourteen car sprites scroll sideways, wrapping inside a
 * fixed x range, and are shown only inside a narrower visible window. Two car versions puff
 * exhaust smoke, and a player low enough to be on the road is knocked back, with a horn that is
 * rate-limited. Two black wall sprites stand at the edges of the band. On activation a looping
 * freeway sound starts muted, and its volume then ramps with the player's position each frame.
 * Deactivation returns the loop and hides all sprites, and Kill releases everything.
 */
using UnityEngine;

public class Traffic : GeneralObject {

    Sprite[] frames;
    SpriteObject[] cars;
    int carCount;
    SpriteObject leftWall;
    SpriteObject rightWall;
    string status;

    int time;

    AudioSource trafficLoop;
    bool trafficLoopOn;
    int trafficVol;

    float hornTime;

    public Traffic(Main inMain) {

        SetGeneralVars(inMain, 6092, 368);
        SetMargins(550, 100);

        string path = "Audio/Enemies/Dean/";
        snd.AddLevelClip("Freeway", path + "Freeway");
        snd.AddLevelClip("TruckHorn", path + "TruckHorn");

        frames = gfx.GetLevelGfx("LevelObjects/Anims/level_3-1");

        carCount = 14;
        cars = new SpriteObject[carCount];
        SpriteObject car;

        // cv is each car's frame offset from frame 50 and becomes its version; cx is its starting
        // x. Cars 0 to 6 move right at 4, cars 7 to 10 at 6, and cars 11 to 13 move left at 3 on a
        // separate layer, mirrored.
        int[] cv = new int[] { 0, 2, 3, 0, 3, 2, 3, 1, 1, 1, 1, 4, 5, 6 };
        int[] cx = new int[] { 5524, 5694, 5844, 6054, 6268, 6444, 6644, 5624, 5934, 6154, 6444, 5744, 6098, 6414 };

        for (int q = 0; q < carCount; q++) {
            car = new SpriteObject(main, "car", frames[50 + cv[q]], cx[q], 432, gfx.levelSprite.transform, "Enemies1", q, 1f, 1f, false);
            car.speedX = 4f;
            if (q > 10) {
                car.speedX = -3f;
                car.SetLayer("Enemies3");
                car.SetDir(-1, false);
            } else if (q > 6) {
                car.speedX = 6;
            }
            car.version = cv[q];
            cars[q] = car;
        }

        leftWall = new SpriteObject(main, "leftWall", gfx.blackSprite, 5292, 351, null, "Walls", 0, 250f, 150f, false);
        rightWall = new SpriteObject(main, "rightWall", gfx.blackSprite, 6616, 351, null, "Walls", 0, 250f, 150f, false);

    }


    public override void Kill() {

        frames = null;

        if (trafficLoopOn) {
            trafficLoopOn = false;
            snd.ReturnEnemyLoop(trafficLoop, true);
            trafficLoop = null;
        }


        if (cars != null) {
            for (int q = 0; q < carCount; q++) {
                cars[q].Kill();
            }
            cars = null;
        }

        if (rightWall != null) {
            rightWall.Kill();
            leftWall.Kill();
            rightWall = null;
            leftWall = null;
        }

    }

    public override void ActivateObject() {

        StartTrafficSound();

        for (int q = 0; q < carCount; q++) {
            // Reapplying each car's own x refreshes its position on activation. Visibility is then
            // decided per car in DoFrameEvent.
            cars[q].SetPosX(cars[q].x);
        }
        rightWall.SetActive(true);
        leftWall.SetActive(true);

    }

    public override void InactivateObject() {

        StopTrafficSound();

        for (int q = 0; q < carCount; q++) {
            cars[q].SetActive(false);
        }
        rightWall.SetActive(false);
        leftWall.SetActive(false);

    }

    public override void DoFrameEvent() {

        if (cars == null) { return; }

        time++;

        SpriteObject car;
        for (int q = 0; q < carCount; q++) {
            car = cars[q];

            // A car moving right that passes 6660 jumps back 1350, so 6662 becomes 5312. A car
            // moving left below 5372 jumps forward, so 5370 becomes 6720.
            car.SetPosX(car.x += car.speedX);
            if (car.speedX > 0f && car.x > 6660) {
                car.SetPosX(car.x -= 1350);
            } else if (car.speedX < 0f && car.x < 5372f) {
                car.SetPosX(car.x += 1350);
            }

            // The visible window, 5452 to 6600, lies inside the wrap range, so each jump happens
            // while the car is hidden.
            if (car.x > 5452 && car.x < 6600) {
                if (!car.isActive) {
                    car.SetActive(true);
                }
                // Adding q staggers the smoke, so each car emits once every five frames but not
                // all cars on the same frame. Version 0 smokes 100 units behind its facing
                // direction and version 3 smokes 50 units behind.
                if ((time + q) % 5 == 1) {
                    if (car.version == 0) {
                        os.effects.AddEffect("smoke3", 4, car.x - car.direction * 100 + Random.Range(0, 6), car.y - 10f - Random.Range(0, 6), 0f, 0f, 1, null, "Effects", 0, 0, null, 0, 1f, 1f);
                    } else if (car.version == 3) {
                        os.effects.AddEffect("smoke3", 4, car.x - car.direction * 50 + Random.Range(0, 6), car.y - 10f - Random.Range(0, 6), 0f, 0f, 1, null, "Effects", 0, 0, null, 0, 1f, 1f);
                    }
                }
            } else {
                if (car.isActive) {
                    car.SetActive(false);
                }
            }
        }

        if (os.player != null) {
            CheckTrafficHit(os.player);
        }
        if (os.playerB != null) {
            CheckTrafficHit(os.playerB);
        }

        UpdateTrafficSoundVolume();
    }

    private void CheckTrafficHit(Player p) {

        // A player is hit only when locY is 424 or more.
        if (p.locY < 424f) { return; }

        DoTraffickHit(p);
    }

    private void DoTraffickHit(Player p) {

        // A player with no health gets no knockback. Instead they are marked not to revive, and
        // the player change is triggered.
        if (p.health <= 0) {
            p.dontRevive = true;
            os.PlayerChange();
            return;
        }
        int dir;

        // A player left of 6050 is hit with direction 1, and one at or right of it with direction
        // -1.
        if (p.locX < 6050) {
            dir = 1;
        } else {
            dir = -1;
        }

        os.effects.AddEffect("smoke2", 4, p.locX - 16, p.locY - 24, 0f, 0f, 1, null, "Effects", 0, 0, null, 0, 1f, 1f);
        p.SetHit(dir, 3f, -4.4f, 40, false, Hurt.Source.undefined, true);
        // Time.time throttles the horn to at most once every five seconds, however many hits
        // happen.
        if (Time.time - hornTime > 5f) {
            hornTime = Time.time;
            snd.PlayLevelGameSound("TruckHorn", 0f, 1f);
        }
    }

    private void StartTrafficSound() {
        // The loop starts only once and only if the clip loaded. It begins silent and
        // UpdateTrafficSoundVolume fades it in.
        if (trafficLoopOn) { return; }

        if (!snd.IsLevelClipOK("Freeway")) { return; }

        trafficLoop = snd.StartEnemyLoop("Freeway", 0f, "level", 1f, null);
        trafficLoop.volume = 0f;
        trafficLoopOn = true;
    }

    private void StopTrafficSound() {
        if (!trafficLoopOn) { return; }
        trafficLoopOn = false;
        snd.ReturnEnemyLoop(trafficLoop, true);
        trafficLoop = null;
    }

    private void UpdateTrafficSoundVolume() {
        if (!trafficLoopOn) { return; }
        float px = os.GetPlayerCenterX();
        // trafficVol moves one step per frame within 0 to 100, so a full fade takes 100 frames. A
        // value of 37 gives a volume of 0.37.
        if (px > 5450 && px < 6600) {
            if (trafficVol < 100) {
                trafficVol++;
            }
        } else {
            if (trafficVol > 0) {
                trafficVol--;
            }
        }
        trafficLoop.volume = trafficVol / 100f;
    }

    /// <summary>
    /// If the loop is off, this call only starts it, muted. Later calls raise trafficVol by one
    /// step each.
    /// </summary>
    private void FadeUpTrafficSound() {
        if (!trafficLoopOn) {
            StartTrafficSound();
            return;
        }
        if (trafficVol < 100) {
            trafficVol++;
        }
    }

}
