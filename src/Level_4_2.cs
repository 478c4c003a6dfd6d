using UnityEngine;

public partial class Level_4_2 : LevelBase
{
  public override int GetWidth() {
    return 0x200;
  }

  public override int GetHeight() {
    return 0x20;
  }

  public override int GetStartX() {
    return 0x68;
  }

  /// <summary>
  /// The start Y of 0x190 (400) is larger than the height of 0x20 (32).
  /// </summary>
  public override int GetStartY() {
    return 0x190;
  }

  /// <summary>
  /// Flat list of x,y tile pairs, so the length must stay even; for example, 69,16 is the tile at x
  /// 69, y 16.
  /// </summary>
  public override int[] GetCovers() {
		return new int[] {
			69, 16,
			70, 16,
			71, 16,
			159,19,
			160,19,
			206,19,
			207,19,
			488,21,
			489,21,
			490,21,
			496,21,
			497,21,
			498,21,
			56,24,
			57,24,
			58,24,
			77,24,
			78,24,
			79,24
		};
	}

  public override int[] GetTiles() {
    int[] tiles = Level_Tiles.Make(this);
    // Tyler's arena (EnemyTyler's platformYArray, leftXArray, rightXArray and bridge): y 288 from the bridge at
    // x 7594 to x 8096 and y 352 from x 7712 to x 8096, nothing else above the floor. Its entrance rect takes a player
    // only above y 320, so a wall at x 7536-7600 stands from y 288 down and the way in is over its top. Right of x 8096
    // a wall for people only (material 3, which bullets pass) closes the arena: the helicopter of his second stage
    // hovers out there (x 8200) and trades fire with the players across it.
    Level_Tiles.Shape(this, tiles, 7536 / 16, GetWidth() - 1, 1, GetHeight() - 2, (x, y) =>
      x >= 8096 / 16 ? 3 : x < 7600 / 16 && y >= 288 / 16 ? 2 : y == 288 / 16 || y == 352 / 16 && x >= 7712 / 16 ? 1 : 0);
    return tiles;
  }
}
