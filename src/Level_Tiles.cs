using System;
using UnityEngine;

/// <summary>
/// Builds the tile map a Level_X_Y class returns from GetTiles, from the level's own numbers
/// (width, height, start and covers). Tiles are 16 px and stored row by row from the top row
/// down, index y * width + x, as Game.GetTileMaterial and Level.SetMaterial read them.
/// Material 1 is a platform (walk on it, jump up through it, drop down through it) and 2 is
/// solid ground. Platforms span the whole width on the start row, on every third row above and
/// below it, and on the row under each cover, so every height the level names can be reached;
/// the bottom row is solid.
/// </summary>
public static class Level_Tiles
{
	public static int[] Make(LevelBase inLevel)
	{
		int width = inLevel.GetWidth();
		int height = inLevel.GetHeight();
		int startRow = inLevel.GetStartY() / 16;
		int[] covers = inLevel.GetCovers();
		int[] tiles = new int[width * height];

		// Row 0 stays empty: positions above the level read row 0 and must not count as ground.
		for (int y = 1; y < height - 1; y++)
		{
			if ((y - startRow) % 3 == 0) FillRow(tiles, width, y, 1);
		}

		// A cover at tile (x, y) stands at the bottom of its tile, on row y + 1.
		for (int i = 0; i + 1 < covers.Length; i += 2)
		{
			if (covers[i + 1] + 1 < height - 1) FillRow(tiles, width, covers[i + 1] + 1, 1);
		}

		FillRow(tiles, width, height - 1, 2);
		return tiles;
	}

	/// <summary>
	/// Sets each tile from column inLeft to inRight and row inTop to inBottom (tile units, both included) to
	/// inTile(x, y): the arena a level's bounty code names, drawn over the plain map.
	/// </summary>
	public static void Shape(LevelBase inLevel, int[] inTiles, int inLeft, int inRight, int inTop, int inBottom, Func<int, int, int> inTile)
	{
		int width = inLevel.GetWidth();
		for (int y = inTop; y <= inBottom; y++)
		{
			for (int x = inLeft; x <= inRight; x++)
			{
				inTiles[y * width + x] = inTile(x, y);
			}
		}
	}

	private static void FillRow(int[] inTiles, int inWidth, int inRow, int inMaterial)
	{
		for (int x = 0; x < inWidth; x++)
		{
			inTiles[inRow * inWidth + x] = inMaterial;
		}
	}
}
