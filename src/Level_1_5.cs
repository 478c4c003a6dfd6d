using UnityEngine;
public partial class Level_1_5 : LevelBase
{
	public override int GetWidth()
	{
		return 512;
	}

	public override int GetHeight()
	{
		return 32;
	}

	public override int GetStartX()
	{
		return 2040;
	}

	public override int GetStartY()
	{
		return 368;
	}
	
    /// <summary>
    /// Flat list of x, y tile pairs, one per cover tile.
    /// </summary>
    public override int[] GetCovers(){
        return new int[]{89, 22, 90, 22, 91, 22, 194, 22, 195, 22, 323, 22, 324, 22, 435, 26, 436, 26};
    }

    public override int[] GetTiles() {
        return Level_Tiles.Make(this);
    }
}
