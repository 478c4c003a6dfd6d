/*
 * Plays a looping portrait animation on one SpriteObject by swapping between the given frames on a
 * per-call tick. The parameterless SetAnim picks a sequence from the static table by area and
 * level number. Animate must then be called once per tick to advance it. Until a sequence has been
 * set, Animate does nothing.
 */
using UnityEngine;

public class BountyPortraitAnimatior {
    
    private SpriteObject sprite;
    private Sprite[] photos;
    private int areaNr;
    private int levelNr;
    private string name;
    /// <summary>
    /// Flat list read as pairs: a frame index into photos, then how many Animate calls that frame
    /// stays.
    /// </summary>
    private int[] anim;
    private int animIndex;
    private int animTime;

    public BountyPortraitAnimatior(SpriteObject inSpriteObject, Sprite[] inFrames, int inAreaNr, int inLevelNr) {
        sprite = inSpriteObject;
        photos = inFrames;
        areaNr = inAreaNr;
        levelNr = inLevelNr;
    }

    public void SetAnim() {
        // Area or level numbers outside the table leave any current sequence unchanged.
        if (areaNr < anims.Length && levelNr < anims[areaNr].Length) {
            SetAnim(anims[areaNr][levelNr]);
        }
    }

    /// <summary>
    /// Shows the first frame at once and resets the timer, so the first pair's duration counts from
    /// this call.
    /// </summary>
    public void SetAnim(int[] inAnim) {
        this.anim = inAnim;
        sprite.SetSprite(photos[anim[0]]);
        animTime = 0;
        animIndex = 0;
    }

    public void Animate() {
        if (anim != null) {
            animTime++;
            // Example with {1, 15, 2, 8, 3, 15, 2, 8}: frame 1 stays for 15 calls, then frame 2
            // for 8, frame 3 for 15 and frame 2 for 8. The index then wraps to pair 0 and frame 1
            // shows again.
            if (animTime >= anim[animIndex * 2 + 1]) {
                animTime = 0;
                animIndex++;
                if (animIndex >= anim.Length / 2) {
                    animIndex = 0;
                }
                sprite.SetSprite(photos[anim[animIndex * 2]]);
            }
        }
    }

    /// <summary>
    /// Indexed as anims[areaNr][levelNr]: four areas of five level sequences each, all in the pair
    /// format Animate reads.
    /// </summary>
    static private readonly int[][][] anims = {
        new int[][] {
            new int[] {1, 59, 2, 3, 3, 3, 2, 3, 1, 21, 2, 3, 3, 3, 2, 3, 1, 8, 2, 4, 3, 9, 2, 4, 1, 11, 2, 4, 3, 28, 2, 3, 1, 4, 2, 2, 3, 3, 2, 2},
            new int[] {1, 15, 2, 8, 3, 15, 2, 8},
            new int[] {1, 59, 2, 9, 3, 24, 2, 9, 1, 32, 2, 9, 3, 9, 2, 5, 3, 5, 2, 5, 3, 5, 2, 4, 3, 4, 2, 4, 3, 3, 2, 3, 3, 3, 2, 3, 3, 3, 2, 3, 3, 3, 2, 3, 3, 4, 2, 7},
            new int[] {1, 4, 2, 4, 3, 4},
            new int[] {1, 9, 2, 10, 3, 8, 2, 8}
        },
        new int[][] {
            new int[] {1, 5, 2, 5, 3, 5},
            new int[] {1, 39, 2, 7, 3, 19, 2, 7},
            new int[] {1, 13, 2, 10, 3, 12, 2, 10},
            new int[] {1, 59, 2, 8, 3, 51, 2, 8, 1, 21, 2, 8, 3, 14, 2, 31, 1, 12, 2, 11},
            new int[] {1, 32, 2, 8, 3, 32, 2, 8}
        },
        new int[][] {
            new int[] {1, 77, 2, 2, 3, 5, 2, 2, 1, 41, 2, 2, 3, 5, 2, 2, 1, 8, 2, 2, 3, 13, 2, 2},
            new int[] {1, 14, 2, 10, 3, 8},
            new int[] {1, 10, 2, 10, 3, 10},
            new int[] {1, 89, 2, 8, 3, 13},
            new int[] {1, 9, 2, 10, 3, 8, 2, 8}
        },
        new int[][] {
            new int[] {1, 59, 3, 6, 1, 23, 3, 6, 1, 15, 3, 12, 1, 41, 2, 16},
            new int[] {1, 15, 2, 8, 3, 15, 2, 8},
            new int[] {1, 8, 2, 8, 3, 8, 2, 8},
            new int[] {1, 5, 2, 5, 3, 5},
            new int[] {1, 8, 2, 8, 3, 8}
        }
    };
}
