/*
 * Runs the per-area level-select screen of the computer map. Start loads the area's sprites and
 * builds background panels, their animations, the bounty markers and a brief panel at fixed map
 * coordinates. It then picks a starting state from the saved map status, or sets up the typed
 * download intro on a first visit. Each frame, FrameEvent dispatches on the string status to one
 * Do* method, then animates bounties and backgrounds. Input methods change status and start
 * easeX/easeY toward a bounty's or the brief's camera position, which the Do* methods apply to
 * map. Stop kills everything built, and Kill runs Stop only while sprites is still set.
 */
using UnityEngine;

public class ComputerLevel
{
    private Main main;
    private Gfx gfx;
    private Snd snd;
    /// <summary>
    /// Transform of the map sprite; every panel, bounty and the brief are parented to it, so moving
    /// map pans them all together.
    /// </summary>
    private Transform parent;
    public Sprite[] sprites;
    private Sprite[] portraits;

    /// <summary>
    /// The map's own position acts as the camera: SetPos on it scrolls the whole level scene.
    /// </summary>
    private SpriteObject map;
    /// <summary>
    /// One panel per stage, shown only once that stage is not "locked"; area 4 builds none, so it
    /// stays null there and later code checks for null.
    /// </summary>
    private SpriteObject[] bountieBackground;
    private ComputerMap.BcAnim[] backgroundAnimations;

    /// <summary>
    /// A 200x100 texture that the intro's typed lines are drawn into, row by row.
    /// </summary>
    private Texture2D downloadTex;
    private SpriteObject downloadText;
    /// <summary>
    /// Three groups of lines, indexed by downloadStage, typed out by DoIntro.
    /// </summary>
    private string[][] downloadTexts;

    public ComputerMap computerMap;
    /// <summary>
    /// Frame counter within the current download stage; it resets to 0 each time downloadStage
    /// advances.
    /// </summary>
    private int downloadTime;
    private int downloadStage;
    private Sprite downloadSprite;
    private SpriteRenderer sr2;

    /// <summary>
    /// Selects the Do* method FrameEvent runs: "intro", "show", "info", "moveToBounty", "brief",
    /// "moveToBrief" or "unlockStage".
    /// </summary>
    public string status;
    /// <summary>
    /// Set by ClickStart in the brief state just before Stop, so the next Start on an already-shown
    /// area opens directly in the brief state.
    /// </summary>
    private bool doneBrief;
    /// <summary>
    /// Per-state frame counter; each state change resets it to 0 so frame-numbered steps (time ==
    /// 1, case 30 …) start over.
    /// </summary>
    private int time;
    /// <summary>
    /// Counts frames while the intro pans between bounties; every 10 frames it triggers a click
    /// sound and a screen flash.
    /// </summary>
    private int panTime;

    /// <summary>
    /// Time.time of the last "access denied" voice; start presses within 1 second of it are
    /// ignored.
    /// </summary>
    private float accessDeniedTime;
    /// <summary>
    /// Zero until a locked stage is first refused; after that, a further start press jumps to the
    /// last unlocked stage. StartMoveToBounty resets it.
    /// </summary>
    private int accessAttempts;

    /// <summary>
    /// Both eases always start together with the same length, and only easeX.IsDone is checked to
    /// detect arrival.
    /// </summary>
    private Easing easeX;
    private Easing easeY;

    private bool dragActive;
    private Vector2 dragStart;

    /// <summary>
    /// Cached bounties.Length: 5 for areas 0 to 3 and 4 for area 4.
    /// </summary>
    private int bountyLength;
    public int bountyNr;
    private ComputerLevelBounty selectedBounty;
    /// <summary>
    /// A bounty that was unselected; FrameEvent calls its Fade each frame until Fade returns true,
    /// then clears it.
    /// </summary>
    private ComputerLevelBounty fadingBounty;
    private ComputerLevelBounty[] bounties;
    public int areaNr;
    /// <summary>
    /// Cycles 0 to 24 in DoBrief to pick one of three brief sprites.
    /// </summary>
    private int shineTime;

    private SpriteObject brief;
    private SpriteObject briefText;

    private SpriteObject hideTape;

    private SpriteObject arcadeScore;
    private SpriteObject arcadeHighScore;

    /// <summary>
    /// Map position that frames the brief panel; areas 2 and 4 shift it up (-8 and -26).
    /// </summary>
    private int briefCamX;
    private int briefCamY;

    private ComputerLevelInfo computerLevelInfo;
    
    /// <summary>
    /// A full-size buffer of clear pixels, reused to wipe either one text row or the whole download
    /// texture.
    /// </summary>
    private Color[] clearPixels2;
    /// <summary>
    /// Forwards main and the area sprite sheet, so the animation tables below give only the parent
    /// panel, the offset and the frame data, which is passed through unchanged.
    /// </summary>
    private ComputerMap.BcAnim BcAnim(Transform inTransform, int inX, int inY, params int[] inAnim)
    {
        return new ComputerMap.BcAnim(main, sprites, inTransform, inX, inY, inAnim);
    }

    /// <summary>
    /// Only wires references and creates the eases and the info panel; nothing is loaded until
    /// Start, which must run before FrameEvent.
    /// </summary>
    public ComputerLevel(Main inMain, ComputerMap inComputerMap)
    {
        main = inMain;
        gfx = main.gfx;
        snd = main.snd;
        computerMap = inComputerMap;

        easeX = new Easing(0);
        easeY = new Easing(0);

        computerLevelInfo = new ComputerLevelInfo(main, computerMap, this);
    }

    public void Start()
    {
        areaNr = main.gameData.GetAreaNr();
        // An "area" status is turned into "level" before areaState is read below, so arriving from
        // the area screen counts as a plain visit.
        if (main.gameData.GetMapStatus() == "area")
            main.gameData.SetMapStatus("level");

        string areaState = main.gameData.GetMapStatus();
        // Area numbers are zero-based but resource folders are not: area 0 loads "LevelsArea1".
        // sprites[0] is the map image itself.
        sprites = Resources.LoadAll<Sprite>("Menu/ComputerMap/LevelsArea" + (areaNr + 1));
        portraits = Resources.LoadAll<Sprite>("Menu/ComputerMap/FacesArea" + (areaNr + 1));
        map = new SpriteObject(main, "map", sprites[0], 0, 0, computerMap.screen.transform, "Menu", 0, 1.0f, 1.0f, false);
        map.SetActive(true);
        parent = map.sprite.transform;

        // In arcade mode, score and high-score labels are added under the main menu object, not
        // under the map.
        if (computerMap.arcade)
            StartScores();
        
        switch (areaNr)
        {
            // All positions in these tables are relative to the map sprite. In each bounty row,
            // the second pair of numbers lies about 153 to the left of the first (286 and -132,
            // 424 and -271).
            case 0:
                bountieBackground = new[]
                {
                    new SpriteObject(main, "bountyBc", sprites[1], 98, 119, parent, "Menu", 2, 1.0f, 1.0f, false),
                    new SpriteObject(main, "bountyBc", sprites[2], 402, 14, parent, "Menu", 3, 1.0f, 1.0f, false),
                    new SpriteObject(main, "bountyBc", sprites[3], 428, 179, parent, "Menu", 4, 1.0f, 1.0f, false),
                    new SpriteObject(main, "bountyBc", sprites[4], 582, 13, parent, "Menu", 5, 1.0f, 1.0f, false),
                    new SpriteObject(main, "bountyBc", sprites[5], 753, 29, parent, "Menu", 6, 1.0f, 1.0f, false)
                };
                // The hide-tape overlay exists only in arcade mode, and each area uses its own
                // sprite and spot for it.
                if (computerMap.arcade)
                    hideTape = new SpriteObject(main, "hideTape", sprites[46], 68, 22, parent, "Menu", 1, 1.0f, 1.0f, true);

                // A stage's background appears only when its saved state is anything other than
                // "locked".
                for (int i = 0; i < 5; i++)
                    bountieBackground[i].SetActive(main.gameData.GetLevelState(areaNr, i) != "locked");

                backgroundAnimations = new ComputerMap.BcAnim[] {
                    BcAnim(bountieBackground[0].GetTransform(), 93, 39, 6, 7, 7, 7, 8, 7, 9, 8),
                    BcAnim(bountieBackground[0].GetTransform(), 197, 23, 10, 7, 11, 7, 12, 7, 13, 8),
                    BcAnim(bountieBackground[0].GetTransform(), 82, 76, 14, 7, -1, 7, 15, 7, -1, 7, 16, 7, -1, 7, 17, 7, -1, 7),
                    BcAnim(bountieBackground[1].GetTransform(), 41, 114, 18, 5, 19, 5, 20, 5),
                    BcAnim(bountieBackground[1].GetTransform(), 72, 46, 21, 10, 22, 10, 23, 10),
                    BcAnim(bountieBackground[2].GetTransform(), 7, 24, 24, 7, 25, 7, 26, 7, 27, 7),
                    BcAnim(bountieBackground[3].GetTransform(), 24, 5, 28, 7, 29, 7, 30, 7, 31, 7),
                    BcAnim(bountieBackground[3].GetTransform(), 88, 117, 32, 10, -1, 10, 33, 10, -1, 10, 34, 10, -1, 10, 35, 10, -1, 10),
                    BcAnim(bountieBackground[4].GetTransform(), 48, 24, 36, 7, 37, 7, 38, 7, 39, 7),
                    BcAnim(bountieBackground[4].GetTransform(), 58, 109, 40, 7, 41, 7, 42, 7, 43, 7, 44, 7, 45, 7)
                };
                
                bounties = new[]
                {
                    new ComputerLevelBounty(main, computerMap, parent, 286, 193, -132, -84, portraits, 0),
                    new ComputerLevelBounty(main, computerMap, parent, 424, 109, -271, 0, portraits, 1),
                    new ComputerLevelBounty(main, computerMap, parent, 522, 193, -369, -86, portraits, 2),
                    new ComputerLevelBounty(main, computerMap, parent, 674, 118, -520, -10, portraits, 3),
                    new ComputerLevelBounty(main, computerMap, parent, 829, 108, -676, 0, portraits, 4),
                };


                // The brief uses computerMap's sheet entry 51, the first of the three frames
                // DoBrief later cycles.
                brief = new SpriteObject(main, "brief", computerMap.sprites[51], 127, 66, parent, "Menu", 11, 1.0f, 1.0f, false);
                briefCamX = 0;
                briefCamY = 0;
                break;
            case 1:
                // Area 1 builds six panels for five bounties: the last bounty has two, at indices
                // 4 and 5.
                bountieBackground = new[]
                {
                    new SpriteObject(main, "TeddyBackground", sprites[1], 174, 71, parent, "Menu", 2, 1.0f, 1.0f, false),
                    new SpriteObject(main, "NadjaBackground", sprites[2], 377, 57, parent, "Menu", 3, 1.0f, 1.0f, false),
                    new SpriteObject(main, "RandyBackground", sprites[3], 496, 49, parent, "Menu", 4, 1.0f, 1.0f, false),
                    new SpriteObject(main, "MurdockBackground", sprites[4], 646, 3, parent, "Menu", 5, 1.0f, 1.0f, false),
                    new SpriteObject(main, "UnholyBackground2", sprites[5], 781, 33, parent, "Menu", 7, 1.0f, 1.0f, false),
                    new SpriteObject(main, "UnholyBackground1", sprites[6], 886, 39, parent, "Menu", 6, 1.0f, 1.0f, false)
                };
                if(computerMap.arcade)
                    hideTape = new SpriteObject(main, "hideTape", sprites[70], 58, 0, parent, "Menu", 1, 1.0f, 1.0f, true);

                // Only panels 0 to 3 follow their own stage here. Panel 4 is tied to stage 3's
                // state, and panel 5 is not touched; DoUnlockStage reveals it when bounty 4
                // unlocks.
                for (int i = 0; i < 4; i++)
                    bountieBackground[i].SetActive(main.gameData.GetLevelState(areaNr, i) != "locked");

                bountieBackground[4].SetActive(main.gameData.GetLevelState(areaNr, 3) != "locked");

                backgroundAnimations = new ComputerMap.BcAnim[] {
                    BcAnim(bountieBackground[0].GetTransform(), 155, 104, 17, 5, 18, 5, 19, 5),
                    BcAnim(bountieBackground[0].GetTransform(), 17, 46, 13, 7, 14, 7, 15, 7, 16, 7),
                    BcAnim(bountieBackground[0].GetTransform(), 172, 54, 10, 7, 12, 7, 11, 7, 12, 7),
                    BcAnim(bountieBackground[0].GetTransform(), 73, 102, -1, 6, 9, 6, -1, 11, 9, 6, -1, 7, 9, 6, -1, 7, 9, 7, -1, 3, 9, 6, -1, 9, 9, 6, -1, 14, 9, 6, -1, 20),
                    BcAnim(bountieBackground[0].GetTransform(), 60, 102, -1, 19, 9, 4, -1, 6, 9, 28, -1, 3, 9, 34, -1, 3, 9, 7, -1, 3, 9, 13),
                    BcAnim(bountieBackground[0].GetTransform(), 30, 102, 9, 6, -1, 3, 9, 4, -1, 3, 9, 5, -1, 3, 9, 3, -1, 3, 9, 3, -1, 4, 9, 6, -1, 4, 9, 9, -1, 3, 9, 34, -1, 3, 9, 7, -1, 3, 9, 13),
                    BcAnim(bountieBackground[0].GetTransform(), 83, 79, -1, 60, 7, 5, 8, 2, -1, 23, 7, 5, 8, 2, -1, 23),
                    BcAnim(bountieBackground[0].GetTransform(), 145, 79, 7, 5, 8, 2, -1, 23, 7, 5, 8, 2, -1, 83),
                    BcAnim(bountieBackground[1].GetTransform(), 99, 103, 20, 6, 21, 6, 22, 6, 23, 6),
                    BcAnim(bountieBackground[1].GetTransform(), 27, 83, 24, 7, 25, 7, 26, 7, 27, 7),
                    BcAnim(bountieBackground[1].GetTransform(), 37, 73, 28, 6, 29, 6, 30, 6, 31, 6),
                    BcAnim(bountieBackground[1].GetTransform(), 26, 0, 32, 3, 33, 2, -1, 54, 32, 3, 33, 2, -1, 2, 32, 3, 33, 2, -1, 2, 32, 3, 33, 2, -1, 66),
                    BcAnim(bountieBackground[1].GetTransform(), 94, -2, -1, 9, 34, 3, 35, 2, -1, 90, 34, 3, 35, 2, -1, 2, 34, 3, 35, 2, -1, 2, 34, 3, 35, 2, -1, 2, 34, 3, 35, 2, -1, 2, 34, 3, 35, 2, -1, 2, 34, 3, 35, 2, -1, 2),
                    BcAnim(bountieBackground[2].GetTransform(), 43, 204, 36, 6, 37, 6, 38, 6, 39, 6, 40, 6, 41, 6, 42, 6, 43, 6),
                    BcAnim(bountieBackground[2].GetTransform(), 44, 181, 44, 5, 45, 5, 46, 5, 47, 5).SetOrder(11),
                    BcAnim(bountieBackground[2].GetTransform(), 151, 177, 48, 5, 49, 5, 50, 5, 51, 5).SetOrder(11),
                    BcAnim(bountieBackground[2].GetTransform(), 150, 118, 52, 2, 53, 3, 52, 2, -1, 3, 52, 2, 53, 3, 52, 2, -1, 3),
                    BcAnim(bountieBackground[3].GetTransform(), 17, 85, 54, 4, 55, 4, 56, 4, 57, 4, 58, 4, 59, 4, 57, 4, 58, 4, 59, 4, 60, 4, 61, 4, 62, 4, 63, 4, 64, 4, 65, 4, -1, 60),
                    BcAnim(bountieBackground[3].GetTransform(), 116, 68, -1, 60, 54, 4, 55, 4, 56, 4, 57, 4, 58, 4, 59, 4, 57, 4, 58, 4, 59, 4, 60, 4, 61, 4, 62, 4, 63, 4, 64, 4, 65, 4),
                    BcAnim(bountieBackground[4].GetTransform(), 51, 27, 66, 4, -1, 4),
                    BcAnim(bountieBackground[4].GetTransform(), 74, 106, 67, 5, 68, 5, 69, 5),
                    BcAnim(bountieBackground[4].GetTransform(), 104, 106, 68, 5, 69, 5, 67, 5),
                    BcAnim(bountieBackground[4].GetTransform(), 160, 106, 69, 5, 67, 5, 68, 5)
                };

                bounties = new[]
                {
                    new ComputerLevelBounty(main, computerMap, parent, 305, 137, -152, -32, portraits, 0),
                    new ComputerLevelBounty(main, computerMap, parent, 463, 142, -310, -38, portraits, 1),
                    new ComputerLevelBounty(main, computerMap, parent, 595, 218, -441, -112, portraits, 2),
                    new ComputerLevelBounty(main, computerMap, parent, 716, 131, -563, -23, portraits, 3),
                    new ComputerLevelBounty(main, computerMap, parent, 880, 133, -727, -28, portraits, 4),
                };

                brief = new SpriteObject(main, "brief", computerMap.sprites[51], 127, 66, parent, "Menu", 11, 1, 1, false);
                briefCamX = 0;
                briefCamY = 0;
                break;
            case 2:
                bountieBackground = new[]
                {
                    new SpriteObject(main, "bountyBc", sprites[1], 87, 88, parent, "Menu", 1, 1.0f, 1.0f, false),
                    new SpriteObject(main, "bountyBc", sprites[2], 197, 0, parent, "Menu", 2, 1.0f, 1.0f, false),
                    new SpriteObject(main, "bountyBc", sprites[3], 340, 95, parent, "Menu", 3, 1.0f, 1.0f, false),
                    new SpriteObject(main, "bountyBc", sprites[4], 501, 0, parent, "Menu", 4, 1.0f, 1.0f, false),
                    new SpriteObject(main, "bountyBc", sprites[5], 706, 69, parent, "Menu", 5, 1.0f, 1.0f, false)
                };
                if (computerMap.arcade)
                    hideTape = new SpriteObject(main, "hideTape", sprites[23], 68, 69, parent, "Menu", 1, 1.0f, 1.0f, true);

                for (int i = 0; i < 5; i++)
                    bountieBackground[i].SetActive(main.gameData.GetLevelState(areaNr, i) != "locked");

                // The SetOrder(11) calls on two entries in the area 1 table put those animations
                // at sort order 11, the same order the brief panel uses.
                backgroundAnimations = new ComputerMap.BcAnim[] {
                    BcAnim(bountieBackground[0].GetTransform(), 61, 52, -1, 8, 6, 8, 7, 8, 8, 8),
                    BcAnim(bountieBackground[1].GetTransform(), 56, 3, -1, 8, 9, 8, 10, 8, 11, 8),
                    BcAnim(bountieBackground[2].GetTransform(), 55, 0, -1, 8, 12, 8, 13, 8, 14, 8),
                    BcAnim(bountieBackground[2].GetTransform(), 158, 90, 21, 4, 22, 2, 21, 4, -1, 19, 21, 4, 22, 2, 21, 2, 22, 2, 21, 2, 22, 2, 21, 2, 22, 2, 21, 4, -1, 30, 21, 4, 22, 2, 21, 2, 22, 2, 21, 2, 22, 2, 21, 2, 22, 2, 21, 2, 22, 2, 21, 2, 22, 2, 21, 2, 22, 2, 21, 2, 22, 4, -1, 19, 22, 4, 21, 2, 22, 4, -1, 34),
                    BcAnim(bountieBackground[3].GetTransform(), 83, 37, -1, 8, 15, 8, 16, 8, 17, 8),
                    BcAnim(bountieBackground[4].GetTransform(), 58, 0, -1, 8, 18, 8, 19, 8, 20, 8)
                };

                bounties = new[]
                {
                    new ComputerLevelBounty(main, computerMap, parent, 230, 198, -77, -96, portraits, 0),
                    new ComputerLevelBounty(main, computerMap, parent, 357, 90, -203, 0, portraits, 1),
                    new ComputerLevelBounty(main, computerMap, parent, 464, 209, -310, -104, portraits, 2),
                    new ComputerLevelBounty(main, computerMap, parent, 630, 121, -477, -18, portraits, 3),
                    new ComputerLevelBounty(main, computerMap, parent, 812, 184, -659, -78, portraits, 4),
                };

                brief = new SpriteObject(main, "brief", computerMap.sprites[51], 76, 78, parent, "Menu", 11, 1.0f, 1.0f, false);
                briefCamX = 0;
                briefCamY = -8;
                break;
            case 3:
                bountieBackground = new[]
                {
                    new SpriteObject(main, "SistersBackground", sprites[1], 16, 50, parent, "Menu", 1, 1.0f, 1.0f, false),
                    new SpriteObject(main, "MarloBackground", sprites[2], 224, 16, parent, "Menu", 2, 1.0f, 1.0f, false),
                    new SpriteObject(main, "YuudaiBackground", sprites[3], 428, 34, parent, "Menu", 3, 1.0f, 1.0f, false),
                    new SpriteObject(main, "CyraBackground", sprites[4], 613, 35, parent, "Menu", 4, 1.0f, 1.0f, false),
                    new SpriteObject(main, "ShogunBackground", sprites[5], 789, 0, parent, "Menu", 5, 1.0f, 1.0f, false),
                };
                if(computerMap.arcade)
                    hideTape = new SpriteObject(main, "hideTape", sprites[40], 127, 55, parent, "Menu", 2, 1.0f, 1.0f, true);

                for (int i = 0; i < 5; i++)
                    bountieBackground[i].SetActive(main.gameData.GetLevelState(areaNr, i) != "locked");

                backgroundAnimations = new ComputerMap.BcAnim[] {
                    BcAnim(bountieBackground[0].GetTransform(), 58, 21, -1, 13, 6, 2, -1, 2, 6, 2, -1, 2, 6, 7, -1, 3, 6, 3, -1, 66, 6, 4, -1, 3, 6, 2, -1, 130),
                    BcAnim(bountieBackground[0].GetTransform(), 78, 149, 7, 40, -1, 3, 7, 5, -1, 2, 7, 15, -1, 2, 7, 3, -1, 2, 7, 5, -1, 2, 7, 47, -1, 7, 7, 4, -1, 2, 7, 4, -1, 2, 7, 92),
                    BcAnim(bountieBackground[0].GetTransform(), 209, 112, 8, 20, -1, 40, 8, 19, -1, 17, 8, 18, -1, 17, 8, 18, -1, 16, 8, 69),
                    BcAnim(bountieBackground[0].GetTransform(), 229, 99, 9, 9, -1, 10),
                    BcAnim(bountieBackground[0].GetTransform(), 279, 152, 10, 30, -1, 30),
                    BcAnim(bountieBackground[0].GetTransform(), 74, 133, 11, 10, -1, 30),
                    BcAnim(bountieBackground[0].GetTransform(), 83, 134, -1, 10, 12, 10, -1, 20),
                    BcAnim(bountieBackground[0].GetTransform(), 99, 143, -1, 20, 13, 10, -1, 10),
                    BcAnim(bountieBackground[0].GetTransform(), 111, 143, -1, 30, 14, 10),
                    BcAnim(bountieBackground[0].GetTransform(), 118, 145, 15, 10, -1, 30),
                    BcAnim(bountieBackground[0].GetTransform(), 132, 141, -1, 10, 16, 10, -1, 20),
                    BcAnim(bountieBackground[0].GetTransform(), 143, 136, -1, 20, 17, 10, -1, 10),
                    BcAnim(bountieBackground[1].GetTransform(), 30, 73, 18, 4, -1, 4),
                    BcAnim(bountieBackground[1].GetTransform(), 65, 87, 18, 4, -1, 4),
                    BcAnim(bountieBackground[1].GetTransform(), 81, 87, 18, 4, -1, 4),
                    BcAnim(bountieBackground[1].GetTransform(), 77, 114, 18, 4, -1, 4),
                    BcAnim(bountieBackground[1].GetTransform(), 33, 29, 19, 5, -1, 115),
                    BcAnim(bountieBackground[1].GetTransform(), 71, 38, -1, 20, 19, 5, -1, 95),
                    BcAnim(bountieBackground[1].GetTransform(), 192, 42, -1, 40, 19, 5, -1, 75),
                    BcAnim(bountieBackground[1].GetTransform(), 190, 111, 20, 90, -1, 30),
                    BcAnim(bountieBackground[1].GetTransform(), 204, 111, -1, 30, 20, 60, -1, 30),
                    BcAnim(bountieBackground[1].GetTransform(), 191, 129, -1, 60, 20, 30, -1, 30),
                    BcAnim(bountieBackground[2].GetTransform(), 8, 0, 21, 8, 22, 8, 23, 8, 24, 8),
                    BcAnim(bountieBackground[3].GetTransform(), -1, 37, 25, 8, 26, 8, 27, 8, 28, 8),
                    BcAnim(bountieBackground[3].GetTransform(), 4, 48, 29, 5, 30, 5, 31, 5, 32, 5, 33, 5, 34, 5, 35, 18, 29, 10, 35, 18, 29, 10, 35, 18),
                    BcAnim(bountieBackground[4].GetTransform(), 2, 4, 36, 8, 37, 8, 38, 8, 39, 8)
                };

                bounties = new[]
                {
                    new ComputerLevelBounty(main, computerMap, parent, 198, 208, -45, -105, portraits, 0),
                    new ComputerLevelBounty(main, computerMap, parent, 360, 120, -207, -18, portraits, 1),
                    new ComputerLevelBounty(main, computerMap, parent, 535, 140, -382, -33, portraits, 2),
                    new ComputerLevelBounty(main, computerMap, parent, 702, 179, -549, -77, portraits, 3),
                    new ComputerLevelBounty(main, computerMap, parent, 867, 104, -714, 0, portraits, 4),
                };

                brief = new SpriteObject(main, "brief", computerMap.sprites[51], 128, 63, parent, "Menu", 11, 1.0f, 1.0f, false);
                briefCamX = 0;
                briefCamY = 0;
                break;
            // Area 4 has four bounties and no panels, animations or hide tape, so
            // bountieBackground and backgroundAnimations stay null for it.
            case 4:
                bounties = new[]
                {
                    new ComputerLevelBounty(main, computerMap, parent, 213, 182, -57, -105, portraits, 0),
                    new ComputerLevelBounty(main, computerMap, parent, 396, 184, -239, -107, portraits, 1),
                    new ComputerLevelBounty(main, computerMap, parent, 566, 140, -410, -61, portraits, 2),
                    new ComputerLevelBounty(main, computerMap, parent, 732, 76, -574, 0, portraits, 3),
                };

                brief = new SpriteObject(main, "brief", computerMap.sprites[51], 69, 95, parent, "Menu", 11, 1.0f, 1.0f, false);
                briefCamX = 0;
                briefCamY = -26;
                break;
        }

        bountyLength = bounties.Length;
        // Centres the "brief" label on the brief panel: x = 25 minus half the text width. For
        // example, a 30-pixel-wide label sits at x = 10.
        briefText = new SpriteObject(main, "breif text", null, 25 - gfx.GetSmallTextSize(main.gameText.GetString("brief"), 0)[0] / 2, 34, brief.GetTransform(), "Menu", 21, 1f, 1f, false);
        accessAttempts = 0;

        // A shown area skips the download intro and returns early. A first visit falls through to
        // the intro setup below.
        if (main.gameData.GetAreaShown())
        {
            if (doneBrief)
            {
                doneBrief = false;

                // The camera jumps straight to the brief position with no easing, and the brief
                // panel and text are shown right away.
                map.SetPos(briefCamX, briefCamY);
                computerMap.computerKeys.SetActiveKeys(false, true, true, false, false, false);

                status = "brief";
                time = 0;

                brief.SetActive(true);
                briefText.SetActive(true);
            }
            else
            {
                // Resumes at the saved level, placing the camera on it instantly.
                bountyNr = main.gameData.GetLevelNr();
                selectedBounty = bounties[bountyNr];
                selectedBounty.Select();
                map.SetPos(bounties[bountyNr].camX, bounties[bountyNr].camY);
                // Only the first bounty can trigger an unlock animation on entry. Later bounties
                // unlock after the pan that ClickRight starts.
                bool left = bountyNr == 0;

                // Coming back from a finished stage, the next panel is hidden first so
                // DoUnlockStage can reveal it at its frame 30 once the forced move right arrives.
                if (areaState == "stagecomplete" || areaState == "areacomplete")
                {
                    if (bountyNr + 1 < bountieBackground.Length)
                        bountieBackground[bountyNr + 1].SetActive(false);

                    if (bountyNr == 3 && areaNr == 1)
                        bountieBackground[bountyNr + 1].SetActive(false);

                    // If more stages remain and the area is not finished, the camera is forced
                    // right (past the arcade block) to the next stage. Otherwise ClickBack leaves
                    // for the area screen immediately and calls Stop.
                    if (bountyNr < bountyLength - 1 && areaState != "areacomplete")
                    {
                        StartShow();
                        ClickRight(true);
                    }
                    else
                    {
                        status = "show";
                        ClickBack();
                    }
                }
                else if (areaState == "stagealreadycomplete")
                {
                    // The status is reset to "level" before the move, so DoMoveToBounty does not
                    // play an unlock at the next stage.
                    main.gameData.SetMapStatus("level");
                    StartShow();
                    ClickRight(true);
                }
                else if (left && main.gameData.CheckUnlockingLevel(bountyNr))
                {
                    // The first stage awaiting unlock plays the unlock sequence in place, with no
                    // pan.
                    computerMap.StopPrint();
                    status = "unlockStage";
                    time = 0;
                }
                else
                    StartShow();
            }

            // bounties may already be null here, because ClickBack above calls Stop, which clears
            // it.
            int num = bounties != null ? bounties.Length : 0;
            for (int i = 0; i < num; i++)
                bounties[i].StartShow();
            main.mainMenu.PromptPlayerTwo(false);

            return;
        }

        status = "intro";
        time = 0;
        downloadTime = 0;
        downloadStage = 0;

        snd.PlaySoundFromAssetBundle("Audio/GUI/ComputerMap/Voice", "DownloadingCoordinates", 1.0f);

        // The intro opens with a 120-step ease from the current position to the last bounty.
        // bountyNr starts at the last one, and DoIntroToNextBounty counts it down to 0.
        easeX.Start(map.x, bounties[bountyLength - 1].camX, 120, true);
        easeY.Start(map.y, bounties[bountyLength - 1].camY, 120, true);
        bountyNr = bountyLength - 1;

        // Follows the number of bounties built for the area; an area without backgrounds only
        // hides its bounties.
        for (int i = 0; i < bountyLength; i++)
        {
            bounties[i].SetHidden();
            if (bountieBackground != null)
                bountieBackground[i].SetActive(false);
        }

        // Stage 2 lists the bounties from index 4 down to 0. Each has four lines (name,
        // retrieving, confirmed, location) followed by a blank, except the last bounty, for 24
        // lines in all.
        downloadTexts = new[]
        {
            // Stage 0
            new[]
            {
                "4mb ram......................................ok",
                "external device......................ok",
                "uplink systsem v2.88..............ok",
                "safety protocol......................ok",
                "video display..........................ok"
            },
            // Stage 1
            new[]
            {
                "downloading network system data....",
                "accessing bounty profiles...............",
                "downloading coordinates.................."
            },
            // Stage 2
            new[]
            {
                "bounty " + main.gameText.bountyName[areaNr][4],
                "retrieving position................",
                "confirmed.",
                main.gameText.bountyLocation[areaNr][4],
                "",
                "bounty " + main.gameText.bountyName[areaNr][3],
                "retrieving position................",
                "confirmed.",
                main.gameText.bountyLocation[areaNr][3],
                "",
                "bounty " + main.gameText.bountyName[areaNr][2],
                "retrieving position................",
                "confirmed.",
                main.gameText.bountyLocation[areaNr][2],
                "",
                "bounty " + main.gameText.bountyName[areaNr][1],
                "retrieving position................",
                "confirmed.",
                main.gameText.bountyLocation[areaNr][1],
                "",
                "bounty " + main.gameText.bountyName[areaNr][0],
                "retrieving position................",
                "confirmed.",
                main.gameText.bountyLocation[areaNr][0],
            }
        };
        // Parented to the screen rather than the map, so the typed text stays still while the map
        // pans underneath.
        downloadText = new SpriteObject(main, "downloadText", null, 18, 0, computerMap.screen.transform, "Menu", 42, 1f, 1f, true);
        sr2 = downloadText.renderer;
        sr2.sortingLayerName = "Menu";

        // Point filtering and clamping keep the small pixel font sharp and free of edge bleeding.
        downloadTex = new Texture2D(200, 100, TextureFormat.ARGB32, false, false);
        downloadTex.filterMode = FilterMode.Point;
        downloadTex.wrapMode = TextureWrapMode.Clamp;
        clearPixels2 = gfx.GetClearPixels(downloadTex.width, downloadTex.height, Color.clear);

        downloadTex.SetPixels(clearPixels2);
        downloadTex.Apply();

        // The pivot (0,1) anchors the sprite at its top-left, while texture rows count from the
        // bottom. That is why rows near the top are written at height minus an offset.
        downloadSprite = Sprite.Create(downloadTex, new Rect(0, 0, downloadTex.width, downloadTex.height), new Vector2(0, 1), 1f);
        sr2.sprite = downloadSprite;

        // These header lines are drawn once at setup. Stage 0 of DoIntro types its lines below
        // them, from y = 34 down.
        gfx.AddSmallText(downloadTex, "shimamoto network connect", 0, downloadTex.height - 28, 3, "left");
        gfx.AddSmallText(downloadTex, "code. 7b666dfjf0fxd", 0, downloadTex.height - 36, 3, "left");
        gfx.AddSmallText(downloadTex, "connecting..................................", 0, downloadTex.height - 42, 3, "left");
        gfx.AddSmallText(downloadTex, "shimamoto network system v8.01", 0, downloadTex.height - 58, 3, "left");
    }

    /// <summary>
    /// Builds the label for the current stage, or "brief" in the brief state, then pads it with ●
    /// characters up to a width of 272. For example, if the text plus ending plus "■" measures 260,
    /// then num = 12 and the loop adds a dot at i = 0, 4 and 8, three dots in all. The "■" counts
    /// in the measurement but is not returned.
    /// </summary>
    public string GetLevelEngageString(string ending = "")
    {
        string text;

        if (status == "brief")
            text = main.gameText.GetString("brief");
        else
        {
            switch (areaNr)
            {
                // The stage number shown is one-based: area 0, bounty 2 reads "1-3".
                case 0: text = "шальные куклы " + main.gameText.GetString("level") + " 1-" + (GetBountyNumber() + 1); break;
                case 1: text = "бунтари " + main.gameText.GetString("level") + " 2-" + (GetBountyNumber() + 1); break;
                case 2: text = "торпеды " + main.gameText.GetString("level") + " 3-" + (GetBountyNumber() + 1); break;
                case 3: text = "первоклассные " + main.gameText.GetString("level") + " 4-" + (GetBountyNumber() + 1); break;
                case 4: text = "бароны " + main.gameText.GetString("level") + " 5-" + (GetBountyNumber() + 1); break;
                default: text = "not implimented area, " + areaNr.ToString(); break;
            }
        }

        int[] size = gfx.GetTextSize(text + main.gameText.GetString(ending) + "■", 0);
        int num = 272 - size[0];

        // If the label is already wider than 272, only the translated ending is returned.
        if (num < 0)
            return main.gameText.GetString(ending);

        for (int i = 0; i < num; i += 4)
            text += "●";

        return text + main.gameText.GetString(ending);
    }

    /// <summary>
    /// Kills every object Start created and clears sprites, which Kill uses to tell whether Stop
    /// has already run.
    /// </summary>
    public void Stop()
    {
        sprites = null;
        portraits = null;
        map.Kill();
        map = null;
        sr2 = null;
        downloadSprite = null;
        downloadTex = null;

        if (downloadText != null)
        {
            downloadText.Kill();
            downloadText = null;
        }

        if (arcadeScore != null)
        {
            arcadeScore.Kill();
            arcadeScore = null;
        }
        if (arcadeHighScore != null)
        {
            arcadeHighScore.Kill();
            arcadeHighScore = null;
        }

        if (hideTape != null)
        {
            hideTape.Kill();
            hideTape = null;
        }

        if (bountieBackground != null)
        {
            for (int i = 0, num = bountieBackground.Length; i < num; i++)
                bountieBackground[i].Kill();
            bountieBackground = null;
        }

        if (backgroundAnimations != null)
        {
            for (int i = 0, num = backgroundAnimations.Length; i < num; i++)
            {
                // An animation's object is checked for null before it is killed.
                if(backgroundAnimations[i].obj != null)
                    backgroundAnimations[i].obj.Kill();
            }
            backgroundAnimations = null;
        }

        for (int i = 0, num = bounties.Length; i < num; i++)
            bounties[i].Kill();
        bounties = null;
        selectedBounty = null;

        computerLevelInfo.Stop();
    }

    /// <summary>
    /// Runs Stop only while sprites is set, so calling it after a Stop does not tear things down
    /// twice. Main, gfx and the map link are then dropped.
    /// </summary>
    public void Kill()
    {
        if (sprites != null)
            Stop();

        main = null;
        gfx = null;
        computerMap = null;


        computerLevelInfo.Kill();
        computerLevelInfo = null;
    }

    /// <summary>
    /// The status handler runs first and can itself call Stop (DoIntroToNextBounty at frame 90),
    /// which nulls bounties and backgroundAnimations. The null checks below keep the rest of this
    /// frame from touching them.
    /// </summary>
    public void FrameEvent()
    {
        switch (status)
        {
            case "intro": DoIntro(); break;
            case "show": DoShow(); break;
            case "info": DoInfo(); break;
            case "moveToBounty": DoMoveToBounty(); break;
            case "brief": DoBrief(); break;
            case "moveToBrief": DoMoveToBrief(); break;
            case "unlockStage": DoUnlockStage(); break;
        }

        if (bounties != null)
        {
            // Animates every bounty the area builds.
            for (int i = 0; i < bounties.Length; i++)
                bounties[i].Animate();
        }

        if (backgroundAnimations != null)
        {
            for (int i = 0; i < backgroundAnimations.Length; i++)
                backgroundAnimations[i].Update();
        }

        if (fadingBounty != null && fadingBounty.Fade())
            fadingBounty = null;
    }

    /// <summary>
    /// Only the info panel uses up/down; a true return tells the caller the input was consumed.
    /// </summary>
    public bool ChangeDown()
    {
        if (status == "info")
        {
            computerLevelInfo.ClickRight();
            return true;
        }

        return false;
    }

    public bool ChangeUp()
    {
        if (status == "info")
        {
            computerLevelInfo.ClickLeft();
            return true;
        }

        return false;
    }

    /// <summary>
    /// A frame-timed unlock sequence: sound at frame 1, flash ends at 6, panel revealed at 30, open
    /// state and flashes at 60, icon removed at 66, then back to "show" at 80.
    /// </summary>
    private void DoUnlockStage()
    {
        time++;
        switch (time)
        {
            case 1:
                snd.PlayMenuSound("LevelUnlock");

                // In area 1, unlocking bounty 4 also reveals the second panel at index 5, at frame
                // 1, ahead of panel 4 at frame 30.
                if (bountieBackground != null && bountyNr == 4 && areaNr == 1)
                    bountieBackground[bountyNr + 1].SetActive(true);
                break;
            case 6: selectedBounty.EndFlash(); break;
            case 30:
                if (bountieBackground != null)
                    bountieBackground[bountyNr].SetActive(true);
                break;
            case 60:
                snd.PlayMenuSound("MapAccess");
                selectedBounty.SetOpenState();
                selectedBounty.StartFlash();
                selectedBounty.StartIconFlash();
                selectedBounty.DisableFade();
                break;
            case 66:
                selectedBounty.EndFlash();
                selectedBounty.RemoveIcon();
                break;
            case 80:
                // The "access granted" voice is skipped for the first bounty.
                if (bountyNr != 0)
                    snd.PlaySoundFromAssetBundle("Audio/GUI/ComputerMap/Voice", "AccessGranted");

                if (main.gameData.gameMode == GameMode.Story)
                    StartShow();
                else
                {
                    StartShow();
                }
                break;
            case 140: StartShow(); ClickStart(); break;
        }
    }

    /// <summary>
    /// Resetting time makes DoShow's first frame set up the keys and the selection again.
    /// </summary>
    public void StartShow()
    {
        status = "show";
        time = 0;

        if (computerMap.arcade)
            computerMap.UpdateInteractionButtons(false);

        accessDeniedTime = 0;
    }

    private void DoShow()
    {
        // Arrow keys are checked before time advances. A successful move switches state and skips
        // the key setup below.
        if (computerMap.rightKeyDown && ClickRight())
            return;

        if (computerMap.leftKeyDown && ClickLeft())
            return;

        time++;
        if (time == 1)
        {
            selectedBounty.Select();
            // The intel key is disabled, and interaction button 2 left untouched, while the
            // bounty's levelState is "locked".
            bool intel = true;
            if (bounties[bountyNr].levelState == "locked")
                intel = false;

            // The second flag is true only when a bounty lies to the right (bountyNr <
            // bountyLength - 1).
            computerMap.computerKeys.SetActiveKeys(true, bountyNr < bountyLength - 1, true, intel, false, false);
            if (bounties[bountyNr].levelState != "locked")
                computerMap.interactButtons[2].SetActive(true);
        }
    }

    private void DoInfo()
    {
        time++;
        // While the info panel is open, the arrow keys page through it instead of moving the map.
        if (computerMap.rightKeyDown)
            computerLevelInfo.ClickRight();
        if (computerMap.leftKeyDown)
            computerLevelInfo.ClickLeft();

        computerLevelInfo.FrameEvent();

        switch(time)
        {
            // The selected bounty flashes for frames 1 to 9 after the panel opens.
            case 1: selectedBounty.StartFlash(); break;
            case 10: selectedBounty.EndFlash(); break;
        }
    }

    /// <summary>
    /// Hands the selected bounty over to fadingBounty, so FrameEvent fades it out while the camera
    /// moves on.
    /// </summary>
    public void UnSelectBounty()
    {
        if (selectedBounty == null) return;
        fadingBounty = selectedBounty;
        selectedBounty.UnSelect();
        selectedBounty = null;

        computerMap.StopPrint();
    }

    /// <summary>
    /// Needs a selected bounty; it reads selectedBounty without a null check.
    /// </summary>
    public Sprite[] GetBountyPhotos()
    {
        return selectedBounty.GetPhotos();
    }
    public int GetBountyNumber()
    {
        return bountyNr;
    }
    public int GetAreaNumber()
    {
        return areaNr;
    }

    /// <summary>
    /// Types the three download stages into downloadTex. It also calls DoIntroToNextBounty every
    /// frame, so the map pan runs alongside the text.
    /// </summary>
    private void DoIntro()
    {
        int stage;
        int time2;

        switch (downloadStage)
        {
            case 0:
                downloadTime++;

                stage = downloadTime / 6;
                time2 = downloadTime % 6;

                if (stage > 0 && stage < 6)
                {
                    // Rows step down 8 pixels per line: stage 1 writes at y = 100 - 8 - 58 = 34,
                    // stage 5 at y = 2.
                    int y = downloadTex.height - stage * 8 - 58;
                    string text = downloadTexts[0][stage - 1];
                    text = text.Substring(0, (int)(text.Length * Mathf.Min(time2 / 5.0f, 1)));
                    // While a line is still typing, its last visible character is replaced by a ■
                    // cursor; at time2 5 the full line shows without it.
                    if (time2 != 5 && text.Length > 0)
                        text = text.Remove(text.Length - 1, 1) + "■";
                    // Clears only the 6-pixel row being retyped, so lines above stay intact.
                    downloadTex.SetPixels(0, y, downloadTex.width, 6, clearPixels2);
                    gfx.AddSmallText(downloadTex, text, 0, y, 3, "left");

                    downloadTex.Apply();
                }

                // The screen is wiped at frame 49, and at frame 60 the stage advances with a new
                // header line.
                if (downloadTime == 49)
                {
                    downloadTex.SetPixels(clearPixels2);
                    downloadTex.Apply();
                }

                if (downloadTime == 60)
                {
                    downloadTime = 0;
                    downloadStage++;
                    gfx.AddSmallText(downloadTex, "executing dos 11.2", 0, downloadTex.height - 28, 3, "left");
                }
                break;
            case 1:
                downloadTime++;

                stage = downloadTime / 15;
                time2 = downloadTime % 15;

                if (stage < 3)
                {
                    int y = downloadTex.height - (stage + 1) * 8 - 28;
                    string text = downloadTexts[1][stage];
                    text = text.Substring(0, (int)(text.Length * Mathf.Min(time2 / 10.0f, 1)));
                    if (time2 != 14 && text.Length > 0)
                        text = text.Remove(text.Length - 1, 1) + "■";
                    downloadTex.SetPixels(0, y, downloadTex.width, 6, clearPixels2);
                    gfx.AddSmallText(downloadTex, text, 0, y, 3, "left");

                    downloadTex.Apply();
                }

                if (downloadTime == 60)
                {
                    downloadTex.SetPixels(clearPixels2);
                    downloadTex.Apply();
                }
                if (downloadTime == 69)
                {
                    downloadTime = 0;
                    downloadStage++;
                }
                break;
            case 2:
                downloadTime++;

                // Stage 2 gives 11 frames per line, so its 24 lines take frames 0 to 263. Each new
                // line is written at the fixed row y = 60.
                stage = downloadTime / 11;
                time2 = downloadTime % 11;

                if (stage < 24)
                {
                    int y = downloadTex.height - 40;
                    
                    // At the start of each line, rows from y upward are copied 8 pixels higher,
                    // scrolling earlier lines up to make room.
                    if (time2 == 0)
                        downloadTex.SetPixels(0, y + 8, downloadTex.width, downloadTex.height - (y + 8), downloadTex.GetPixels(0, y, downloadTex.width, downloadTex.height - y));

                    string text = downloadTexts[2][stage];
                    text = text.Substring(0, (int)(text.Length * Mathf.Min(time2 / 10.0f, 1)));
                    if (time2 != 10 && text.Length > 0)
                        text = text.Remove(text.Length - 1, 1) + "■";
                    downloadTex.SetPixels(0, y, downloadTex.width, 6, clearPixels2);
                    gfx.AddSmallText(downloadTex, text, 0, y, 3, "left");

                    downloadTex.Apply();
                }

                // At frame 280 the screen shows the final message and the stage becomes 3, which
                // no case handles, so only the pan continues.
                if (downloadTime == 280)
                {
                    downloadTex.SetPixels(clearPixels2);
                    gfx.AddSmallText(downloadTex, "download successful", 0, downloadTex.height - 28, 3, "left");
                    downloadTex.Apply();
                    downloadTime = 0;
                    downloadStage++;
                }
                break;
        }

        DoIntroToNextBounty();
    }

    private void DoIntroToNextBounty()
    {
        // The map follows both eases every frame; the sequence below starts once easeX reports
        // done.
        map.SetPos(easeX.FrameEvent(), easeY.FrameEvent());

        if (easeX.IsDone())
        {
            time++;
            // On arrival at a bounty: select it at frame 1, flash with a sound at 10, end the
            // flash at 14. At 30, move to the previous bounty with a 40-step ease, resetting time
            // so the sequence repeats there. Only bounty 0 reaches 90, which ends the intro.
            switch (time)
            {
                case 1:
                    if (selectedBounty != null)
                        selectedBounty.UnSelect();
                    selectedBounty = bounties[bountyNr];
                    selectedBounty.Select();
                    break;
                case 10: selectedBounty.StartFlash(); snd.PlayMenuSound("LevelPop"); break;
                case 14: selectedBounty.EndFlash(); break;
                case 30:
                    if (bountyNr > 0)
                    {
                        time = 0;
                        panTime = 0;
                        bountyNr--;

                        easeX.Start(map.x, bounties[bountyNr].camX, 40, true);
                        easeY.Start(map.y, bounties[bountyNr].camY, 40, true);
                    }
                    break;
                case 90:
                    // Marks the area as shown so the next Start skips the intro, then switches to
                    // the brief and tears this level down.
                    main.gameData.SetAreaShown(true);
                    computerMap.StartToBrief();
                    Stop();
                    break;
            }
        }
        else if (selectedBounty != null)
        {
            panTime++;
            if (panTime % 10 == 1)
                snd.PlayMenuSound("PanningClick");

            if (panTime % 10 == 6)
                computerMap.computerFlash.Start(0.66f);
        }

    }

    private void StartMoveToBrief()
    {
        status = "moveToBrief";
        time = 0;

        // After a drag, the ease length shrinks with the remaining distance: a quarter of it,
        // capped at 40. From (-132,-84) to (0,0), the distance is about 156.5, which gives 39.
        // Without a drag it is always 40.
        int vel = dragActive ? Mathf.Min((int)(Mathf.Sqrt(Mathf.Pow(map.x - briefCamX, 2) + Mathf.Pow(map.y - briefCamY, 2)) * 0.25f), 40) : 40;
        easeX.Start(map.x, briefCamX, vel, true);
        easeY.Start(map.y, briefCamY, vel, true);

        // Keys are disabled during the move; the target state turns them back on.
        computerMap.computerKeys.InActivateKeys();
    }

    private void DoMoveToBrief()
    {
        time++;
        map.SetPos(easeX.FrameEvent(), easeY.FrameEvent());

        // On arrival, the brief panel appears and its label is printed out through computerMap.
        if (easeX.IsDone())
        {
            snd.PlayMenuSound("MapSelectionBeep");

            status = "brief";
            brief.SetActive(true);
            briefText.SetActive(true);
            computerMap.StartPrint(briefText, main.gameText.GetString("brief"), false);

            time = 0;
        }
    }

    private void DoBrief()
    {
        // The right key leaves the brief for bounty 0.
        if (computerMap.rightKeyDown && ClickRight())
            return;

        time++;

        if (time == 1)
            computerMap.computerKeys.SetActiveKeys(false, true, true, true, false, false);

        shineTime++;
        // shineTime runs 0 to 24, so the sprite is 51 for frames 0 to 7, 52 for 8 to 15, 53 for 16
        // to 23, and 51 again at 24: a 25-frame loop.
        if (shineTime > 24)
            shineTime = 0;

        brief.SetSprite(computerMap.sprites[51 + (shineTime / 8) % 3]);
    }

    /// <summary>
    /// The brief path passes inUnselect false, because no bounty is selected there.
    /// </summary>
    private void StartMoveToBounty(int inBounty, bool inUnselect = true)
    {
        if (inUnselect)
            UnSelectBounty();

        bountyNr = inBounty;
        accessAttempts = 0;

        status = "moveToBounty";
        time = 0;

        // Uses the same drag-shortened ease length as StartMoveToBrief, measured to the target
        // bounty.
        int vel = dragActive ? Mathf.Min((int)(Mathf.Sqrt(Mathf.Pow(map.x - bounties[inBounty].camX, 2) + Mathf.Pow(map.y - bounties[inBounty].camY, 2)) * 0.25f), 40) : 40;
        easeX.Start(map.x, bounties[inBounty].camX, vel, true);
        easeY.Start(map.y, bounties[inBounty].camY, vel, true);


        computerMap.computerKeys.InActivateKeys();
        // Records the new bounty as the active level; the name suggests this happens only when it
        // is unlocked.
        main.gameData.SetActiveLevelIfUnlocked(inBounty);
    }

    private void DoMoveToBounty()
    {
        time++;
        map.SetPos(easeX.FrameEvent(), easeY.FrameEvent());
        
        if (easeX.IsDone())
        {
            snd.PlayMenuSound("MapSelectionBeep");
            selectedBounty = bounties[bountyNr];

            // The unlock sequence plays after a move that follows a completed stage or area, or on
            // bounty 0 when it is awaiting unlock. The map status is reset to "level" so it plays
            // only once.
            if (main.gameData.GetMapStatus() == "stagecomplete" || main.gameData.GetMapStatus() == "areacomplete" ||
                (bountyNr == 0 && main.gameData.CheckUnlockingLevel(bountyNr)))
            {
                main.gameData.SetMapStatus("level");
                status = "unlockStage";
                time = 0;
            }
            else
                StartShow();
        }
    }

    /// <summary>
    /// Arcade mode blocks the right key unless inForce is set; Start forces it to advance after a
    /// completed stage.
    /// </summary>
    public bool ClickRight(bool inForce = false)
    {
        if (!inForce && computerMap.arcade)
            return false;
        if(status == "show")
        { 
            if (bountyNr < bountyLength - 1)
            {
                // BountyRight has already incremented bountyNr, so the move targets the new
                // bounty. At the last bounty nothing happens and false is returned.
                if (BountyRight())
                {
                    StartMoveToBounty(bountyNr, true);
                    return true;
                }
                return false;
            }
        }
        else if (status == "brief")
        {
            brief.SetActive(false);
            briefText.SetActive(false);

            // Leaving the brief always goes to bounty 0, with no unselect because nothing is
            // selected in the brief.
            StartMoveToBounty(0, false);
            return true;
        }

        return false;
    }

    public bool ClickLeft()
    {
        if (computerMap.arcade)
            return false;
        if (status != "show")
            return false;

        // At bounty 0, moving left returns to the brief instead.
        if (bountyNr > 0)
        {
            if (BountyLeft())
            {
                StartMoveToBounty(bountyNr, true);
                return true;
            }
            return false;
        }
        else
        {
            UnSelectBounty();
            StartMoveToBrief();
            return true;
        }
    }

    public bool StartDrag()
    {
        if (status != "show" && status != "brief")
            return false;

        dragActive = true;
        // The map position at drag start; Drag offsets from it and DragEnd snaps back to it.
        dragStart = new Vector2(map.x, map.y);
        computerMap.SetPrintVer(5);

        if (selectedBounty != null)
            selectedBounty.SetHold(true);

        return true;
    }

    public void UnHoldBounty()
    {
        if (selectedBounty != null)
            selectedBounty.SetHold(false);
    }

    public bool Drag(Vector2 pos)
    {
        if (!dragActive)
            return false;

        // Chooses the drag destination. In the brief it is bounty 0. Dragging left (pos.x < 0)
        // goes to the next bounty when one exists. Otherwise it is the previous bounty, or -1,
        // meaning the brief, from bounty 0.
        int n = status == "brief" ? 0 : (pos.x < 0 && bountyNr < bounties.Length - 1) ? bountyNr + 1 : (bountyNr == 0 ? -1 : bountyNr - 1);
        Vector2 end = n == -1 ? new Vector2(briefCamX, briefCamY) : new Vector2(bounties[n].camX, bounties[n].camY);
        // pos is divided by gfx.myRes to turn it into map units before it is added to the start
        // position.
        Vector2 target = dragStart + pos / gfx.myRes;

        // Once the drag passes the destination along x, the map is left where it is and true is
        // returned, so the caller can commit the move.
        if (end.x > dragStart.x ? target.x > end.x : target.x < end.x)
            return true;

        // Otherwise the map is placed on the line from the start to the destination by the x
        // travelled. For example, with start x -132, end x -271 and target x -200, t = 71/139 ≈
        // 0.51, which sets x to -200 and moves y the same share of the way.
        Vector2 act = Vector2.Lerp(end, dragStart, Mathf.Abs(end.x - target.x) / Mathf.Abs(end.x - dragStart.x));
        map.SetPos(act.x, act.y);
        return false;
    }

    public void DragEnd()
    {
        if (!dragActive)
            return;
        
        if (selectedBounty != null)
            selectedBounty.SetHold(false);

        dragActive = false;

        // If the drag triggered a move, the ease keeps control. Otherwise the map snaps back to
        // where the drag began.
        if (status == "moveToBounty" || status == "moveToBrief")
            return;

        map.SetPos(dragStart.x, dragStart.y);
    }

    public bool TouchEnd(Touch touch)
    {
        // Touches go to the info panel only while it is open.
        return status == "info" && computerLevelInfo.Touch(touch);
    }

    public void ClickStart()
    {
        if (status == "show")
        {
            if (main.gameData.GetLevelState(areaNr, bountyNr) == "locked")
            {
                // A locked stage ignores presses within one second of the last denial. The first
                // press plays the denial voice; a later one jumps to the highest unlocked stage.
                if (Time.time - accessDeniedTime < 1.0f)
                    return;

                if (accessAttempts > 0)
                {
                    if (BountyLast())
                        StartMoveToBounty(bountyNr);
                }
                else
                {
                    accessDeniedTime = Time.time;
                    snd.PlaySoundFromAssetBundle("Audio/GUI/ComputerMap/Voice", "AccessDenied");
                    accessAttempts++;
                }
            }
            else
                computerMap.StartGame();
        }
        else if (status == "brief")
        {
            // Clears the shown flag and sets doneBrief before Stop. The next Start therefore opens
            // in the brief state, if the shown flag is set again by then.
            main.gameData.SetAreaShown(false);
            computerMap.StartToBrief();
            doneBrief = true;
            Stop();
        }
        else if (status == "info")
        {
            computerLevelInfo.ClickStart();
        }
    }

    public void ClickIntel()
    {
        // In arcade mode, intel acts as start.
        if (computerMap.arcade)
        {
            ClickStart();
            return;
        }
        if(status == "show")
        {
            // Only unlocked stages open the info panel; a locked stage gets the start handling,
            // which means a denial or a jump.
            if (main.gameData.GetLevelState(areaNr, bountyNr) != "locked")
            {
                computerLevelInfo.Start();
                status = "info";
                time = 0;

                snd.PlayMenuSound(main.mainMenu.startSound);
                computerMap.UpdateInteractionButtons(true);
            }
            else
            {
                ClickStart();
            }
        }
    }

    public void ClickBack()
    {
        if (status == "show" || status == "brief")
        {
            // Leaving while the level music plays sets swapMusic, which is cleared nowhere in this
            // class.
            if (computerMap.musicPlaying == "level")
                computerMap.swapMusic = true;
            computerMap.StartToArea();
            Stop();

        }
        else if (status == "info")
        {
            computerLevelInfo.ClickBack();
        }
    }

    /// <summary>
    /// Both steppers change bountyNr before the move begins and report success.
    /// </summary>
    private bool BountyLeft()
    {
        bountyNr--;
        return true;
    }

    private bool BountyRight()
    {
        bountyNr++;
        return true;
    }

    /// <summary>
    /// Scans stages 4 down to 0 of the current area and selects the highest one not "locked". If
    /// all are locked, it returns false and leaves bountyNr as it was.
    /// </summary>
    public bool BountyLast()
    {
        for (int i = 4; i >= 0; i--)
        {
            if (main.gameData.GetLevelState(main.gameData.GetAreaNr(), i) != "locked")
            {
                bountyNr = i;
                return true;
            }
        }
        return false;
    }

    private void StartScores()
    {
        // The score is zero-padded to seven digits: 4521 becomes "0004521".
        string text = "счёт: " + main.gameData.totalScore.ToString("0000000");
        var size = gfx.GetSmallTextSize(text, 1);
        arcadeScore = new SpriteObject(main, "arcadeScore", gfx.GetSmallTextSprite(text, 0, size), -size[0] / 2, -gfx.screenHeight / (gfx.maxRes * 2) + 10, computerMap.mainMenu.go.transform, "Menu", 101, 1.0f, 1.0f, true);

        // When the current total reaches the area's best, the label shows the current total as the
        // high score. Otherwise it shows the stored best string.
        if (main.gameData.totalScore >= main.gameData.GetAreaHighestScoreInt(areaNr))
            text = main.gameText.GetString("highscore") + ": " + main.gameData.totalScore.ToString("0000000");
        else
            text = main.gameData.GetAreaHighestScore(areaNr);
        var size2 = gfx.GetSmallTextSize(text, 1);
        arcadeHighScore = new SpriteObject(main, "arcadehighscore", gfx.GetSmallTextSprite(text, 1, size2), -size2[0] / 2, -gfx.screenHeight / (gfx.maxRes * 2) + 10, computerMap.mainMenu.go.transform, "Menu", 102, 1.0f, 1.0f, true);

        // Centres both labels as one row with a 12-pixel gap. For widths 80 and 100, compound is
        // 192, so the score starts at -96 and the high score at -96 + 12 + 80 = -4.
        int compound = size[0] + 12 + size2[0];
        arcadeScore.SetPosX(-(float)compound / 2);
        arcadeHighScore.SetPosX(-(float)compound / 2 + 12 + size[0]);
    }
}
