using UnityEngine;

public partial class Level_3_3 : LevelBase {
	public override int GetWidth() {
		return 511;
	}

	public override int GetHeight(){
		return 32;
	}

	/// <summary>
	/// Start values are not in tile units, since 352 is larger than the 32-tile height.
	/// </summary>
	public override int GetStartX() {
		return 120;
	}

	public override int GetStartY() {
		return 352;
	}
	
	/// <summary>
	/// Flat list of x, y tile pairs, so the length must stay even; for example, 50, 13 covers the
	/// tile at column 50, row 13.
	/// </summary>
	public override int[] GetCovers() {
		return new int[]{50, 13, 51, 13, 56, 13, 57, 13, 121, 13, 122, 13, 127, 13, 128, 13, 133, 13, 134, 13, 139, 13, 140, 13, 241, 17, 242, 17, 283, 17, 284, 17, 287, 17, 288, 17, 301, 17, 302, 17, 305, 17, 306, 17, 445, 17, 446, 17, 447, 17, 448, 17, 51, 21, 52, 21};
	}
	
	public override int[] GetTiles() {
		int[] tiles = Level_Tiles.Make(this);
		// The arena's left wall (EnemyChariot's hidden wall, x 7536-7600): its entrance rect takes a player only above
		// y 256, so the wall stands from row 14 (y 224) down and the way in is over its top.
		Level_Tiles.Shape(this, tiles, 7536 / 16, 7600 / 16 - 1, 14, GetHeight() - 2, (x, y) => 2);
		// Right of it the arena has the three lanes of EnemySlaveV8 and the chariot's cars (y = 288 + lane * 64): platforms
		// at y 288 and 352 over the ground at y 416, and nothing else.
		Level_Tiles.Shape(this, tiles, 7600 / 16, GetWidth() - 1, 1, GetHeight() - 2, (x, y) => y >= 416 / 16 ? 2 : y == 288 / 16 || y == 352 / 16 ? 1 : 0);
		return tiles;
	}
}
