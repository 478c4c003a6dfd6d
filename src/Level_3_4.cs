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
        return Level_Tiles.Make(this);
    }
}
