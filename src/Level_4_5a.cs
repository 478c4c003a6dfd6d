using UnityEngine;

/// <summary>
/// Shogun mech fight (4-5a_no1_suspects, EnemyShogunMechSystem): 2160 px high (the wind
/// parallax height), 1024 wide; play starts at the mech's player start 380,48, inside the final appear area.
/// </summary>
public class Level_4_5a : LevelBase
{
	public override int GetWidth()
	{
		return 64;
	}

	public override int GetHeight()
	{
		return 135;
	}

	public override int GetStartX()
	{
		return 380;
	}

	public override int GetStartY()
	{
		return 48;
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
