/*
 * Plays a short reveal of a suitcase with a shine animation over it. Show registers the object
 * with the game if needed, eases the suitcase up and starts the status sequence fadeUp → show →
 * fadeDown → idle, which FrameEvent advances once per frame. FrameEvent returns isOK, and that
 * turns false when the shine is cleared. The suitcase stays visible after the sequence until Reset
 * hides it.
 */
using UnityEngine;

public class StashOpen : PlayObject {
    private Game game;
    private Gfx gfx;
    private SpriteObject anim;
    private SpriteObject suitcase;
    private Sprite[] frames;
    private Sprite[] sframes;
    private int time;
    private int animTime, animNr;
    private string status = "idle";
    private Easing easeY;
    
    public StashOpen(Main inMain) {
        main = inMain;
        game = main.game;
        gfx = main.gfx;
        frames = gfx.GetEffectFrames(new []{109, 110, 111, 112, 113, 114, 115, 116, 117, 118});
        
        suitcase = new SpriteObject(main, "stashsuitcase", null, 0, 0, null, "Enemies2", 200);
        anim = new SpriteObject(main, "stashopenanim", frames[0], 0, 0, null, "Enemies2", 201);
        
        easeY = new Easing(0);

        isOK = false;
    }

    /// <summary>
    /// inFrames needs at least six entries: index 4 is shown first and index 5 after the shine
    /// intro. The array is released at that point, so every Show must pass it again.
    /// </summary>
    public void Show(float inX, float inY, Sprite[] inFrames) {
        if (!isOK) {
            game.ActivatePlayObject(this);
            isOK = true;
        }

        sframes = inFrames;
        easeY.Start(inY - 20, inY - 11, 28);
        suitcase.SetSprite(sframes[4]);
        suitcase.SetPos(inX, inY - 20);
        suitcase.SetActive(true);
        anim.SetPos(inX + 1, inY);
        animTime = 0;
        animNr = 0;
        time = -10; // Shimmer delay
        status = "fadeUp";
    }

    public override bool FrameEvent() {
        time++;
        if (status == "fadeUp") DoFadeUp();
        else if (status == "show") DoShow();
        else if (status == "fadeDown") DoFadeOut();
        return isOK;
    }

    /// <summary>
    /// Loops frames 0–6 at six frames each; frames 8 and 9 are used only for the intro and outro.
    /// </summary>
    private void Animate() {
        animTime++;
        if (animTime >= 6) {
            animNr++;
            if (animNr >= 7) animNr = 0;
            animTime = 0;
            anim.SetSprite(frames[animNr]);
        }
    }

    private void DoFadeUp() {
        suitcase.SetPosY(easeY.FrameEvent());
        // With time starting at −10, the shine appears 16 frames after Show, steps to frame 9 at
        // 12 and starts looping at 18.
        if (time < 6) return;
        if (time == 6) {
            anim.SetSprite(frames[8]);
            anim.SetActive(true);
        }
        if (time == 12) anim.SetSprite(frames[9]);
        if (time == 18) {
            anim.SetSprite(frames[0]);
            animNr = 0;
            animTime = 0;
            status = "show";
            time = 0;
            suitcase.SetSprite(sframes[5]);
            sframes = null;
        }
    }

    private void DoShow() {
        Animate();
        // The loop lasts 91 frames before the fade out.
        if (time > 90) {
            status = "fadeDown";
            time = 0;
        }
    }

    void DoFadeOut() {
        // The outro plays the intro frames in reverse.
        if (time == 6) anim.SetSprite(frames[9]);
        if (time == 12) anim.SetSprite(frames[8]);
        // Clearing isOK here makes FrameEvent return false.
        if (time == 18) {
            ClearShine();
            status = "idle";
            time = 0;
        }
    }
    
    /// <summary>
    /// Kill only hides the sprites; it does not destroy them.
    /// </summary>
    public override void Kill() {
        Reset();
    }
    
    public void Reset() {
        ClearShine();
        suitcase.SetSprite(null);
        suitcase.SetActive(false);
    }

    private void ClearShine() {
        anim.SetActive(false);
        isOK = false;
    }
}
