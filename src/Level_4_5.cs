public partial class Level_4_5 : LevelBase
{
	/// <summary>
	/// Width and height are fixed constants for this level, overriding what LevelBase supplies.
	/// </summary>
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
		return 1480;
	}

	public override int GetStartY()
	{
		return 416;
	}

	public override int[] GetCovers()
	{
		// Each call allocates a new array, so changing one result leaves later calls unaffected.
		return new int[]
		{
			262, 11, 263, 11, 287, 11, 288, 11, 468, 22,
			469, 22, 176, 25, 177, 25, 188, 25, 189, 25, 262,
			25, 263, 25, 271, 25, 272, 25, 287, 25, 288, 25,
			322, 25, 323, 25, 342, 25, 343, 25
		};
	}

	public override int[] GetTiles()
	{
		// Tile data is built by Level_Tiles.Make from this level instance rather than listed
		// inline.
		return Level_Tiles.Make(this);
	}
}
