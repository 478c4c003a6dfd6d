/*
 * Runs a one-off scripted scene in which three cars drive leftward across the level once a player
 * steps into a trigger area. The constructor builds each car as a wheel root sprite with its other
 * wheels, chassis and trim parented to it, and FrameEvent then moves from "wait" to "run". In
 * "run", a frame counter drives the music crossfades, the engine sound, when each car shows and
 * hides, the chassis bobbing and the X positions. Kill releases the sprites and the audio loop.
 */
using UnityEngine;

public class DukesCars : GeneralObject
{
    private Sprite[] frames;
    private SpriteObject[] objects;
    private AudioSource source;
    private string status;
    private int time;

    /// <summary>
    /// Trigger area while waiting; FrameEvent replaces it with a wider area once the run starts.
    /// </summary>
    private Rect activateRect = new Rect(1970f, 352f, 64f, 80f);
    private const int startX = 2380;
    private bool fadedBack;
    private const int car1 = 0;
    private const int car2 = 5;
    private const int car3 = 10;

    public DukesCars(Main inMain)
    {
        SetGeneralVars(inMain, 2202, 384);
        main = inMain;

        frames = gfx.GetLevelGfx("LevelObjects/Anims/level_3-3");

        status = "wait";

        snd.AddLevelClip("Effects/Environment/EngineLoop", "audio/effects/environment/engineloop");

        // Objects 0, 5 and 10 are each car's root, placed at Y 416 with no parent; every other
        // part takes its offset from one of these, so moving a root moves the whole car.
        objects = new SpriteObject[19];
        objects[0] = new SpriteObject(main, "Car1WheelA", frames[40], 0, 416, null, "Level", -4, 1f, 1f, false);
        objects[1] = new SpriteObject(main, "Car1WheelB", frames[40], 63, 0, objects[0].GetTransform(), "Level", -4, 1f, 1f, true);
        objects[2] = new SpriteObject(main, "Car1WheelC", frames[41], -20, 0, objects[0].GetTransform(), "Level", -4, 1f, 1f, true);
        objects[3] = new SpriteObject(main, "Car1WheelD", frames[41], 46, 0, objects[0].GetTransform(), "Level", -4, 1f, 1f, true);
        objects[4] = new SpriteObject(main, "Car1Chassi", frames[38], 29, -3, objects[0].GetTransform(), "Level", -3, 1f, 1f, true);

        objects[5] = new SpriteObject(main, "Car2WheelA", frames[40], 0, 416, null, "Level", -4, 1f, 1f, false);
        objects[6] = new SpriteObject(main, "Car2WheelB", frames[40], 66, 0, objects[5].GetTransform(), "Level", -4, 1f, 1f, true);
        objects[7] = new SpriteObject(main, "Car2WheelC", frames[41], -19, 0, objects[5].GetTransform(), "Level", -4, 1f, 1f, true);
        objects[8] = new SpriteObject(main, "Car2WheelD", frames[41], 50, 0, objects[5].GetTransform(), "Level", -4, 1f, 1f, true);
        objects[9] = new SpriteObject(main, "Car2Chassi", frames[37], 31, -3, objects[5].GetTransform(), "Level", -3, 1f, 1f, true);

        objects[10] = new SpriteObject(main, "Car3WheelA", frames[39], 0, 416, null, "Level", -4, 1f, 1f, false);
        objects[11] = new SpriteObject(main, "Car3WheelB", frames[39], 69, 0, objects[10].GetTransform(), "Level", -4, 1f, 1f, true);
        objects[12] = new SpriteObject(main, "Car3WheelC", frames[41], -20, 0, objects[10].GetTransform(), "Level", -4, 1f, 1f, true);
        objects[13] = new SpriteObject(main, "Car3WheelD", frames[41], 46, 0, objects[10].GetTransform(), "Level", -4, 1f, 1f, true);
        objects[14] = new SpriteObject(main, "Car3Chassi", frames[36], 32, -4, objects[10].GetTransform(), "Level", -3, 1f, 1f, true);
        objects[15] = new SpriteObject(main, "Car3Chandelier1", frames[43], 0, 0, objects[10].GetTransform(), "Level", -2, 1f, 1f, true);
        objects[16] = new SpriteObject(main, "Car3Chandelier2", frames[42], 0, 0, objects[10].GetTransform(), "Level", -2, 1f, 1f, true);
        objects[17] = new SpriteObject(main, "Car3Lamp", frames[44], 0, 0, objects[10].GetTransform(), "Level", -2, 1f, 1f, true);
        objects[18] = new SpriteObject(main, "Car3Head", frames[45], 53, -29, objects[10].GetTransform(), "Level", -2, 1f, 1f, true);
    }

    override public bool FrameEvent()
    {
        time++;

        // Only a successful crossfade starts the run; if StartCrossFadeMusic returns false, the
        // check is tried again on the next frame.
        if (status == "wait")
        {
            if (os.CheckPlayersHitRect(activateRect))
            {
                if (snd.StartCrossFadeMusic("Audio/Music/Duke", false, 120))
                {
                    status = "run";
                    // A negative start gives 240 frames before car 1 appears at time 1.
                    time = -240;
                    source = snd.StartEnemyLoop("Effects/Environment/EngineLoop", 0f, "level");
                    activateRect = new Rect(1856f, 256f, 656f, 256f);
                }
            }
        }
        else
        {
            // Distance volume times a fade-in and a fade-out: silent while time is 0 or below,
            // full from 60 up to 808, half at 838 and silent from 868, when car 1 is hidden.
            source.volume = snd.GetDistanceVolume(2180f - os.GetPlayerCenterX(), 200f, 1.5f) * Mathf.Clamp(time / 60f, 0f, 1f) * Mathf.Clamp((868 - time) / 60f, 0f, 1f);
            source.panStereo = (2180f - os.GetPlayerCenterX()) / 250f;

            // Root activation schedule; each car appears near X 2378 (2380-1, 2522-144, 2689-312)
            // and hides near X 1980.
            switch (time)
            {
                case 1: objects[0].SetActive(true); break;
                case 144: objects[5].SetActive(true); break;

                case 312: 
                    objects[10].SetActive(true);

                    Player drip = os.GetRandomPlayer();
                    if (drip.InPlay() && !fadedBack)
                    {
                        snd.PlayPlayerLevelClip(drip, "special", false, true, true, "EasterEgg3");
                    }
                break;

                case 533: objects[5].SetActive(false); break;
                case 712: objects[10].SetActive(false); break;
                case 868: objects[0].SetActive(false); break;
            }

            // Switches back to the level music once the run ends or no player is inside the wide
            // area, including during the 240-frame lead-in.
            if (time >= 1248 || !os.CheckPlayersHitRect(activateRect))
            {
                if (!fadedBack && snd.StartCrossFadeMusic("Audio/Music/Area3_1", true, 120))
                {
                    fadedBack = true;
                }
            }

            // Removal waits for both the time limit and a successful crossfade back, so a failing
            // crossfade keeps the scene alive and retrying.
            if (fadedBack && time >= 1248)
            {
                Kill();
                return false;
            }

            // Bobs the chassis of cars 1 and 2 between Y -3 and -2 over a 28-frame cycle with
            // different phases. Negative times give negative remainders, so no bobbing happens
            // before time 1.
            switch (time % 28)
            {
                case 1:
                    objects[4].SetPosY(-3);
                    objects[9].SetPosY(-3);
                break;

                case 5: objects[4].SetPosY(-2); break;
                case 12: objects[4].SetPosY(-3); break;
                case 23: objects[4].SetPosY(-2); break;

                case 10: objects[9].SetPosY(-2); break;
                case 18: objects[9].SetPosY(-3); break;
                case 25: objects[9].SetPosY(-2); break;
            }

            // Car 3's chassis and attached parts shift by one pixel over a 43-frame cycle. The
            // trim parts start at offset 0,0 and only reach their proper offsets at time 1.
            switch (time % 43)
            {
                case 1:
                    objects[14].SetPosY(-4);
                    objects[15].SetPos(-33, -18);
                    objects[16].SetPos(-16, -19);
                    objects[17].SetPos(73, -27);
                    objects[18].SetPos(53, -29);
                break;

                case 10:
                    objects[14].SetPosY(-3);
                    objects[15].SetPos(-34, -17);
                    objects[16].SetPos(-17, -18);
                    objects[17].SetPos(72, -26);
                break;

                case 15: objects[18].SetPos(53, -28); break;

                case 20:
                    objects[14].SetPosY(-4);
                    objects[15].SetPos(-34, -18);
                    objects[16].SetPos(-17, -19);
                    objects[17].SetPos(72, -27);
                    objects[18].SetPos(52, -28);
                break;

                case 25:
                    objects[14].SetPosY(-3);
                    objects[15].SetPos(-33, -17);
                    objects[16].SetPos(-16, -18);
                    objects[17].SetPos(73, -26);
                break;

                case 34:
                    objects[14].SetPosY(-4);
                    objects[15].SetPos(-34, -18);
                    objects[16].SetPos(-17, -19);
                    objects[17].SetPos(74, -27);
                    objects[18].SetPos(52, -29);
                break;
            }

            // Car 1 jumps back 468 pixels at time 468, from X 1913 to 2380, and so makes a second
            // pass that ends at X 1980 at time 868.
            objects[0].SetPosX(startX + (time >= 468 ? 468 : 0) - time);
            objects[5].SetPosX(2522 - time);
            objects[10].SetPosX(2689 - time);
        }

        return isOK;
    }

    override public void Kill()
    {
        // Null checks make a repeated Kill skip the parts it has already released.
        if (objects != null)
        {
            for (int i = 0; i < objects.Length; i++)
            {
                if (objects[i] != null)
                {
                    objects[i].Kill();
                }
            }

            objects = null;
        }

        if (source != null)
        {
            snd.ReturnEnemyLoop(source, true);
            source = null;
        }

        frames = null;
        status = "killed";

        base.Kill();
        // After this FrameEvent returns false through isOK.
        isOK = false;
    }
}
