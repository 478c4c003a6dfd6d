using UnityEngine;

/// <summary>
/// 5-5a_warlords: no script of its own; its object file ends it with a leveldone object.
/// </summary>
public class Level_5_5a : LevelBase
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
