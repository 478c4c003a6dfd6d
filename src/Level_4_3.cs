public partial class Level_4_3 : LevelBase
{
    public override int GetWidth()
    {
        return 486;
    }

    public override int GetHeight()
    {
        return 32;
    }

    public override int GetStartX()
    {
        return 168;
    }

    public override int GetStartY()
    {
        // Start values look like pixels, not tiles; 384 / 32 = 12 and 168 / 32 = 5.25 would only
        // hold if tiles are 32 units.
        return 384;
    }

    public override int[] GetCovers()
    {
        // Flat list of column-then-row pairs, so the length is always even; entry 2k is a column
        // below 486, entry 2k+1 its row below 32.
        return new int[] { 113, 10, 114, 10, 115, 10, 116, 10, 138, 10, 139, 10, 140, 10, 141, 10, 81, 12, 82, 12, 83, 12, 443, 15, 444, 15, 445, 15, 446, 15, 453, 15, 454, 15, 455, 15, 456, 15, 425, 18, 433, 18, 434, 18, 435, 18, 464, 18, 465, 18, 466, 18, 474, 18, 386, 22, 387, 22, 388, 22, 113, 26, 114, 26, 115, 26, 128, 26, 129, 26, 130, 26 };
    }

    public override int[] GetTiles()
    {
        int[] tiles = Level_Tiles.Make(this);
        // Yuudai's arena (EnemyYuudai's jump positions): the floor at y 304 (row 19) from his hidden wall on, and
        // one raised platform at y 256 (row 16) under his upper positions x 7124-7278; no other rows above the floor.
        Level_Tiles.Shape(this, tiles, 412, GetWidth() - 1, 1, 18, (x, y) => y == 16 && x >= 440 && x <= 458 ? 1 : 0);
        return tiles;
    }
}
