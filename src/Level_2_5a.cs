using UnityEngine;

/// <summary>
/// Unholy Goalie's rink (2-5a_misconducts, UnholySystem): the goalie and the ice stand at y 400,
/// players above y 370 count as on the floor, and the rain splashes reach tile 32.
/// </summary>
public class Level_2_5a : LevelBase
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
		return 400;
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
