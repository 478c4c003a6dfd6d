using UnityEngine;

/// <summary>
/// Shogun end fight (4-5b_no1_suspects, ShogunEndFightSystem): player start 344,384; the dynamic
/// platforms reach tile 50.
/// </summary>
public class Level_4_5b : LevelBase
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
		return 344;
	}

	public override int GetStartY()
	{
		return 384;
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
