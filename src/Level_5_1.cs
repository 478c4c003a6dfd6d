using UnityEngine;

/// <summary>
/// 5-1_warlords: the bounty rider waits at 2640,256 and starts when a player enters x 256..1256
/// above y 400; its player start is 2512,256.
/// </summary>
public class Level_5_1 : LevelBase
{
	public override int GetWidth()
	{
		return 192;
	}

	public override int GetHeight()
	{
		return 32;
	}

	public override int GetStartX()
	{
		return 120;
	}

	public override int GetStartY()
	{
		return 256;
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
