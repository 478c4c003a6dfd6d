using UnityEngine;

/// <summary>
/// Troy Lawman's arena (1-5a_hoodlum, TroySystem): his mech stands at 656,448 and the shield
/// platform he lays at y 400 is above the floor, so the floor is at y 448.
/// </summary>
public class Level_1_5a : LevelBase
{
	public override int GetWidth()
	{
		return 64;
	}

	public override int GetHeight()
	{
		return 32;
	}

	public override int GetStartX()
	{
		return 160;
	}

	public override int GetStartY()
	{
		return 448;
	}

	public override int[] GetCovers()
	{
		return new int[0];
	}

	public override int[] GetTiles()
	{
		int[] tiles = Level_Tiles.Make(this);
		// The floor at y 448 (row 28) is solid, and nothing stands above it: TroyLawman's shield platform at y 400
		// (row 25) is the only raised floor, set and cleared by SetShieldPlatformActive.
		Level_Tiles.Shape(this, tiles, 0, GetWidth() - 1, 1, 28, (x, y) => y == 28 ? 2 : 0);
		return tiles;
	}
}
