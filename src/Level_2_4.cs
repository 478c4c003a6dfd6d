using UnityEngine;

public partial class Level_2_4 : LevelBase{

    public override int GetWidth(){
        return 466;
    }
    public override int GetHeight(){
        return 32;
    }
    /// <summary>
    /// Start position in units other than tiles.
    /// </summary>
    public override int GetStartX(){
        return 104;
    }
    public override int GetStartY(){
        return 144;
    }
    /// <summary>
    /// Flat list of (x, y) tile pairs, so its length stays even; e.g. 183, 13 and 184, 13 are two
    /// neighbouring tiles on row 13.
    /// </summary>
    public override int[] GetCovers(){
        return new int[] {
            183, 13, 184, 13,
            343, 17, 344, 17, 345, 17,
            351, 17, 352, 17, 353, 17,
            360, 17, 361, 17, 362, 17,
            153, 23, 154, 23, 155, 23,
            159, 23, 160, 23, 161, 23,
            211, 23, 212, 23, 213, 23, 214, 23,
            389, 23, 390, 23, 391, 23,
            226, 26, 227, 26, 228, 26,
            232, 26, 233, 26, 234, 26
        };
    }

    /// <summary>
    /// The plain map, with Teddy's arena shaped as EnemyTeddy uses it (platformYArray, leftXArray,
    /// rightXArray): platforms at y 288 (x 7008-7072 and 7168-7232) and 256 (x 7088-7152) over
    /// solid ground from y 352, between walls beside his turret rigs (x 6951 and 7302).
    /// </summary>
    public override int[] GetTiles() {
        int[] tiles = Level_Tiles.Make(this);
        Level_Tiles.Shape(this, tiles, 6896 / 16, GetWidth() - 1, 1, GetHeight() - 2, (x, y) =>
            x == 6896 / 16 || x >= 7312 / 16 || y >= 352 / 16 ? 2
            : (y == 288 / 16 && ((x >= 7008 / 16 && x < 7072 / 16) || (x >= 7168 / 16 && x < 7232 / 16))) || (y == 256 / 16 && x >= 7088 / 16 && x < 7152 / 16) ? 1 : 0);
        return tiles;
    }
}
