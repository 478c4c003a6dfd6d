/*
 * Draws a horizontal laser beam as a row of 64-unit sprite segments that all show the same
 * animation frame. Init builds enough segments to span the camera plus one. FrameEvent, called
 * once per frame, slides the row so it starts at the 64-unit step nearest the visible edge, and
 * advances the shared animation. SetActive restarts the animation from its intro frames.
 */
using UnityEngine;

public class LaserSight {
    private SpriteObject[] spriteObj;
    private Sprite[] frames;
    private Main main;
    private Transform transform;
    private int time;
    private int xOffset;
    public bool isActive;
    
    public void Init(Main inMain, Transform inTransform = null, int inXOffset = 0, int inYOffset = 0) {
        main = inMain;
        transform = inTransform;
        xOffset = inXOffset;
        
        frames = main.gfx.GetEffectFrames(new int[] { 135, 136, 137, 138, 139, 140, 101, 102, 451 });

        // One extra segment covers the part cut off at the edges; camWidth 320 gives 5 + 1 = 6
        // segments.
        int arrayLenght = Mathf.CeilToInt(main.game.camWidth / 64f) + 1;
        
        spriteObj = new SpriteObject[arrayLenght];
        for (int i = 0; i < arrayLenght; i++) {
            spriteObj[i] = new SpriteObject(main, "LaserSight", null, i * 64 + inXOffset, inYOffset, inTransform, "Enemies1", 2);
        }
    }
    
    public void SetLayer(string inLayer, int inOrder, int lenght = -1) {
        if (lenght == -1) lenght = spriteObj.Length;
        for (int i = 0; i < lenght; i++) {
            spriteObj[i].SetLayer(inLayer);
            spriteObj[i].SetSortingOrder(inOrder);
        }
    }
    
    public void FrameEvent() {
        int nr = 0;
        
        // The first 18 frames play frames 0–5 once, three frames each; after that 6, 7 and 8 loop,
        // e.g. time 21 gives 6 + 7 % 3 = 7.
        if (time < 18) nr = time / 3;
        else nr = 6 + time / 3 % 3;
        
        float originX = transform != null ? transform.localPosition.x : 0f;
        // Distance from the camera centre to the beam origin, less half the screen and xOffset,
        // clamped at 0 and cut into 64-unit steps; e.g. centre 660, origin 0, camWidth 320 gives
        // 500 / 64 = 7, so the segments start at 448.
        int firstNr = Mathf.Max(0, (int) Mathf.Abs((main.game.camX / main.gfx.myRes + main.game.camWidth / 2) - originX) - main.game.camWidth / 2 - xOffset) / 64;
        
        for (int i = 0; i < spriteObj.Length; i++) {
            spriteObj[i].SetPosX((i + firstNr) * 64 + xOffset);
            spriteObj[i].SetSprite(frames[nr]);
        }
        
        time++;
    }
    
    public void SetActive(bool inActive) {
        time = 0;
        for (int i = 0; i < spriteObj.Length; i++) {
            spriteObj[i].SetActive(inActive);
        }
        isActive = inActive;
    }
    
    public void Kill() {
        frames = null;
        if (spriteObj != null) {
            for (int i = 0; i < spriteObj.Length; i++) {
                spriteObj[i].Kill();
            }
            spriteObj = null;
        }
    }
}
