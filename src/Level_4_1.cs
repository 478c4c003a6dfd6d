using UnityEngine;

public partial class Level_4_1 : LevelBase {

    /// <summary>
    /// Width and height are in the same cells the cover pairs index.
    /// </summary>
    public override int GetWidth() {
        return 501;
    }

    public override int GetHeight() {
        return 32;
    }

    public override int GetStartX() {
        return 168;
    }

    public override int GetStartY() {
        return 304;
    }

    /// <summary>
    /// Flat list of pairs, first value below the width and second below the height; an odd length
    /// would leave a half-pair.
    /// </summary>
    public override int[] GetCovers() {
        return new int[]{199, 8, 200, 8, 221, 8, 222, 8, 278, 13, 279, 13, 351, 13, 352, 13, 369, 13, 370, 13, 414, 16, 415, 16, 421, 16, 422, 16, 278, 17, 279, 17, 206, 21, 207, 21, 220, 21, 221, 21, 133, 22, 134, 22, 49, 25, 50, 25, 51, 25, 52, 25, 187, 25, 188, 25, 343, 25, 344, 25, 414, 25, 415, 25, 416, 25, 425, 25, 426, 25, 427, 25, 368, 27};
    }

    public override int[] GetTiles() {
        int[] tiles = Level_Tiles.Make(this);
        // The Sisters' arena (EnemySisters' posArray): its left wall where its hidden area stands (x 7467-7531, left
        // of the arena and right of its entrance at x 7402), then the floor at y 416 and the levels they run on at
        // y 352 and 288, no other rows.
        Level_Tiles.Shape(this, tiles, 7472 / 16, GetWidth() - 1, 1, GetHeight() - 2, (x, y) =>
            x < 7536 / 16 || y == 416 / 16 ? 2 : y == 352 / 16 || y == 288 / 16 ? 1 : 0);
        return tiles;
    }
}
