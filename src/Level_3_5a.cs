using UnityEngine;

/// <summary>
/// Ringo's train (3-5a_heatseekers, RingoSystem): the carts fill tile row 16 (y 256) with walls
/// from x 760 until they explode, so players walk on row 17 (y 272); the finish is past x 3180.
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
		return 272;
	}

	public override int[] GetCovers()
	{
		return new int[0];
	}

	public override int[] GetTiles()
	{
		return Level_Tiles.Make(this);
	}
}
