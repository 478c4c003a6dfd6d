/*
 * Scenery crab for a racing-car level intro: it blinks and chirps in place until the car it was
 * given comes within reach, then bursts into debris and an explosion and stops updating. It uses
 * the crab drone's sprite set and debris frame indices but has no enemy behavior. SetCar must be
 * called before the first frame event, since DoFrameEvent reads car.x on every frame while
 * running.
 */
using UnityEngine;

public class EnemyCrabIntro : GeneralObject {
    private SpriteObject sprite;
    private Sprite[] frames;
    private int time;
    private string status;
    private LevelIntroRacingCar car;

public EnemyCrabIntro(Main inMain, int inX, int inY, int inDir, int inTime) {
    SetGeneralVars(inMain, inX, inY);

    frames = gfx.GetLevelGfx("Enemies/Enemy40"); 
    sprite = new SpriteObject(main, "crabintro", frames[8], inX, inY);
    sprite.SetDir(inDir);
    // The starting time sets the blink phase, so crabs given different values blink out of step.
    time = inTime;
    status = "run";

        // Store all sounds to be played for this bounty
        string path = "Audio/Enemies/Drones/";
        snd.AddLevelClip("CrabIdle", path + "CrabIdle");
}

    public void SetCar(LevelIntroRacingCar inCar) {
        car = inCar;
    }

    public override void ActivateObject() { sprite.SetActive(true); }
    public override void InactivateObject() { sprite.SetActive(false); }

    public override void DoFrameEvent() {
        // Any status but run, as after being hit, stops all updates.
        if (status != "run") return;
        time++;
        // Frame 8 shows until time 60 and frame 9 for 3 more with a half-volume chirp; time wraps
        // at 63.
        if (time == 60) {
            sprite.SetSprite(frames[9]);
            snd.PlayLevelGameSound("CrabIdle", x - os.GetPlayerCenterX(), 0.5f);
        }
        if (time == 63) {
            sprite.SetSprite(frames[8]);
            time = 0;
        }
        // Hit once its x is under car.x + 70; all debris flies right at 4 to 8 px per frame.
        if (x < car.x + 70) {

            snd.PlayLevelGameSound("CarHit", 0, 1);
            Sprite[] cFrames = gfx.GetSpriteFrames(frames, new int[] { 21, 22, 23, 24, 25, 26, 27, 28 });
            for (int i = 0; i < 4; i++) {
                int cYSpeed = 1;
                os.flyingObjects.StartLargeDebris(cFrames, x + UnityEngine.Random.Range(-10f, 10f), y - UnityEngine.Random.Range(4, 16),
                    UnityEngine.Random.Range(4f, 8f), -UnityEngine.Random.Range(2f, 3f), cYSpeed, i % 5 == 0 ? 1 : 0, 4, 4)
                    .SetAnimation(UnityEngine.Random.Range(3, 7), true);

            }
            cFrames = gfx.GetSpriteFrames(frames, new int[] { 29, 30, 31, 32, 33, 34, 35, 36 });
            for (int i = 0; i < 4; i++) {
                int cYSpeed = 1;
                os.flyingObjects.StartLargeDebris(cFrames, x + UnityEngine.Random.Range(-10f, 10f), y - UnityEngine.Random.Range(4, 16),
                    UnityEngine.Random.Range(4f, 8f), -UnityEngine.Random.Range(2f, 3f), cYSpeed, i % 5 == 0 ? 1 : 0, 4, 4)
                    .SetAnimation(UnityEngine.Random.Range(3, 7), true);
            }
            os.flyingObjects.StartLargeDebris(gfx.GetSpriteFrames(frames, new int[] { 20 }), x, y - 10, 6, -1, 1, 1000, 15);

            os.StartBigExplosion(x, y - 16, 1);
            sprite.SetActive(false);
            sprite.SetSprite(null);
            status = "killed";

        }
    }

    /// <summary>
    /// Drops references so the sprite and car can be collected; sprite is null-checked so repeated
    /// calls do nothing more.
    /// </summary>
    public override void Kill() {
        if (sprite != null) {
            sprite.Kill();
            sprite = null;
        }
        frames = null;
        car = null;
    }
}
