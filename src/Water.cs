/*
 * Builds a row of animated water tiles, each 64 wide. All tiles show the same frame, and the
 * object's centre is placed at the middle of the row. Activation shows the tiles and switches
 * in-water checking on through os; deactivation hides them and switches it off. Versions 3 and 4
 * animate at double speed.
 */
using UnityEngine;

public class Water : GeneralObject {

    private int frameLength = 8;
    private int frameSpeed = 8;

    Sprite[] frames;
    SpriteObject[] sprites;
    int spriteLength;

    int time;
    int version;
    bool isOn;

    public Water(Main inMain, int inVersion, int inX, int inY, int inLength, bool inFlipped = false) {

        spriteLength = inLength;
        version = inVersion;

        // lx is half the row width, so five tiles give 160. The centre becomes inX plus 160, with
        // horizontal margins of 130 and vertical margins of 20.
        int lx = (int)(((float)spriteLength * 64) / 2f);
        SetGeneralVars(inMain, inX + lx, inY);
        SetMargins(lx - 30, 20);

        snd.AddLevelClipsFromId("water");

        frames = Resources.LoadAll<Sprite>("LevelObjects/Water/Water" + version);

        os.effects.AddWaterEffects(frames);

        sprites = new SpriteObject[spriteLength];
        for (int q = 0; q < spriteLength; q++) {
            sprites[q] = new SpriteObject(main, "water", frames[0], inX + (q * 64), inY, null, "Walls", -1000, 1f, 1f, false);            
        }

        if(version == 3 || version == 4)
        {
            frameSpeed = 4;
        }

        if (inFlipped) {
            SetFlipped();
        }

    }

    private void SetFlipped() {
        for(int q=0; q<spriteLength; q++) {
            // Each tile moves 64 to the right as it is mirrored.
            sprites[q].SetPosX(sprites[q].x + 64f);
            sprites[q].SetDir(-1, false);
        }
    }

    public override void Kill() {
        frames = null;

        if (sprites != null) {
            for (int q = 0; q < spriteLength; q++) {
                sprites[q].Kill();
            }
            sprites = null;
        }
    }

    public override void ActivateObject() {
        SetWater(true);        
    }

    public override void InactivateObject() {
        SetWater(false);
    }

    private void SetWater(bool inVal) {

        // Acting only on a real change keeps SetCheckInWater to one call per switch.
        if (inVal == isOn) { return; }

        isOn = inVal;

        for (int q = 0; q < spriteLength; q++) {
            sprites[q].SetActive(inVal);
        }

        os.SetCheckInWater(inVal);
    }

    public override void DoFrameEvent() {

        time++;
        // At speed 8, time cycles from 0 to 63. The frame changes on multiples of 8, so time 24
        // shows frame 3. At speed 4, time cycles from 0 to 31, and every tile uses frames 0 to 7.
        if (time >= frameLength * frameSpeed) { time = 0; }

        if (time % frameSpeed == 0) {
            Sprite frame = frames[time / frameSpeed];
            for (int q = 0; q < spriteLength; q++) {
                sprites[q].SetSprite(frame);
            }
        }

    }


}
