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

    /// <summary>
    /// The plain map, with Sid's arena shaped as EnemySid uses it (baseX, StartJumpToBase, the jab-walk edges): from
    /// his hidden rect (x 5934-5998, the start wall the camera never shows) to the level's end, solid ground from
    /// y 352, a platform at y 288 (x 6176-6528) and his base at y 224 (x 6272-6432), where the radio and the dumbbells
    /// stand. A wall at x 5968-6000, inside the hidden rect and past the left end of his entrance rect (x 5942),
    /// and one at the level's end close the arena.
    /// </summary>
    public override int[] GetTiles()
    {
        int[] tiles = Level_Tiles.Make(this);
        Level_Tiles.Shape(this, tiles, 5936 / 16, GetWidth() - 1, 1, GetHeight() - 2, (x, y) =>
            x == GetWidth() - 1 || (x >= 5968 / 16 && x < 6000 / 16) || y >= 352 / 16 ? 2
            : (y == 288 / 16 && x >= 6176 / 16 && x < 6528 / 16) || (y == 224 / 16 && x >= 6272 / 16 && x < 6432 / 16) ? 1 : 0);
        return tiles;
    }
}
