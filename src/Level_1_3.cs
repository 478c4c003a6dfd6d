/*
 * Level 1-3 gives LevelBase fixed size, start position and cover data through overrides, and
 * builds its tiles by passing itself to Level_Tiles.Make.
 */
using UnityEngine;

public partial class Level_1_3 : LevelBase
{
    public override int GetWidth()
    {
        return 233;
    }

    public override int GetHeight()
    {
        return 64;
    }

    public override int GetStartX()
    {
        // One less than the width of 233.
        return 232;
    }

    public override int GetStartY()
    {
        return 480;
    }

    public override int[] GetCovers()
    {
        // The values alternate in 22 pairs, and the second value of each pair is 18 or 36.
        return new[]
        {137, 18, 138, 18, 139, 18, 140, 18, 141, 18, 148, 18, 149, 18, 150, 18, 151, 18, 152, 18, 159, 18, 160, 18, 161, 18, 162, 18,
        163, 18, 170, 18, 171, 18, 172, 18, 173, 18, 174, 18, 196, 36, 197, 36};
    }

    public override int[] GetTiles()
    {
        return Level_Tiles.Make(this);
    }
}
