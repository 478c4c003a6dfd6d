public partial class Level_1_4 : LevelBase
{
	/// <summary>
	/// Stage is 253 columns by 64 rows.
	/// </summary>
	public override int GetWidth()
	{
		return 253;
	}

	public override int GetHeight()
	{
		return 64;
	}

	public override int GetStartX()
	{
		return 120;
	}

	public override int GetStartY()
	{
		return 880;
	}

	/// <summary>
	/// Flat array read as column,row pairs; length must stay even, 15 covers here, e.g. first pair
	/// is column 65, row 18.
	/// </summary>
	public override int[] GetCovers()
	{
		return new int[]
		{
			65,
			18,
			66,
			18,
			67,
			18,
			105,
			18,
			106,
			18,
			149,
			22,
			150,
			22,
			154,
			26,
			155,
			26,
			98,
			38,
			99,
			38,
			100,
			38,
			69,
			54,
			70,
			54,
			71,
			54
		};
	}

	/// <summary>
	/// The plain map, with the Psychonaut's arena shaped as EnemyPsychonaut uses it: solid floor from y 432 (x 3536
	/// on, where his entrance rect begins), platforms at y 384, 320 and 256 between his fire walk's turning points
	/// (x 3700-3870, edges 20 px beyond), nothing else above the floor, and a wall from x 3968 (his ground walk turns
	/// 50 px before it, at 3920).
	/// </summary>
	public override int[] GetTiles()
	{
		int[] tiles = Level_Tiles.Make(this);
		Level_Tiles.Shape(this, tiles, 3536 / 16, GetWidth() - 1, 1, GetHeight() - 2, (x, y) =>
			x >= 3968 / 16 || y >= 432 / 16 ? 2
			: (y == 384 / 16 || y == 320 / 16 || y == 256 / 16) && x >= 3680 / 16 && x < 3888 / 16 ? 1 : 0);
		return tiles;
	}
}
