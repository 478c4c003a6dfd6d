using UnityEngine;

public partial class Level_3_1 : LevelBase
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
		return 136;
	}

	public override int GetStartY()
	{
		return 304;
	}

    public override int[] GetCovers()
    {
        // Values alternate in pairs: each first value stays below the width of 512, each second
        // below the height of 32.
        return new int[] { 126, 11, 147, 18, 435, 18, 436, 18, 437, 18, 438, 18, 108, 22, 109, 22, 110, 22, 217, 22, 218, 22, 223, 22, 224, 22, 239, 22, 240, 22, 373, 22, 374, 22 };
    }

    /// <summary>
    /// The plain map, with Dean's freeway arena as EnemyDean and EnemyDeanGround use it: one floor at y 352 from his
    /// left wall (x 7380) to his right wall (x 8144), material 7 like the three pieces his rocks break out of it
    /// (tiles 477-478, 483-486 and 491-492 of row 22), nothing above it (his lance scrapes the roof at y 260) and
    /// nothing under it down to the road, where the traffic throws a player who falls through a hole (y 424).
    /// </summary>
    public override int[] GetTiles()
    {
        int[] tiles = Level_Tiles.Make(this);
        Level_Tiles.Shape(this, tiles, 7376 / 16, 8144 / 16, 1, GetHeight() - 2, (x, y) =>
            y > 352 / 16 ? 0 : x == 7376 / 16 || x == 8144 / 16 ? 2 : y == 352 / 16 ? 7 : 0);
        return tiles;
    }
}
