public partial class Level_2_3 : LevelBase {
    public override int GetWidth() {
        return 378;
    }

    public override int GetHeight() {
        return 32;
    }

    public override int GetStartX() {
        return 120;
    }

    public override int GetStartY() {
        return 304;
    }

    // 潜在的遮罩
    public override int[] GetCovers() {
        // Flat list of x,y cell pairs, read two at a time, so the length must stay even. Every x
        // here is below GetWidth and every y below GetHeight.
        return new int[] {
            103,14,
            104,14,
            105,14,
            69,18,
            70,18,
            71,18,
            96,18,
            97,18,
            98,18,
            102,18,
            103,18,
            104,18,
            355,18,
            356,18,
            372,18,
            373,18,
            275,22,
            276,22,
            277,22,
            278,22,
            351,22,
            352,22,
            353,22,
            359,22,
            360,22
        };
    }

    /// <summary>
    /// The plain map, with Murdoch's arena shaped as EnemyMurdoch uses it (positions, DoRun): his
    /// floors at y 240 (x 5392-5840), 304 and 368 (solid ground from there down) between walls at
    /// x 5232 and 6000, where his runs turn. The left wall stands past his entrance zone (x 5158).
    /// </summary>
    public override int[] GetTiles() {
        int[] tiles = Level_Tiles.Make(this);
        Level_Tiles.Shape(this, tiles, 5232 / 16, GetWidth() - 1, 1, GetHeight() - 2, (x, y) =>
            x == 5232 / 16 || x >= 6000 / 16 || y >= 368 / 16 ? 2
            : y == 304 / 16 || (y == 240 / 16 && x >= 5392 / 16 && x < 5840 / 16) ? 1 : 0);
        return tiles;
    }
}
