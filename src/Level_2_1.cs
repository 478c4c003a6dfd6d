public partial class Level_2_1 : LevelBase
{
    public override int GetWidth()
    {
        return 416;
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
        return 272;
    }

    public override int[] GetCovers()
    {
        // Flat list of x,y tile pairs, so keep the length even: 44 values give 22 covers, each
        // inside 416 by 32.
        return new int[]{390,13,391,13,407,13,408,13,26,16,27,16,103,16,104,16,387,17,388,17,409,17,410,17,390,21,391,21,407,21,408,21,192,25,193,25,194,25,317,25,318,25,319,25};
    }

    /// <summary>
    /// The plain map, with Randy's arena shaped as EnemyRandy uses it: walls just past his dynamite's
    /// bounds (x 6176 and 6606), his floors at y 224 and 288 across it and solid ground from y 352 down.
    /// The way in (y 272) meets the left wall past his entrance zone (x 6102).
    /// </summary>
    public override int[] GetTiles()
    {
        int[] tiles = Level_Tiles.Make(this);
        Level_Tiles.Shape(this, tiles, 6160 / 16, GetWidth() - 1, 1, GetHeight() - 2, (x, y) =>
            x == 6160 / 16 || x >= 6608 / 16 || y >= 352 / 16 ? 2 : y == 224 / 16 || y == 288 / 16 ? 1 : 0);
        return tiles;
    }
}
