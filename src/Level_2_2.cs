using UnityEngine;

public partial class Level_2_2 : LevelBase
{
    public override int GetWidth() { 
        return 447;
    }

    public override int GetHeight() {
    	return 32;
    }

    /// <summary>
    /// Start is in pixels, not tiles: 168 and 240 lie beyond the 32-tile height.
    /// </summary>
    public override int GetStartX(){
        return 168;
    }

    public override int GetStartY(){
        return 240;
    }

    /// <summary>
    /// Flat list of X,Y tile pairs, so the length stays even; each cover spans adjacent X tiles on
    /// one row, e.g. 232,233,234 at Y 22.
    /// </summary>
    public override int[] GetCovers() {
        return new int[] {
            423, 15, 424, 15, 425, 15, // Cover X: 423 425 Y: 15
            83, 18, 84, 18, // Cover X: 83 84 Y: 18
            93, 18, 94, 18, // Cover X: 93 94 Y: 18
            292, 18, 293, 18, // Cover X: 292 293 Y: 18
            119, 22, 120, 22, // Cover X: 119 120 Y: 22
            184, 22, 185, 22, // Cover X: 184 185 Y: 22
            232, 22, 233, 22, 234, 22, // Cover X: 232 234 Y: 22
            308, 22, 309, 22, 310, 22, // Cover X: 308 310 Y: 22
        };
    }

    /// <summary>
    /// The plain map, with Natasha's arena from x 6400 to the level's end shaped as EnemyNatasha
    /// uses it: platforms at y 128 (x 6680-6770) and 192 (x 6574-6994) and nothing else above
    /// the walk row at y 256, which runs on to her goal at x 7053.
    /// </summary>
    public override int[] GetTiles() {
        int[] tiles = Level_Tiles.Make(this);
        Level_Tiles.Shape(this, tiles, 400, GetWidth() - 1, 1, 15, (x, y) =>
            (y == 8 && x >= 417 && x <= 423) || (y == 12 && x >= 410 && x <= 437) ? 1 : 0);
        return tiles;
    }
}
