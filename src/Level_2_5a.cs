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
		int[] tiles = Level_Tiles.Make(this);
		// The rink (UnholyGoalie): its walls where the staff sticks and the wall debris flies (middleX 308 +- 197..219),
		// solid left of x 96 and from x 528; the ice floor at y 400 (row 25); the two ledges at y 336 (row 21) the goalie
		// jumps up to at x 177 and x 430; nothing else above the floor.
		Level_Tiles.Shape(this, tiles, 0, GetWidth() - 1, 1, 25, (x, y) =>
			x < 6 || x >= 33 || y == 25 ? 2 : y == 21 && ((x >= 9 && x <= 13) || (x >= 24 && x <= 29)) ? 1 : 0);
		return tiles;
	}
}
