using UnityEngine;

public partial class Level_4_4 : LevelBase
{
    public override int GetWidth()
    {
        return 252;
    }

    public override int GetHeight()
    {
        return 64;
    }

    public override int GetStartX()
    {
        return 216;
    }

    /// <summary>
    /// Not in tile units like GetHeight, since 912 exceeds the 64-tile height.
    /// </summary>
    public override int GetStartY()
    {
        return 912;
    }

    public override int[] GetCovers()
    {
        // Flat list of (x, y) tile pairs, so its length must stay even; every x is below GetWidth
        // and every y below GetHeight.
        return new int[] { 86, 12, 87, 12, 94, 12, 95, 12, 176, 20, 177, 20, 178, 20, 193, 20, 194, 20, 195, 20, 104, 21, 105, 21, 119, 21, 120, 21, 74, 32, 75, 32, 73, 39, 74, 39, 78, 39, 79, 39, 86, 39, 87, 39, 100, 39, 101, 39, 73, 56, 74, 56, 162, 59, 163, 59, 171, 59, 172, 59 };
    }

    /// <summary>
    /// The plain map, with Cyra's arena shaped as EnemyCyra and her snakes use it (StartRun, DoNext, DoTelOut,
    /// levelYarray): the floor at y 336 from x 2672 to her right wall (x 3232, where the big snake lies), y 272 from
    /// x 2752 to 2912 and from x 3040 to the wall (her jumps between them land on the floor at x 2978-3010), and the
    /// top ledge y 208 from x 2752 to 2832 on the left. Below the arena the ground is solid; its left face (x 2672,
    /// right of the column at x 2640 that CyraBike clears and fills) is climbed by the platforms beside it up to
    /// her entrance at y 336.
    /// </summary>
    public override int[] GetTiles()
    {
        int[] tiles = Level_Tiles.Make(this);
        Level_Tiles.Shape(this, tiles, 2672 / 16, GetWidth() - 1, 1, GetHeight() - 2, (x, y) =>
            x >= 3232 / 16 || y >= 336 / 16 ? 2
            : (y == 272 / 16 && ((x >= 2752 / 16 && x < 2912 / 16) || x >= 3040 / 16)) || (y == 208 / 16 && x >= 2752 / 16 && x < 2832 / 16) ? 1 : 0);
        return tiles;
    }
}
