public partial class Level_3_2 : LevelBase {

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
		return 184;
	}

	public override int GetStartY()
	{
		// Start Y 416 exceeds height 32.
		return 416;
	}
	
	/// <summary>
	/// Flat x, y tile pairs, so length stays even; 115,11 is a cover at column 115, row 11.
	/// </summary>
	public override int[] GetCovers() {
		return new int[] {115,11
		,116,11
		,117,11
		,125,11
		,126,11
		,127,11
		,207,15
		,208,15
		,79,26
		,80,26
		,81,26
		};
	}

	public override int[] GetTiles() {
		return Level_Tiles.Make(this);
	}
}
