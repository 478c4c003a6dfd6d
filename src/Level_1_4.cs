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

	public override int[] GetTiles()
	{
		return Level_Tiles.Make(this);
	}
}
