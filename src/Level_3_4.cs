public partial class Level_3_4 : LevelBase {
    public override int GetWidth() {
        return 504;
    }
    public override int GetHeight() {
        return 32;
    }
    /// <summary>
    /// Start position is in pixels; GetWidth and GetHeight are in 16 px tiles.
    /// </summary>
    public override int GetStartX() {
        return 120;
    }
    public override int GetStartY() {
        return 304;
    }
    /// <summary>
    /// Flat array read as pairs, so length must stay even; here five pairs, each ending in 18.
    /// </summary>
    public override int[] GetCovers() {
        return new int[]{121, 18, 122, 18, 123, 18, 124, 18, 133, 18};
    }

    public override int[] GetTiles() {
        int[] tiles = Level_Tiles.Make(this);
        // Takeo's arena (EnemyTakeo's platformYArray, leftXArray, rightXArray): the two platforms
        // the plain rows miss, y 288 from x 7616 to 7760 and y 416 from x 7568 to 7808; below
        // y 352 past the arena's edge at x 7328 the lava (y 458) is the floor, not plain rows.
        for (int x = 7328 / 16; x < GetWidth(); x++) tiles[400 / 16 * GetWidth() + x] = tiles[448 / 16 * GetWidth() + x] = 0;
        for (int x = 7616 / 16; x < 7760 / 16; x++) tiles[288 / 16 * GetWidth() + x] = 1;
        for (int x = 7568 / 16; x < 7808 / 16; x++) tiles[416 / 16 * GetWidth() + x] = 1;
        return tiles;
    }
}
