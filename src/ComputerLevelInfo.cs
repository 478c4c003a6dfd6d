/*
 * Runs the two-page detail screen for a selected bounty, driven once per frame by FrameEvent
 * through the status values "fadeIn", "show" and "fadeOut". Start creates the background and two
 * blank textures, and DoFadeIn ramps the background in over 20 frames before calling StartShow.
 * StartShow draws the static labels, draws the objective texts onto tex[1] and measures every
 * typed row. DoShow then types the location, crime and remark rows onto tex[0] one character per
 * frame, tracked by printRow, printRowTime and printDelay. The click and touch handlers switch
 * pages, skip the typing, start the game or fade out; after a fade-out Stop releases everything,
 * while ClickStart only hides the overlays and sets "toGame", which no branch of FrameEvent
 * handles.
 */
using UnityEngine;

public class ComputerLevelInfo
{

    Main main;
    Gfx gfx;
    Transform parent;
    ComputerMap computerMap;
    ComputerLevel computerLevel;

    SpriteObject photo;
    BountyPortraitAnimatior animator;
    SpriteObject[] borders;
    Sprite[] backgroundSprites;
    SpriteObject background;
    SpriteObject[] pages;
    LevelData data;
    SpriteObject levelInfo;
    SpriteObject[] achievements;
    SpriteRenderer sr;
    Texture2D[] tex;

    public const int texWidth = 317;
    public const int texHeight = 171;
    /// <summary>
    /// Vertical offset added to every y drawn onto tex[0]; it also serves as the sort order of
    /// levelInfo and the achievement icons.
    /// </summary>
    public const int texSafeDistance = 32;
    int dotMarkerX;
    /// <summary>
    /// X positions where the typed text begins, right after the "Location: " and "Crimes: " labels.
    /// </summary>
    int[] rowXOffset;
    /// <summary>
    /// Index 0 holds the location, 1..crimeRows the crimes, then the remarks; each is measured with
    /// the block cursor appended so the cursor fits.
    /// </summary>
    int[][] textSizes;
    bool specialSigns;

    Color[] clearPixels;
    string status;
    int selectedNr;
    int time;
    int rowDistance = 8;

    /// <summary>
    /// Value 1 types the location, 2..1+crimeRows the crimes, and the next remarkRows values the
    /// remarks; any higher value finishes typing, and -1 means stopped.
    /// </summary>
    int printRow = -1;
    /// <summary>
    /// Frames to pause between rows; the type sound restarts when it counts down to 0.
    /// </summary>
    int printDelay;
    int printRowTime;
    bool printDone;

    int areaNr;
    int levelNr;
    string locationString;

    int crimeRows;
    int remarkRows;
    int animTime;

    public ComputerLevelInfo(Main inMain, ComputerMap inComputerMap, ComputerLevel inComputerLevel)
    {
        main = inMain;
        gfx = main.gfx;
        computerMap = inComputerMap;
        computerLevel = inComputerLevel;
    }

    public void Kill()
    {
        if (background != null)
            Stop();
        tex = null;
        main = null;
        gfx = null;
        parent = null;
        computerMap = null;
        computerLevel = null;
    }

    public void Start(){
        computerMap.computerKeys.InActivateKeys();

        parent = computerMap.screen.transform;

        background = new SpriteObject(main, "background", computerMap.sprites[24], 0, 0, parent, "Menu", 30, 1f, 1f, false);
        background.SetAlpha(0);
        background.SetActive(true);
        backgroundSprites = new Sprite[2];
        tex = new Texture2D[2];

        // One full-texture array of clear pixels, reused to wipe regions by reading from its
        // start.
        clearPixels = gfx.GetClearPixels(texWidth, texHeight, Color.clear);

        // Chinese and Japanese text gets taller rows, 13 pixels instead of 8.
        specialSigns = main.gameText.language == "chinese" || main.gameText.language == "japanese";
        this.rowDistance = specialSigns ? 13 : 8;

        tex[0] = new Texture2D(texWidth, texHeight, TextureFormat.RGBA32, false, false);
        tex[0].filterMode = FilterMode.Point;
        tex[0].wrapMode = TextureWrapMode.Clamp;
        

        tex[1] = new Texture2D(texWidth, texHeight, TextureFormat.RGBA32, false, false);
        tex[1].filterMode = FilterMode.Point;
        tex[1].wrapMode = TextureWrapMode.Clamp;
        

        status = "fadeIn";
        time = 0;
    }

    public void StartShow()
    {
        levelInfo = new SpriteObject(main, "info", null, 18, 16, parent, "Menu", texSafeDistance, 1f, 1f, true);
        sr = levelInfo.renderer;
        // A pivot of (0,1) anchors each page at its top-left, at one pixel per unit.
        backgroundSprites[0] = Sprite.Create(tex[0], new Rect(0,0, texWidth, texHeight), new Vector2(0, 1), 1.0f);
        backgroundSprites[1] = Sprite.Create(tex[1], new Rect(0, 0, texWidth, texHeight), new Vector2(0, 1), 1.0f);
        sr.sprite = backgroundSprites[0];
        sr.sortingLayerName = "Menu";

        pages = new SpriteObject[2];
        string targetString = main.gameText.GetString("target");
        int[] targetTextSizes = gfx.GetSmallTextSize(targetString, 0, true);
        // The tab labels are centred on x 73 and 198 by subtracting half their width.
        pages[0] = new SpriteObject(main, "target", gfx.GetSmallTextSprite(targetString, 3, targetTextSizes, true), (73) - (targetTextSizes[0] / 2), specialSigns ? 0 : -1, sr.transform, "Menu", 83, 1f, 1f, true);
        string objString = main.gameText.GetString("objectives");
        int[] objTextSizes = gfx.GetSmallTextSize(objString, 0, true);
        pages[1] = new SpriteObject(main, "objectives", gfx.GetSmallTextSprite(objString, 3, objTextSizes, true), (198) - (objTextSizes[0] / 2), specialSigns ? 0 : -1, sr.transform, "Menu", 83, 1f, 1f, true);

        // printRowTime starts at -1, so the first DoShow raises it to 0 and draws nothing (inTime
        // < 1). The next frame draws only the cursor.
        this.printRow = 1;
        this.printRowTime = -1;
        this.printDone = false;

        areaNr = computerLevel.GetAreaNumber();
        levelNr = computerLevel.GetBountyNumber();

        locationString = main.gameText.GetString("location" + (areaNr + 1) + "-" + (levelNr + 1));

        this.crimeRows = main.gameText.bountyCrimesSplit[areaNr][levelNr].Length;
        this.remarkRows = main.gameText.bountyRemarksSplit[areaNr][levelNr].Length;

        tex[0].SetPixels(clearPixels);
        tex[1].SetPixels(clearPixels);

        string killAllEnemies = main.gameText.GetString("killAllEnemies");
        int[] killAllEnemiesSize = gfx.GetTextSize(killAllEnemies, 3, true);
        gfx.AddText(tex[1], killAllEnemies, 49, 142, 3, "left", killAllEnemiesSize);
        gfx.AddText(tex[1], " (" + main.gameValues.GetLevelKills(areaNr, levelNr, (main.gameData.gameMode == GameMode.Arcade)) + ")", 49 + killAllEnemiesSize[0], 142, 5, "left", killAllEnemiesSize);
        // "#0#" is replaced with the kill count, and each sub-row sits 7 pixels lower: 131, 124,
        // and so on.
        string[] killAllEnemiesSubRows = main.gameText.GetString("killAllEnemiesSub").Replace("#0#", main.gameValues.GetLevelKills(areaNr, levelNr, (main.gameData.gameMode == GameMode.Arcade)).ToString()).Split('\n');
        for (int i = 0; i < killAllEnemiesSubRows.Length; i++)
            gfx.AddSmallText(tex[1], killAllEnemiesSubRows[i], 49, 131 - (i * 7), 3, "left");

        string collectStash = main.gameText.GetString("collectStash");
        int[] collectStashSize = gfx.GetTextSize(collectStash, 3, true);
        gfx.AddText(tex[1], collectStash, 49, 108, 3, "left");
        // The stash count shown is fixed at 3.
        gfx.AddText(tex[1], " (3)", 49 + collectStashSize[0], 108, 5, "left", collectStashSize);
        string[] collectStashSubRows = main.gameText.GetString("collectStashSub").Split('\n');
        for (int i = 0; i < collectStashSubRows.Length; i++)
            gfx.AddSmallText(tex[1], collectStashSubRows[i], 49, 97 - (i * 7), 3, "left");

        gfx.AddText(tex[1], main.gameText.GetString("survivalBonus"), 49, 74, 3, "left");
        string[] survivalBonusSubRows = main.gameText.GetString("survivalBonusSub").Split('\n');
        for (int i = 0; i < survivalBonusSubRows.Length; i++)
            gfx.AddSmallText(tex[1], survivalBonusSubRows[i], 49, 63 - (i * 7), 3, "left");


        data = main.gameData.areaData[areaNr].levels[levelNr];

        achievements = new SpriteObject[3];

        achievements[0] = new SpriteObject(main, "kills", null, 0, 0, sr.transform, "Menu", texSafeDistance, 1f, 1f, true);
        achievements[1] = new SpriteObject(main, "stash", null, 0, 0, sr.transform, "Menu", texSafeDistance, 1f, 1f, true);
        achievements[2] = new SpriteObject(main, "survive", null, 0, 0, sr.transform, "Menu", texSafeDistance, 1f, 1f, true);

        gfx.AddText(tex[0], main.gameText.bountyName[areaNr][levelNr], 59, 142, 3, "left");
        int[][] textSize = new int[2][];
        string locationText = main.gameText.GetString("location") + ": ";
        textSize[0] = gfx.GetSmallTextSize(locationText, 0, true);
        // The crimes label sits one row, rowDistance + 1, below the location label: 9 pixels when
        // rowDistance is 8.
        gfx.AddSmallText(tex[0], locationText, 59, 100 - textSize[0][2] + texSafeDistance, 5, "left", textSize[0]);
        string crimeText = main.gameText.GetString("crimes") + ": ";
        textSize[1] = gfx.GetSmallTextSize(crimeText, 0, true);
        gfx.AddSmallText(tex[0], crimeText, 59, 100 - textSize[1][2] + texSafeDistance - (this.rowDistance + 1), 5, "left", textSize[1]);

        // Apply uploads the pixel changes to the GPU; without it the page sprites keep showing
        // blank textures.
        tex[0].Apply();
        tex[1].Apply();

        this.rowXOffset = new int[2];
        this.rowXOffset[0] = 59 + textSize[0][0];
        this.rowXOffset[1] = 59 + textSize[1][0];

        textSizes = new int[1 + crimeRows + remarkRows][];
        textSizes[0] = gfx.GetSmallTextSize(main.gameText.GetString("location" + (areaNr + 1) + "-" + (levelNr + 1)) + "■", 0, true);
        for (int i = 0; i < crimeRows; i++)
            textSizes[1 + i] = gfx.GetSmallTextSize(main.gameText.bountyCrimesSplit[areaNr][levelNr][i] + "■", 0, true);
        for(int i = 0; i < remarkRows; i++)
            textSizes[1 + crimeRows + i] = gfx.GetSmallTextSize(main.gameText.bountyRemarksSplit[areaNr][levelNr][i].Replace('I', 'i').ToLower() + "■", 0, true);

        photo = new SpriteObject(main, "photo", null, 43, 80, parent, "Menu", 82, 1f, 1f, true);

        animator = new BountyPortraitAnimatior(photo, computerLevel.GetBountyPhotos(), areaNr, levelNr);
        animator.SetAnim();


        borders = new SpriteObject[2];
        borders[0] = new SpriteObject(main, "bottomBorder", computerMap.sprites[161], 156, 136, parent, "Menu", 82, 1f, 1f, true);
        borders[1] = new SpriteObject(main, "topBorder", computerMap.sprites[162], 156, 11, parent, "Menu", 82, 1f, 1f, true);

        // Keys stay limited until typing completes, when DoShow widens them.
        computerMap.computerKeys.SetActiveKeys(false, false, true, true, false, false);
        status = "show";
        time = 0;
        UpdatePage(0);

        
    }

    public void Stop()
    {
        tex = null;
        sr = null;
        clearPixels = null;

        this.printRow = -1;
        // Stop may run mid-typing, so the type sound is silenced here.
        computerMap.StopTypeSound();

        backgroundSprites = null;
        if (background != null)
        {
            background.Kill();
            background = null;
            if (levelInfo != null)
                levelInfo.Kill();
            levelInfo = null;
            // When achievements is null, the remaining objects are skipped.
            if (achievements == null)
                return;
            for (int i = 0; i < achievements.Length; i++)
            {
                achievements[i].Kill();
                achievements[i] = null;
            }
            achievements = null;
            photo.Kill();
            photo = null;
            animator = null;
            for (int i = 0; i < borders.Length; i++)
            {
                borders[i].Kill();
            }
            borders = null;

            for (int i = 0; i < pages.Length; i++)
            {
                pages[i].Kill();
            }
            pages = null;
        }
    }

    public void DoShow()
    {

        // On page 1, achieved icons cycle one frame per 9 ticks: kills through 8 sprites from 145,
        // stash and survive through 4. At animTime 20 kills shows 145 + 2 = 147.
        if(selectedNr == 1)
        {
            animTime++;
            if(data.kills)
                achievements[0].SetSprite(computerLevel.computerMap.sprites[145 + (animTime/9)%8]);
            if (data.stash)
                achievements[1].SetSprite(computerLevel.computerMap.sprites[157 + (animTime / 9) % 4]);
            if (data.survive)
                achievements[2].SetSprite(computerLevel.computerMap.sprites[153 + (animTime / 9) % 4]);
        }
        animator.Animate();

        // Typing only writes tex[0]. ClickRight finishes it before switching to page 1, so row
        // output never has to wait for page 0 to be applied.
        if (this.printDone)
            return;
        this.printRowTime++;
        // After each row printDelay is 1, which gives a one-frame pause. printRowTime still rises
        // from -1 to 0 during it.
        if (printDelay > 0)
        {
            printDelay--;
            if (printDelay == 0)
            {
                computerMap.StartTypeSound();
            }
        }
        else
        {
            if(printRow == 1)
                PrintSmallString(this.locationString, printRowTime, rowXOffset[0], 100, textSizes[0], 5);
            else if(printRow <= 1 + this.crimeRows)
            {
                // The first crime row follows the "Crimes: " label, while later rows start at x
                // 59. With rowDistance 8 the rows land at y 91, 82 and 73, under the location row
                // at 100.
                int row = printRow - 2;
                PrintSmallString(main.gameText.bountyCrimesSplit[areaNr][levelNr][row], printRowTime, row == 0 ? rowXOffset[1] : 59, 100 - (this.rowDistance + 1) * (1 + row), textSizes[printRow - 1], 5);
            }
            else if (printRow <= 1 + this.crimeRows + remarkRows)
                PrintSmallString(main.gameText.bountyRemarksSplit[areaNr][levelNr][printRow - 2 - this.crimeRows], printRowTime, 0, 64 - ((printRow - 2 - this.crimeRows) * this.rowDistance), textSizes[printRow - 1], 3);
            else
            {
                // Here printRow is 2 + crimeRows + remarkRows, so textSizes[printRow - 2] is the
                // last typed row. Its width minus 5, at y 69 + (remarkRows - 1) × rowDistance, is
                // passed to StartPrint.
                printDone = true;
                computerMap.computerKeys.SetActiveKeys(false, true, true, true, false, true);
                computerMap.StopTypeSound();
                computerMap.StartPrint(this.levelInfo, textSizes[this.printRow - 2][0] - 5, 69 + (this.remarkRows - 1) * this.rowDistance, false);
            }
            // Only the texture of the visible page is uploaded.
            tex[selectedNr].Apply();
        }
    }

    public int PrintString(string inString, int inTime, int inX = 0, int inY = 0, int inVer = 3)
    {
        int stringLength = inString.Length;
        // Below time 1 nothing is drawn. The return value is negative while the row is still
        // typing and positive once it is finished.
        if (inTime < 1) return inTime - stringLength;

        dotMarkerX = gfx.GetTextSize(inString, inVer)[0];
        if (inTime > stringLength)
        {
            printRow++;
            printRowTime = -1;
            computerMap.StopTypeSound();
            printDelay = 1;
            // The band is wiped before each redraw, so the cursor from the previous frame
            // disappears.
            tex[0].SetPixels(0, texSafeDistance, dotMarkerX, 8, clearPixels);
            gfx.AddText(tex[0], inString + " ", inX, inY + texSafeDistance, inVer, "left");
        }
        else
        {
            tex[0].SetPixels(0, texSafeDistance, dotMarkerX, 8, clearPixels);

            // At time t the first t-1 characters plus the cursor are drawn: for "ABC", t=2 gives
            // "A■", and t=4 draws "ABC " and advances the row.
            gfx.AddText(tex[0], inString.Substring(0, inTime - 1) + "■", inX, inY + texSafeDistance, inVer, "left");
        }
        return (inTime - stringLength);
    }

    public int PrintSmallString(string inString, int inTime, int inX, int inY, int[] inSize, int inVer = 3)
    {
        int stringLength = inString.Length;
        if (inTime < 1) return inTime - stringLength;

        if (inTime > stringLength)
        {
            printRow++;
            printRowTime = -1;
            computerMap.StopTypeSound();
            printDelay = 1;
            // Wipes a 6-pixel band from inX to the right edge. The text is then drawn inSize[2]
            // lower than inY.
            tex[0].SetPixels(inX, inY + texSafeDistance, texWidth - inX, 6, clearPixels);
            gfx.AddSmallText(tex[0], inString + " ", inX, (inY - (inSize[2])) + texSafeDistance, inVer, "left", inSize);
        }
        else
        {
            tex[0].SetPixels(inX, inY + texSafeDistance, texWidth - inX, 6, clearPixels);

            gfx.AddSmallText(tex[0], inString.Substring(0, inTime - 1) + "■", inX, (inY - (inSize[2])) + texSafeDistance, inVer, "left", inSize);
        }
        return (inTime - stringLength);
    }

    public void FrameEvent()
    {
        // time counts frames since the last status change.
        time++;
        if (status == "fadeIn")
            DoFadeIn();
        else if(status == "fadeOut")
            DoFadeOut();
        else if (status == "show")
        {
            DoShow();
        }
    }

    void DoFadeIn()
    {
        // Alpha is time/20, which reaches full at frame 20. Frame 21 calls StartShow, which resets
        // time and switches to "show".
        if (time <= 20)
            background.SetAlpha((float)time / 20.0f);
        else
            StartShow();
    }

    void DoFadeOut()
    {
        // Frame 1 hides the overlays, and the background then fades out. At frame 20 control
        // returns to computerLevel and Stop frees everything.
        if (time == 1)
        {
            borders[0].SetActive(false);
            borders[1].SetActive(false);
            levelInfo.SetActive(false);
            for (int i = 0; i < achievements.Length; i++)
            {
                achievements[i].SetActive(false);
            }
            photo.SetActive(false);
        }
        if (time < 20)
            background.SetAlpha(1.0f - ((float)time / 20.0f));
        else
        {
            computerLevel.StartShow();
            computerMap.UpdateInteractionButtons(false);
            Stop();
        }
    }

    public bool ClickLeft()
    {
        // Going left works only after typing is done and while page 1 is showing.
        if (this.status == "show" && this.printDone)
        {
            if(this.selectedNr == 1)
            {
                UpdatePage(0);
                computerMap.computerKeys.SetActiveKeys(false, true, true, true, false, true);
                return true;
            }
           
        }
        return false;
    }

    public bool ClickRight()
    {
        if (this.status == "show")
        {
            // Typing is finished first. If page 1 is already showing, the call returns false.
            if (!printDone)
                FinishPrint();
            if(this.selectedNr == 0)
            {
                UpdatePage(1);
                computerMap.computerKeys.SetActiveKeys(true, false, true, true, true, false);
                return true;
            }
            
        }
        return false;
    }

    public void UpdatePage(int page)
    {
        this.selectedNr = page;
        // The page switch swaps the sprite between the two textures.
        this.sr.sprite = this.backgroundSprites[selectedNr];
        if(selectedNr == 0)
        {
            borders[1].SetScaleX(1.0f);
            photo.SetActive(true);
            achievements[0].SetPos(216.0f, 15.0f);
            achievements[1].SetPos(238.0f, 15.0f);
            achievements[2].SetPos(260.0f, 15.0f);
            achievements[0].SetSprite(computerLevel.computerMap.sprites[data.kills ? 142 : 139]);
            achievements[1].SetSprite(computerLevel.computerMap.sprites[data.stash ? 144 : 141]);
            achievements[2].SetSprite(computerLevel.computerMap.sprites[data.survive ? 143 : 140]);
            pages[0].SetAlpha(1.0f);
            pages[1].SetAlpha(0.5f);
            // Once typing is done, returning to page 0 starts the print at the same end point that
            // DoShow uses.
            if (printDone)
                computerMap.StartPrint(this.levelInfo, textSizes[this.printRow - 2][0] - 5, 69 + (this.remarkRows - 1) * this.rowDistance, false);
        }
        else
        {
            // A negative X scale mirrors the top border on page 1.
            borders[1].SetScaleX(-1.0f);
            photo.SetActive(false);
            // animTime is reset so the icon animation starts from its first frame.
            animTime = 0;
            achievements[0].SetPos(23.0f, 15.0f);
            achievements[1].SetPos(23.0f, 50.0f);
            achievements[2].SetPos(23.0f, 85.0f);
            achievements[0].SetSprite(computerLevel.computerMap.sprites[data.kills ? 145 : 136]);
            achievements[1].SetSprite(computerLevel.computerMap.sprites[data.stash ? 157 : 138]);
            achievements[2].SetSprite(computerLevel.computerMap.sprites[data.survive ? 153 : 137]);
            pages[0].SetAlpha(0.5f);
            pages[1].SetAlpha(1.0f);
            computerMap.StopPrint();
        }
    }

    public void ClickStart()
    {
        if (this.status == "show")
        {
            // A first press during typing only skips it. A press after typing is done starts the
            // game, and "toGame" makes FrameEvent stop doing any work.
            if (this.printDone)
            {
                borders[0].SetActive(false);
                borders[1].SetActive(false);
                levelInfo.SetActive(false);
                for (int i = 0; i < achievements.Length; i++)
                {
                    achievements[i].SetActive(false);
                }
                photo.SetActive(false);
                computerMap.StartGame();
                this.status = "toGame";
            }
            else
                FinishPrint();
        }
    }
    public void FinishPrint()
    {
        while(!this.printDone)
        {
            // printRowTime is set just below int.MaxValue, so DoShow's increment cannot overflow
            // and each pass completes one whole row. The loop ends when the last pass sets
            // printDone.
            this.printRowTime = int.MaxValue - 1;
            this.printDelay = 0;

            DoShow();
        }
    }
    public void ClickBack()
    {
        if(this.status == "show")
        {
            status = "fadeOut";
            time = 0;
            computerMap.computerKeys.InActivateKeys();
        }
    }

    public bool Touch(Touch touch)
    {
        // Before StartShow, and after Stop, borders is null and touches are ignored.
        if (this.borders == null)
            return false;
        // Touches whose y is below the bottom edge of borders[0]'s bounds are ignored. Touches
        // right of borders[1]'s centre go right, and all others go left.
        if (touch.position.y < (this.borders[0].renderer.bounds.center.y - this.borders[0].renderer.bounds.extents.y))
            return false;
        if (touch.position.x > this.borders[1].renderer.bounds.center.x)
            return ClickRight();
        else
            return ClickLeft();

    }
}
