using UnityEngine;

public partial class Level_3_1 : LevelBase
{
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
		return 136;
	}

	public override int GetStartY()
	{
		return 304;
	}

    public override int[] GetCovers()
    {
        // Values alternate in pairs: each first value stays below the width of 512, each second
        // below the height of 32.
        return new int[] { 126, 11, 147, 18, 435, 18, 436, 18, 437, 18, 438, 18, 108, 22, 109, 22, 110, 22, 217, 22, 218, 22, 223, 22, 224, 22, 239, 22, 240, 22, 373, 22, 374, 22 };
    }

    public override int[] GetTiles()
    {
        return Level_Tiles.Make(this);
    }
}
