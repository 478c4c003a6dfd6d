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

    public override int[] GetTiles() {
        return Level_Tiles.Make(this);
    }
}
