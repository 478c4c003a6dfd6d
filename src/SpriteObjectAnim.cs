/*
 * Adds a frame-list animation to SpriteObject: SetAnim takes pairs of frame index and hold count,
 * and Animate, called once per frame, steps through them in a loop.
 */
using UnityEngine;

public class SpriteObjectAnim : SpriteObject
{
    private Sprite[] frames;
    private int[] animArray;
    private bool animate;
    public int frameNr;

    public SpriteObjectAnim(Main inMain, string inType, Sprite inSprite, int inX, int inY, Sprite[] inFrames, Transform inParent = null, string inLayer = null, int inSortingOrder = 0, float inScaleX = 1, float inScaleY = 1, bool inActive = false) : base(inMain, inType, inSprite, inX, inY, inParent, inLayer, inSortingOrder, inScaleX, inScaleY, inActive) {
        frames = inFrames;
    }
    public void SetAnim(int[] inAnimArray) {
        animArray = inAnimArray;
        animNr = 0;
        animEnd = inAnimArray.Length / 2;
        frameNr = animArray[0];
        SetSprite(frames[frameNr]);
        animTime = animArray[1];
        animate = true;
    }
    /// <summary>
    /// Each pair holds for hold + 1 calls, because the step happens when the counter drops below 0.
    /// A hold of 1000 shows its frame and stops; e.g. {3, 5, 4, 1000} switches from frame 3 to
    /// frame 4 on the sixth call and stays there.
    /// </summary>
    public void Animate() {
        if (!animate) return;
        animTime--;
        if (animTime < 0) {
            animNr++;
            if (animNr >= animEnd) animNr = 0;
            frameNr = animArray[animNr * 2];
            SetSprite(frames[frameNr]);
            animTime = animArray[animNr * 2 + 1];
            if (animTime == 1000) animate = false;
        }
    }
    public override void Kill() {
        base.Kill();
        frames = null;
        animArray = null;
    }
}
