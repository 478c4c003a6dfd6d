/*
 * Builds a level's tile grid, start point, cover positions and optional tint, and holds them for
 * the rest of the game. MakeLevel fills this data either by reading colour-coded textures pixel by
 * pixel or by creating a LevelBase subclass found by name. StartLevel then derives pixel sizes
 * from the tile counts and scans the mid-layer sprites. StartCoverObjects turns the stored cover
 * pairs into Cover objects. SetMaterial edits single tiles afterwards and relies on tileLengthX,
 * which must already be set by MakeLevel or StartLevel.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.Networking;

public class Level
{
    private Main main;
    private Game game;
    private Gfx gfx;
    /// <summary>
    /// Resolution multiplier copied from gfx once at construction; it scales levelSizeX and
    /// levelSizeY.
    /// </summary>
    private int myRes;
    /// <summary>
    /// Level width and height counted in tiles.
    /// </summary>
    public int tileLengthX, tileLengthY;
    /// <summary>
    /// Level size in pixels multiplied by myRes, e.g. 40 tiles * tileSize 16 * myRes 2 = 1280.
    /// </summary>
    public int levelSizeX, levelSizeY;
    /// <summary>
    /// Largest right and top edge found among the mid-layer sprites; both are reset to 0 by
    /// StartLevel.
    /// </summary>
    public int midMaxX, midMaxY;
    /// <summary>
    /// levelMaterial holds one material code per tile, row-major with row 0 at the top; levelTint
    /// holds one RGB integer per tile or is null when there is no tint.
    /// </summary>
    public int[] levelMaterial, levelTint;
    public int startX = 50, startY;
    /// <summary>
    /// Flat list of cover tile coordinates stored as x,y pairs, so its length is always even.
    /// </summary>
    private int[] coverArray;

    /// <summary>
    /// Marked Serializable so Unity's serializer can fill its public fields.
    /// </summary>
    [System.Serializable]
    public class LoadLevelInfo
    {
        public int startX, startY, width, height;
        public string covers;
    }

    public Level(Main inMain)
    {
        main = inMain;
        game = main.game;
        gfx = main.gfx;
        myRes = gfx.myRes;

        main.Trace("init Level");
    }

    /// <summary>
    /// Resets to empty arrays rather than null, so StartCoverObjects then creates nothing instead
    /// of failing.
    /// </summary>
    public void ClearLevel()
    {
        levelMaterial = new int[0];
        coverArray = new int[0];

        gfx.ClearLevelGfx();
    }

    /// <summary>
    /// In both branches this replaces levelMaterial, coverArray, start position and levelTint; inNr
    /// is not read.
    /// </summary>
    public void MakeLevel(int inNr)
    {
        levelTint = null;

        if (main.loadLevelsOnline)
        {
            // Every colour is matched exactly. A pixel that matches none of them becomes material
            // 0.
            Texture2D tex = main.devLoader.levelMaterialTex;
            int texW = tex.width;
            int texH = tex.height;

            levelMaterial = new int[texW * texH];

            Color noneLevel = hexToColor("#003366");
            Color platLevel = hexToColor("#6699cc");
            Color coverLevel = hexToColor("#000000");
            Color startLevel = hexToColor("#00ff00");
            Color brickFinishLevel = hexToColor("#444444");
            Color brickMysteryLevel = hexToColor("#666666");
            Color brickSpecial1Level = hexToColor("#cc99cc");
            Color brickSpecial2Level = hexToColor("#996699");
            Color brickSpecial3Level = hexToColor("#993399");
            Color brickSpecial4Level = hexToColor("#cc6666");
            Color brickBroken1Level = hexToColor("#996666");
            Color brickBroken2Level = hexToColor("#990000");
            Color brickBroken3Level = hexToColor("#cccc66");
            Color brickBroken5Level = hexToColor("#999933");
            Color brickBroken6Level = hexToColor("#999900");
            Color brickBroken7Level = hexToColor("#00cc66");
            Color brickBroken8Level = hexToColor("#339966");
            Color brickBroken9Level = hexToColor("#006633");
            Color brickUnium1Level = hexToColor("#333333");
            Color brickUnium3Level = hexToColor("#222222");
            Color powerupExtratimeLevel = hexToColor("#ffff00");
            Color powerupMultiLevel = hexToColor("#336699");
            Color powerupSlowLevel = hexToColor("#cccccc");
            Color powerupGlueLevel = hexToColor("#ccffff");
            Color powerupMagnetLevel = hexToColor("#ffffcc");
            Color powerupReverseLevel = hexToColor("#ccffcc");
            Color powerupShieldLevel = hexToColor("#ffddbb");
            Color powerupRepairLevel = hexToColor("#ffddff");
            Color powerupLaserLevel = hexToColor("#ffcc00");
            Color powerupMultiColLevel = hexToColor("#cc6600");
            Color ballMultiLevel = hexToColor("#0000ff");
            Color ballMultiRedLevel = hexToColor("#000066");
            Color ballPowerupMultiLevel = hexToColor("#ff00ff");
            Color ballPowerupExtratimeLevel = hexToColor("#ff9900");
            Color ballPowerupShieldLevel = hexToColor("#ff55ff");
            Color ballPowerupLaserLevel = hexToColor("#ffb600");

            List<int> coverList = new List<int>();

            // GetPixel counts rows from the bottom of the texture, so reading row texH - 1 - y
            // puts the image's top row at index 0 and makes y grow downward.
            for (int y=0; y<texH; y++)
            {
                for (int x=0; x<texW; x++)
                {
                    Color clr = tex.GetPixel (x, texH - 1 - y);
                    // Row-major index: with texW 40, tile (3,2) lands at 2*40+3 = 83.
                    int yPos = y * texW + x;

                    //Brick
                    if (clr.Equals(platLevel))
                    {
                        levelMaterial[yPos] = 1;
                    }
                    else if (clr.Equals(noneLevel))
                    {
                        levelMaterial[yPos] = 2;
                    }
                    else if (clr.Equals(brickMysteryLevel))
                    {
                        levelMaterial[yPos] = 3;
                    }
                    else if (clr.Equals(brickSpecial1Level))
                    {
                        levelMaterial[yPos] = 4;
                    }
                    else if (clr.Equals(brickSpecial2Level))
                    {
                        levelMaterial[yPos] = 5;
                    }
                    else if (clr.Equals(brickSpecial3Level))
                    {
                        levelMaterial[yPos] = 6;
                    }

                    else if (clr.Equals(powerupMultiLevel))
                    {
                        levelMaterial[yPos] = 7;
                    }
                    else if (clr.Equals(powerupSlowLevel))
                    {
                        levelMaterial[yPos] = 8;
                    }
                    else if (clr.Equals(powerupGlueLevel))
                    {
                        levelMaterial[yPos] = 9;
                    }
                    else if (clr.Equals(powerupMagnetLevel))
                    {
                        levelMaterial[yPos] = 10;
                    }
                    else if (clr.Equals(powerupReverseLevel))
                    {
                        levelMaterial[yPos] = 11;
                    }
                    else if (clr.Equals(powerupShieldLevel))
                    {
                        levelMaterial[yPos] = 12;
                    }
                    else if (clr.Equals(powerupRepairLevel))
                    {
                        levelMaterial[yPos] = 13;
                    }

                    else if (clr.Equals(brickSpecial4Level))
                    {
                        levelMaterial[yPos] = 30;
                    }
                    else if (clr.Equals(brickBroken1Level))
                    {
                        levelMaterial[yPos] = 31;
                    }
                    else if (clr.Equals(brickBroken2Level))
                    {
                        levelMaterial[yPos] = 32;
                    }
                    else if (clr.Equals(brickBroken3Level))
                    {
                        levelMaterial[yPos] = 33;
                    }
                    else if (clr.Equals(brickBroken5Level))
                    {
                        levelMaterial[yPos] = 34;
                    }
                    else if (clr.Equals(brickBroken6Level))
                    {
                        levelMaterial[yPos] = 35;
                    }
                    else if (clr.Equals(brickBroken7Level))
                    {
                        levelMaterial[yPos] = 36;
                    }
                    else if (clr.Equals(brickBroken8Level))
                    {
                        levelMaterial[yPos] = 37;
                    }
                    else if (clr.Equals(brickBroken9Level))
                    {
                        levelMaterial[yPos] = 38;
                    }

                    else if (clr.Equals(ballMultiLevel))
                    {
                        levelMaterial[yPos] = 50;
                    }
                    else if (clr.Equals(brickUnium1Level))
                    {
                        levelMaterial[yPos] = 98;
                    }
                    else if (clr.Equals(brickUnium3Level))
                    {
                        levelMaterial[yPos] = 96;
                    }
                    else if (clr.Equals(ballPowerupMultiLevel))
                    {
                        levelMaterial[yPos] = 51;
                    }
                    else if (clr.Equals(ballPowerupExtratimeLevel))
                    {
                        levelMaterial[yPos] = 52;
                    }
                    else if (clr.Equals(ballPowerupShieldLevel))
                    {
                        levelMaterial[yPos] = 53;
                    }
                    else if (clr.Equals(ballPowerupLaserLevel))
                    {
                        levelMaterial[yPos] = 54;
                    }
                    else if (clr.Equals(brickFinishLevel))
                    {
                        levelMaterial[yPos] = 55;
                    }
                    else if (clr.Equals(powerupExtratimeLevel))
                    {
                        levelMaterial[yPos] = 56;
                    }
                    else if (clr.Equals(powerupLaserLevel))
                    {
                        levelMaterial[yPos] = 99;
                    }
                    else if (clr.Equals(powerupMultiColLevel))
                    {
                        levelMaterial[yPos] = 97;
                    }
                    else if (clr.Equals(coverLevel))
                    {
                        // A cover pixel gets no material, so its tile keeps the array's default 0.
                        coverList.Add(x);
                        coverList.Add(y);
                    }
                    else if (clr.Equals(ballMultiRedLevel))
                    {
                        // This colour both records a cover and sets material 50 on the same tile.
                        coverList.Add(x);
                        coverList.Add(y);
                        levelMaterial[yPos] = 50;
                    }
                    else if (clr.Equals(startLevel))
                    {
                        levelMaterial[yPos] = 0;
                        // Converts the tile to a pixel position at the horizontal centre and
                        // bottom edge of a 16-pixel tile: tile (3,5) gives 56,96. If several start
                        // pixels exist, the last one scanned wins; if none exists, startX and
                        // startY keep their previous values.
                        startX = x * 16 + 8;
                        startY = y * 16 + 16;
                        main.Trace ("Start:" + startX + "," + startY);
                        main.Trace ("Found Start pos:" + x + "," + y);
                    }
                    else 
                    {
                        levelMaterial[yPos] = 0;
                    }
                }
            }

            // Copies the list into a fixed array, which StartCoverObjects reads in pairs.
            int coverLength = coverList.Count;
            coverArray = new int[coverLength];
            for (int i=0; i<coverLength; i++)
            {
                coverArray[i] = coverList[i];
            }

            // Level Tint
            tex = main.devLoader.levelTintTex;
            if (tex != null)
            {
                texW = tex.width;
                texH = tex.height;

                levelTint = new int[texW * texH];

                for (int y=0; y<texH; y++)
                {
                    for (int x=0; x<texW; x++)
                    {
                        Color clr = tex.GetPixel (x, texH - 1 - y);
                        int yPos = y * texW + x;
                        // ToHtmlStringRGB gives six hex digits, which are parsed into one integer,
                        // e.g. "FF8000" becomes 16744448.
                        int pixInt = System.Int32.Parse(ColorUtility.ToHtmlStringRGB(clr),System.Globalization.NumberStyles.HexNumber);
                        // Pixels of this one value are skipped and stay 0 in the new array.
                        if (pixInt != 8421504) levelTint[yPos] = pixInt;
                    }
                }
                main.Trace("tint:" + levelTint);
            } 
            else
            {
                levelTint = null;
            }

        }
        else
        {
            // Builds the class name from one-based area and level numbers: areaNr 0 and levelNr 2
            // give "Level_1_3", plus "a" and/or "b" when devLevelName contains "a_" or "b_".
            string levelName = "Level_" + (main.gameData.areaNr + 1) + "_"
                + (main.gameData.levelNr + 1);
            if (main.devLevelName.Contains("a_")) levelName += "a";
            if (main.devLevelName.Contains("b_")) levelName += "b";
            
            // Type.GetType returns null when no type has that name, and CreateInstance then
            // throws; the cast yields null if the type is not a LevelBase.
            LevelBase thisLevel = Activator.CreateInstance(Type.GetType(levelName)) as LevelBase;
            levelMaterial = thisLevel.GetTiles ();
            startX = thisLevel.GetStartX ();
            startY = thisLevel.GetStartY ();
            coverArray = thisLevel.GetCovers ();
            levelTint = thisLevel.GetTint ();

			// Only this branch sets the tile counts here; the texture branch gets them later in
			// StartLevel.
			tileLengthX = thisLevel.GetWidth ();
			tileLengthY = thisLevel.GetHeight ();
        }
    }

    /// <summary>
    /// Must run after MakeLevel, because it turns tile counts into sizes and the texture path only
    /// gets its tile counts here.
    /// </summary>
    public void StartLevel(int inNr)
    {
        gfx.StartLevelGfx(inNr);

        if (main.loadLevelsOnline)
        {
            // Uses the material texture's size, so it matches the index layout MakeLevel built.
            tileLengthX = main.devLoader.levelMaterialTex.width;
            tileLengthY = main.devLoader.levelMaterialTex.height;
        }

        gfx.levelWidth = tileLengthX * game.tileSize;
        gfx.levelHeight = tileLengthY * game.tileSize;

        levelSizeX = tileLengthX * game.tileSize * myRes;
        levelSizeY = tileLengthY * game.tileSize * myRes;

        midMaxX = 0;
        midMaxY = 0;

        if (gfx.useMidLevel)
        {
            // Each child's edge is its rounded position plus its rounded bounds size; the largest
            // of these over all children becomes midMaxX or midMaxY.
            foreach (Transform t in gfx.midSprite.transform)
            {
                GameObject go = t.gameObject;
                SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
                int checkX = Mathf.RoundToInt (go.transform.position.x) + Mathf.RoundToInt (sr.bounds.size.x);

                if (checkX > midMaxX) midMaxX = checkX;

                int checkY = Mathf.RoundToInt (go.transform.position.y) + Mathf.RoundToInt (sr.bounds.size.y);

                if (checkY > midMaxY) midMaxY = checkY;
            }
        }

        // Called last, after every size and mid-layer limit above is set.
        gfx.SetLevelFrame();

    }

    /// <summary>
    /// Run-length encodes the array into value,extra-repeats pairs: a run of three 2s is stored as
    /// 2,2. Input 2,2,2,1,1 gives 2,2,1,1.
    /// </summary>
    private int[] MinimizeArray(int[] inLevel)
    {
        List<int> levelList = new List<int>();
        int levelLength = inLevel.Length;
        int actVal;
        // -1000 marks that no earlier value exists yet, so the first element only starts a run.
        int lastVal = -1000;
        int actCount = 0;

        for (int i=0; i<levelLength; i++)
        {
            actVal = inLevel[i];
            if (actVal != lastVal)
            {
                if (lastVal != -1000)
                {
                    if (actCount > 0)
                    {
                        levelList.Add(lastVal);
                        levelList.Add(actCount);
                        actCount = 0;
                    } 
                    else
                    {
                        levelList.Add(lastVal);
                        levelList.Add(0);
                    }
                }
                lastVal = actVal;
            } 
            else
            {
                // actCount counts repeats after the first element of a run, which is why a run of
                // one is written with 0.
                actCount++;
                if (i == levelLength-1)
                {
                    levelList.Add(lastVal);
                    levelList.Add(actCount);
                }
            }
        }

        return levelList.ToArray ();
    }

    /// <summary>
    /// Reverses the pair format of MinimizeArray by writing each value count+1 times; the input
    /// must have even length.
    /// </summary>
    private int[] ExtractLevel(int[] inLevel)
    {
        main.Trace ("Extract Level size:" + inLevel.Length);
        int levelLength = inLevel.Length;

        // First pass sums run lengths to size the output: pairs 2,2,1,1 give 3+2 = 5.
        int fullSize = 0;
        for (int i=0; i<levelLength; i+=2)
        {
            fullSize += inLevel[i+1]+1;
        }

        int[] extraLevel = new int[fullSize];

        int count = 0;
        for (int i=0; i<levelLength; i+=2)
        {
            int actVal = inLevel[i];
            int actLength = inLevel[i+1]+1;
            for (int j=0; j<actLength; j++)
            {
                extraLevel[count] = actVal;
                count++;
            }
        }

        main.Trace ("Extracted Level size:" + extraLevel.Length);

        return extraLevel;
    }


    /// <summary>
    /// Places one Cover per stored x,y pair at the tile's horizontal centre and bottom edge: with
    /// tileSize 16, tile (3,5) becomes 56,96.
    /// </summary>
    public void StartCoverObjects()
    {
        int coversLength = coverArray.Length / 2;
        int yStd = game.tileSize;
        for (int i=0; i<coversLength; i++)
        {
            int x = coverArray[i*2];
            int y = coverArray[i*2+1];
            game.AddLevelObject(new Cover(main, x*yStd+yStd/2, y*yStd+yStd));
        }
    }

    public void SetMaterial(int inVal, int inX, int inY)
    {
        // Uses the same row-major layout as MakeLevel, so tileLengthX must equal the width that
        // levelMaterial was built with.
        int actPos = inY*tileLengthX+inX;
        levelMaterial[actPos] = inVal;
    }

    /// <summary>
    /// Returns six uppercase hex digits with alpha dropped, e.g. (255,128,0) gives "FF8000".
    /// </summary>
    public string colorToHex(Color32 color)
    {
        return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
    }

    /// <summary>
    /// Accepts "#RRGGBB", "0xRRGGBB" or an eight-digit form with alpha. Fewer than six digits makes
    /// Substring throw, and seven digits ignore the last one. The Color32 result is converted to
    /// Color on return.
    /// </summary>
    public Color hexToColor(string hex)
    {
        hex = hex.Replace ("0x", "");//in case the string is formatted 0xFFFFFF
        hex = hex.Replace ("#", "");//in case the string is formatted #FFFFFF
        byte a = 255;//assume fully visible unless specified in hex
        byte r = System.Byte.Parse (hex.Substring (0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = System.Byte.Parse (hex.Substring (2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = System.Byte.Parse (hex.Substring (4, 2), System.Globalization.NumberStyles.HexNumber);
        //Only use alpha if the string has enough characters
        if (hex.Length == 8) {
            a = System.Byte.Parse (hex.Substring (6, 2), System.Globalization.NumberStyles.HexNumber);
        }
        return new Color32(r, g, b, a);
    }

}

/// <summary>
/// Base for level data classes that MakeLevel creates by name. The defaults return 0 or null, so a
/// subclass must override every member MakeLevel reads, or the level ends up with null arrays.
/// </summary>
public class LevelBase
{
	public virtual int GetStartX()
	{
		return 0;
	}

	public virtual int GetStartY()
	{
		return 0;
	}

	public virtual int GetWidth()
	{
		return 0;
	}

	public virtual int GetHeight()
	{
		return 0;
	}

	public virtual int[] GetTiles()
	{
		return null;
	}

	public virtual int[] GetTint()
	{
		return null;
	}

	/// <summary>
	/// Expected in the same flat x,y pair format that StartCoverObjects reads.
	/// </summary>
	public virtual int[] GetCovers()
	{
		return null;
	}
}
