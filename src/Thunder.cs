/*
 * Plays a repeating thunderstorm flash sequence over the level background, timed by a frame
 * counter. Each frame, unless paused, the counter advances, and certain counts either light the
 * middle background layers and tint the fixed background, set those renderers back to normal
 * colour, or play one of three thunder clips. The constructor registers the clips and collects
 * every child renderer of the background sprite whose name contains "Mid". It also loads the flash
 * material and starts with the lights off. Two event strings pause and resume the counter.
 */
using System.Collections.Generic;
using UnityEngine;

public class Thunder : PlayObject {

    Gfx gfx;
    Game game;
    Snd snd;
    SpriteRenderer bgr;
    List<SpriteRenderer> midr;

    Material thunderMaterial;
    bool wait;
    /// <summary>
    /// The negative start delays the first cycle: 321 increments reach 1, and the first flash comes
    /// after 381 frames. After the reset at 1850 the cycle repeats every 1850 frames.
    /// </summary>
    int thunderTime = -320;

    public Thunder(Main inMain) {

        main = inMain;
        gfx = main.gfx;
        game = main.game;
        snd = main.snd;

        for (int q = 1; q <= 3; q++) {
            snd.AddLevelClip("Thunder" + q, "Audio/Effects/Environment/Thunder" + q);
        }

        bgr = main.gfx.bgFixedSprite.GetComponent<SpriteRenderer>();
        midr = new List<SpriteRenderer>();
        SpriteRenderer[] rs = main.gfx.bgSprite.gameObject.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer r in rs) {
            if (r.name.Contains("Mid")) {
                midr.Add(r);
            }
        }

        thunderMaterial = Resources.Load("ThunderMaterial", typeof(Material)) as Material;

        ThunderOff();

    }

    /// <summary>
    /// Only "thunderstop" and "thunderstart" are recognised. Other strings and every value in inVal
    /// are ignored, and the result is always false.
    /// </summary>
    public override bool EventCall(string inVer, params float[] inVal) {

        if (inVer == "thunderstop") {
            wait = true;
        } else if (inVer == "thunderstart") {
            wait = false;
        }
        return false;
    }

    public override bool FrameEvent() {
        // While paused the counter holds its value, so resuming continues the sequence from the
        // same point.
        if (wait) { return isOK; }

        DoThunder();

        return isOK;
    }

    private void DoThunder() {

        thunderTime++;

        // Counts not listed here do nothing. For example, the flash switched on at 61 is switched
        // off at 62, one frame later.
        switch (thunderTime) {
            case 1:
            case 62:
            case 67:
            case 73:
            case 76:
            case 91:
            case 159:
            case 193:
            case 353:
            case 677:
            case 691:
            case 981:
            case 1009:
                ThunderOff();
                break;
            case 60:
                snd.PlayLevelGameSound("Thunder1", 0f, 1f);
                break;
            case 650:
                snd.PlayLevelGameSound("Thunder2", 0f, 1f);
                break;
            case 960:
                snd.PlayLevelGameSound("Thunder3", 0f, 1f);
                break;
            case 61:
            case 66:
            case 72:
            case 75:
            case 78:
            case 157:
            case 191:
            case 351:
            case 675:
            case 679:
            case 979:
            case 985:
                ThunderOn();
                break;
            // These counts fall inside flash bursts but deliberately change nothing, so the
            // current on or off state carries over.
            case 63:
            case 64:
            case 65:
            case 68:
            case 69:
            case 70:
            case 71:
            case 74:
            case 77:
            case 676:
            case 678:
                break;
            case 1850:
                // The next increment makes the counter 1, which calls ThunderOff and starts the
                // next cycle.
                thunderTime = 0;
                break;
        }
    }

    /// <summary>
    /// The flash material is applied only to the "Mid" layers. The fixed background is recoloured
    /// through gfx instead.
    /// </summary>
    void ThunderOn() {

        foreach (SpriteRenderer r in midr) {
            r.material = thunderMaterial;
        }

        gfx.SetPickupColor(bgr);
    }
    /// <summary>
    /// Both the "Mid" layers and the fixed background go through SetNormalColor. The material set
    /// by ThunderOn is not swapped back here.
    /// </summary>
    void ThunderOff() {

        foreach (SpriteRenderer r in midr) {
            gfx.SetNormalColor(r);            
        }
        gfx.SetNormalColor(bgr);
    }


    /// <summary>
    /// Clearing isOK lets FrameEvent report the object as finished.
    /// </summary>
    public override void Kill() {
        bgr = null;
        midr.Clear();
        midr = null;
        thunderMaterial = null;
        isOK = false;
    }

}
