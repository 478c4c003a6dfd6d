/*
 * Supplies one level's fixed layout to LevelBase: a 256 by 64 size, a start point, a list of cover
 * positions, and tiles built by Level_Tiles.Make from this instance.
 */
using UnityEngine;

public partial class Level_2_5 : LevelBase
{

    public override int GetWidth()
    {
        return 256;
    }

    public override int GetHeight()
    {
        return 64;
    }

    public override int GetStartX()
    {
        return 360;
    }

    public override int GetStartY()
    {
        return 192;
    }

    public override int[] GetCovers()
    {
        // Fifteen number pairs; each first value is below the width 256 and each second below the
        // height 64.
        return new int[] { 62,15, 63,15, 64,15, 65,15, 172,51, 173,51, 50,59, 51,59, 52,59, 57,59, 58,59, 59,59, 60,59, 172,59, 173,59 };
    }

    public override int[] GetTiles()
    {
        return Level_Tiles.Make(this);
    }
}
