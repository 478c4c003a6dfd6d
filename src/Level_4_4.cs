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

    public override int[] GetTiles()
    {
        return Level_Tiles.Make(this);
    }
}
