/*
 * Describes one fixed level for LevelBase through constant overrides: a width of 512 by a height
 * of 32, a start point, and a flat list of cover values, while the tile array is built by
 * Level_Tiles.Make from this instance.
 */
using UnityEngine;

public partial class Level_1_1 : LevelBase
{
    public override int GetWidth()
    {
        return 512;
    }

    public override int GetHeight()
    {
        return 32;
    }
    public override int GetStartX()
    {
        return 104;
    }

    public override int GetStartY()
    {
        return 368;
    }

    /// <summary>
    /// Read as value pairs; every first value stays below the width of 512 and every second below
    /// the height of 32, for example 432, 17.
    /// </summary>
    public override int[] GetCovers()
    {
        return new int[]{
            432, 17, 433, 17, 434, 17,
            447, 17, 448, 17, 449, 17,
            487, 17, 488, 17, 489, 17, 490, 17,
            497, 17, 498, 17, 499, 17, 500, 17,
            227, 19, 228, 19,
            269, 19, 270, 19, 271, 19,
            278, 19, 279, 19, 280, 19,
            287, 19, 288, 19, 289, 19,
            296, 19, 297, 19, 298, 19,
            487, 21, 488, 21, 489, 21, 490, 21,
            497, 21, 498, 21, 499, 21, 500, 21,
            171, 23, 172, 23, 173, 23,
            134, 26, 135, 26, 139, 26, 140, 26, 156, 26, 157, 26, 158, 26};
    }

    public override int[] GetTiles()
    {
        // Tiles come from Level_Tiles.Make given this level instead of a literal array.
        return Level_Tiles.Make(this);
    }
}
