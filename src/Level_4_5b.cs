using UnityEngine;

/// <summary>
/// Shogun end fight (4-5b_no1_suspects, ShogunEndFightSystem): player start 344,384; the dynamic
/// platforms reach tile 50. 40 rows: the shogun's death (ShogunEndFight.DoDying) sets the materials
/// of tiles 1920-1984 and 2432-2496, so the map holds at least 2497 tiles.
/// </summary>
public class Level_4_5b : LevelBase
{
	public override int GetWidth()
	{
		return 64;
	}

	public override int GetHeight()
	{
		return 40;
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
