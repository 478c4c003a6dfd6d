using UnityEngine;

public partial class Level_1_2 : LevelBase
{
    /// <summary>
    /// Width and height are in tiles and bound every covered position.
    /// </summary>
    public override int GetWidth()
    {
        return 419;
    }
    public override int GetHeight()
    {
        return 32;
    }
    public override int GetStartX()
    {
        return 152;
    }

    public override int GetStartY()
    {
        return 336;
    }

    public override int[] GetCovers()
    {
        // Flat list of (x, y) tile pairs, so the length must stay even; every x stays below the
        // width of 419 and every y below the height of 32.
        return new int[] { 202, 12,
203, 12,
204, 12,
209, 12,
210, 12,
211, 12,
306, 18,
307, 18,
308, 18,
54, 20,
55, 20,
56, 20,
391, 21,
392, 21,
393, 21,
402, 21,
403, 21,
404, 21,
50, 24,
51, 24,
52, 24,
61, 24,
62, 24,
105, 24,
106, 24,
107, 24,
122, 24,
123, 24,
130, 24,
131, 24,
132, 24,
170, 24,
171, 24,
172, 24,
180, 24,
181, 24,
182, 24,
272, 26,
273, 26,
274, 26,
306, 26,
307, 26,
308, 26 };
    }

    public override int[] GetTiles()
    {
        return Level_Tiles.Make(this);
    }
}
