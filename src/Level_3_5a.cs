using UnityEngine;

/// <summary>
/// Ringo's train (3-5a_heatseekers, RingoSystem): players walk on row 16 (y 256), the train's floor
/// that RingoRoadRage (Ringo on foot at y 256, his laser's heights) and Missile (ground 192-256) name;
/// the carts make that row solid from x 760 until they explode; the finish is past x 3180. Nothing stands above
/// the floor; the train ends in a wall at x 3568.
/// </summary>
public class Level_3_5a : LevelBase
{
	public override int GetWidth()
	{
		return 224;
	}

	public override int GetHeight()
	{
		return 32;
	}

	public override int GetStartX()
	{
		return 120;
	}

	public override int GetStartY()
	{
		return 256;
	}

	public override int[] GetCovers()
	{
		return new int[0];
	}

	public override int[] GetTiles()
	{
		int[] tiles = Level_Tiles.Make(this);
		// Nothing stands above the train's floor (row 16): the plain rows above it are cleared. The last column
		// (x 3568) walls the train's end, where RingoRoadRage keeps Ringo (x 2796-3566).
		Level_Tiles.Shape(this, tiles, 0, GetWidth() - 1, 1, 15, (x, y) => x == GetWidth() - 1 ? 2 : 0);
		return tiles;
	}
}
