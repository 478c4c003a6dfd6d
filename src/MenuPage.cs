/*
 * Base for one menu screen. Init lays out a centred headline, optional subheadings, a grid of
 * selectable text entries and an optional tiled outline under a content branch taken from the main
 * menu, and it grows the container size as each piece is placed. Subclasses fill headlineString,
 * subheading, se and any layout fields before calling base.Init. Directional clicks, touches and
 * swipes move the selected index sf, and UpdateList repaints the entries and places the selector
 * skull. Input handlers return true when they consume a press, and InputDenied gates them on
 * status and controller. Kill tears everything down and returns the branch.
 */
using UnityEngine;

public class MenuPage
{
    protected Main main;
    protected Gfx gfx;
    protected Snd snd;
    public MainMenu mainMenu;
    protected Preferences preferences;
    protected GameObject content;
    /// <summary>
    /// When true, Init draws the tiled outline frame and background; it also drives UseFade and the
    /// tap-outside-to-exit check in TouchEnd.
    /// </summary>
    protected bool outlineEnabled = false;
    protected int[] headlineSize;
    protected SpriteObject headline;
    /// <summary>
    /// -1 renders the headline with the title font; any other value is passed as the text version
    /// to GetTextSize and GetTextSprite.
    /// </summary>
    protected int headlineVer = -1;
    /// <summary>
    /// Empty means no headline is built at all.
    /// </summary>
    protected string headlineString = "";
    protected int subheadingVer = 0;
    protected string[] subheading;
    /// <summary>
    /// Chooses normal text (GetTextSize/GetTextSprite) or small text
    /// (GetSmallTextSize/GetSmallTextSprite) for subheadings.
    /// </summary>
    protected bool subheadingBig = true;
    protected SpriteObject[] subheadingObjects;
    protected SpriteObject[] selectionObjects;
    /// <summary>
    /// Two sprites per entry: index 2i is the unselected rendering (text version 0) and 2i+1 the
    /// selected one (version 1).
    /// </summary>
    protected Sprite[] selectionSprites;
    protected SpriteObject[] menuFrames;
    /// <summary>
    /// Player allowed to drive this page; 0 accepts input from any player and makes OnlyTouchUsers
    /// check both players.
    /// </summary>
    public int controller = 1;
    /// <summary>
    /// Added to every layering value passed to SpriteObject, so a whole page can be raised above
    /// others.
    /// </summary>
    public int orderOffset = 0;
    protected Color[] clearPixels;
    protected int maxRes;
    /// <summary>
    /// Top edge of the container relative to content; a headline moves it up and the outline moves
    /// it a further 14.
    /// </summary>
    protected int containerY = -32;
    /// <summary>
    /// Width and height grow in Init as elements are placed; they size the outline and drive
    /// AdjustPosition.
    /// </summary>
    protected int containerWidth = 0;
    protected int containerHeight = 0;
    protected bool focus = true;
    /// <summary>
    /// Number of columns in the selection grid; entries fill each row left to right.
    /// </summary>
    protected int menuWidth = 1;
    protected int menuSeperationWidth = 100;
    protected int menuSubSeperation = 18;
    protected int menuSelectionTopSeperation = 18;
    protected int menuSelectionSeperation = 20;
    protected int menuMinWidth = 130;
    protected int menuMinHeight = 69;
    protected int containerMinWidth = 182;
    /// <summary>
    /// True while a touch rests on an entry, which forces the highlight on even for touch-only
    /// users.
    /// </summary>
    protected bool touchSelect = false;
    /// <summary>
    /// "show" while active; Kill sets "kill", after which InputDenied refuses all input and callers
    /// skip the release handlers.
    /// </summary>
    protected string status = "show";
    /// <summary>
    /// Entry labels; null means the page has no selectable entries.
    /// </summary>
    protected string[] se;
    protected int menuLength;
    /// <summary>
    /// Index of the selected entry.
    /// </summary>
    protected int sf = 0;
    public string menuId = "undefined";
    public bool requestController = true;
    protected int time = 0;

    public string GetStatus()
    {
        return status;
    }

    public virtual void Init(Main inMain)
    {
        // References are cached from Main here, and Kill sets them back to null.
        main = inMain;
        gfx = main.gfx;
        snd = main.snd;
        mainMenu = main.mainMenu;
        preferences = main.preferences;

        maxRes = gfx.maxRes;

        // Layout is built under a branch obtained from mainMenu and handed back in Kill; the skull
        // stays hidden until UpdateList positions it.
        content = mainMenu.GetBranch();
        if (mainMenu.selectorSkull != null)
        {
            mainMenu.selectorSkull.SetActive(false);
        }

        // Running vertical offset where the next element below the headline goes.
        int yPos = 0;

        if (headlineString != "")
        {
            int yAddition = 0;

            if (headlineVer == -1)
            {
                // For the title font, index 3 of the returned size serves as the height; the text
                // path below uses index 1.
                headlineSize = gfx.GetTitleSize(headlineString);

                yAddition = 22 + headlineSize[3];
                // Title sits yAddition (22 plus its height) plus 32 above the origin, so the
                // container top moves up by that amount.
                headline = new SpriteObject(main, "Headline",
                    gfx.GetTitleSprite(headlineString, headlineSize, 0, 1f), -(headlineSize[0] / 2), -(yAddition + 32),
                    content.transform, "Menu", 50 + orderOffset);
            }
            else
            {
                // Plain-text headline: only its height is added, and it sits directly above the
                // top at -(height + 32).
                headlineSize = gfx.GetTextSize(headlineString, headlineVer);
                yAddition = headlineSize[1];
                headline = new SpriteObject(main, "Headline",
                    gfx.GetTextSprite(headlineString, headlineVer, headlineSize), -(headlineSize[0] / 2), -(headlineSize[1] + 32),
                    content.transform, "Menu", 50 + orderOffset);
            }

            // The container is at least as wide as the widest element placed so far.
            if (headlineSize[0] > containerWidth)
            {
                containerWidth = headlineSize[0];
            }
            containerHeight += yAddition;
            // The container top follows the headline's top edge; for example, yAddition 40 gives
            // containerY -72.
            containerY = -(yAddition + 32);
        }

        if (subheading != null)
        {
            subheadingObjects = new SpriteObject[subheading.Length];

            // The menuSubSeperation gap is added only when a headline exists above the
            // subheadings.
            if (headlineString != "")
            {
                containerHeight += menuSubSeperation;
                yPos += menuSubSeperation;
            }

            for (int i = 0; i < subheadingObjects.Length; i++)
            {
                // Elements sit at yPos - 32, the same 32-unit shift the headline uses.
                int itemY = yPos - 32;
                int[] textSize;
                if (subheadingBig)
                {
                    textSize = gfx.GetTextSize(subheading[i], subheadingVer);
                    subheadingObjects[i] = new SpriteObject(main, "MenuSubheading" + i,
                        gfx.GetTextSprite(subheading[i], subheadingVer, textSize), -textSize[0] / 2, itemY,
                        content.transform, "Menu", 40 + orderOffset);
                }
                else
                {
                    textSize = gfx.GetSmallTextSize(subheading[i], subheadingVer);
                    subheadingObjects[i] = new SpriteObject(main, "MenuSubheading" + i,
                        gfx.GetSmallTextSprite(subheading[i], subheadingVer, textSize), -textSize[0] / 2, itemY,
                        content.transform, "Menu", 40 + orderOffset);
                }

                if (textSize[0] > containerWidth)
                {
                    containerWidth = textSize[0];
                }
                // Lines stack 14 apart and only the last adds its real height, so three lines of
                // height 12 add 14 + 14 + 12 = 40.
                if (i != subheadingObjects.Length - 1)
                {
                    containerHeight += 14;
                    yPos += 14;
                }
                else
                {
                    containerHeight += textSize[1];
                    yPos += textSize[1];
                }
            }
        }

        if (se != null)
        {
            selectionObjects = new SpriteObject[se.Length];
            selectionSprites = new Sprite[se.Length * 2];
            // Entries begin menuSelectionTopSeperation below yPos; yPos itself does not advance,
            // so each item adds the gap to its own y.
            containerHeight += menuSelectionTopSeperation;
            for (int i = 0; i < selectionObjects.Length; i++)
            {
                int[] textSize = gfx.GetTextSize(se[i], 0);
                // Centres the columns around 0: with menuWidth 3 and separation 100 the columns
                // sit at -100, 0 and 100, and with one column locX is 0.
                int locX = menuSeperationWidth * (i % menuWidth) - (menuSeperationWidth * (menuWidth- 1) / 2);
                // The row is i / menuWidth; for example, yPos 0, i 4 and menuWidth 2 give row 2,
                // so itemY = 0 + 40 + 18 - 32 = 26.
                int itemY = yPos + (i / menuWidth) * menuSelectionSeperation + menuSelectionTopSeperation - 32;
                selectionSprites[i * 2] = gfx.GetTextSprite(se[i], 0, textSize);
                selectionSprites[i * 2 + 1] = gfx.GetTextSprite(se[i], 1, textSize);
                // Created with no sprite; UpdateList assigns the normal or the selected one from
                // selectionSprites.
                selectionObjects[i] = new SpriteObject(main, "MenuOption" + i,
                    null, locX - (textSize[0] / 2), itemY,
                    content.transform, "Menu", 40 + orderOffset);

                // Width needed to enclose this entry symmetrically, plus 10 of padding; locX -100
                // with text width 60 gives 270.
                int thisWidth = (Mathf.Abs(locX) * 2 + textSize[0] + 10);
                if (thisWidth > containerWidth)
                {
                    containerWidth = thisWidth;
                }
                // Height grows by one separation at the end of each full row and by the text
                // height for the final entry, so a partial last row still counts once.
                if (i == selectionObjects.Length - 1)
                {
                    containerHeight += textSize[1];
                }
                else if (i % menuWidth == menuWidth - 1)
                {
                    containerHeight += menuSelectionSeperation;
                }
            }
            // menuLength must be set before UpdateList, which loops over it.
            menuLength = se.Length;
            UpdateList();
        }

        if (outlineEnabled)
        {
            if (mainMenu.hudSprites != null)
            {
                // The outline extends the box 14 upward and 35 taller overall and pads the width
                // by 24, then enforces the minimum height and width.
                containerY -= 14;
                containerHeight += 35;
                if (containerHeight < menuMinHeight)
                {
                    containerHeight = menuMinHeight;
                }

                containerWidth += 24;
                if (containerWidth < menuMinWidth)
                {
                    containerWidth = menuMinWidth;
                }

                // Count of 8-wide background repeat tiles beyond the base piece's 137 units: width
                // 200 gives ceil(63 / 8) = 8, and widths up to 137 give 0.
                int backgroundWidth = Mathf.CeilToInt((containerWidth - 137f) / 8f);
                if (backgroundWidth < 0)
                {
                    backgroundWidth = 0;
                }

                // When the padded height passes 81, one extra black piece fills the area below y
                // 81 inside the background.
                int typeTwoExtraCount = (containerHeight + 8) > 81 ? 1 : 0;

                // Edges tile in 8-unit pieces: width 130 gives 17 top tiles and height 69 gives 9
                // tiles per side.
                int topWidth = Mathf.CeilToInt(containerWidth / 8f);
                int sideHeight = Mathf.CeilToInt(containerHeight / 8f);

                // Slots 0-3 hold the corners, 4 the stretched bottom and 5 the background,
                // followed by repeat tiles, the optional black piece, top tiles, then left and
                // right tiles interleaved; the size sums exactly these.
                menuFrames = new SpriteObject[6 + backgroundWidth + typeTwoExtraCount + topWidth + sideHeight * 2];

                // Corners and edges use 30 and 29 plus orderOffset, above the background at 28 and
                // the black fill at 27.
                menuFrames[0] = new SpriteObject(main, "MenuOutlineTopLeft", mainMenu.hudSprites[57],
                    -containerWidth / 2, containerY, content.transform, "Menu", 30 + orderOffset);
                menuFrames[1] = new SpriteObject(main, "MenuOutlineTopRight", mainMenu.hudSprites[59],
                    containerWidth / 2, containerY, content.transform, "Menu", 30 + orderOffset);
                menuFrames[2] = new SpriteObject(main, "MenuOutlineBottomLeft", mainMenu.hudSprites[61],
                    -containerWidth / 2, containerY + containerHeight, content.transform, "Menu", 30 + orderOffset);
                menuFrames[3] = new SpriteObject(main, "MenuOutlineBottomRight", mainMenu.hudSprites[63],
                    containerWidth / 2, containerY + containerHeight, content.transform, "Menu", 30 + orderOffset);
                // The bottom edge is one piece that takes topWidth as an extra argument, not a row
                // of tiles like the top.
                menuFrames[4] = new SpriteObject(main, "MenuOutlineBottom", mainMenu.hudSprites[62],
                    0, containerY + containerHeight, content.transform, "Menu", 29+orderOffset, topWidth);
                // The background is anchored 2 left of and 4 above the top-left corner; the repeat
                // and black pieces are parented to it and positioned in its local space.
                menuFrames[5] = new SpriteObject(main, "MenuOutlineBackground", mainMenu.hudSprites[70],
                    -(containerWidth / 2) - 2, containerY - 4, content.transform, "Menu", 28+orderOffset);

                int nextOrder = 6;
                if (backgroundWidth > 0)
                {
                    for (int i = 0; i < backgroundWidth; i++)
                    {
                        menuFrames[nextOrder + i] = new SpriteObject(main, "MenuOutlineBackgroundRepeat", mainMenu.hudSprites[69],
                            140 + i * 8, 0, menuFrames[5].GetTransform(), "Menu", 28 + orderOffset);
                    }
                    nextOrder += backgroundWidth;
                }

                if (typeTwoExtraCount > 0)
                {
                    menuFrames[nextOrder] = new SpriteObject(main, "MenuOutlineBackgroundBlack", mainMenu.hudSprites[65],
                        0, 81, menuFrames[5].GetTransform(), "Menu", 27 + orderOffset, (containerWidth + 4) / 7f, (containerHeight + 8 - 81) / 7f);
                    nextOrder += typeTwoExtraCount;
                }

                for (int i = 0; i < topWidth; i++)
                {
                    menuFrames[nextOrder + i] = new SpriteObject(main, "MenuOutlineTop", mainMenu.hudSprites[58],
                        -containerWidth / 2 + i * 8, containerY, content.transform, "Menu", 29+orderOffset);
                }
                nextOrder += topWidth;

                for (int i = 0; i < sideHeight; i++)
                {
                    // Left and right tiles for row i go to slots nextOrder + 2i and nextOrder + 2i
                    // + 1.
                    menuFrames[nextOrder + i * 2] = new SpriteObject(main, "MenuOutlineLeft", mainMenu.hudSprites[60],
                        -containerWidth / 2, containerY + i * 8, content.transform, "Menu", 29+orderOffset);
                    menuFrames[nextOrder + i * 2 + 1] = new SpriteObject(main, "MenuOutlineRight", mainMenu.hudSprites[64],
                        containerWidth / 2, containerY + i * 8, content.transform, "Menu", 29 + orderOffset);
                }
            }
        }

        // Vertical placement is decided only once all sizes are known.
        AdjustPosition();
    }

    public void FadeButtonFrames(float inAlpha)
    {
    }

    public virtual void AdjustPosition()
    {
        // If the container bottom plus a 60 margin passes screenHeight / (maxRes * 2), content
        // shifts so the container's centre sits at the origin; containerY -60 with height 200
        // gives floor(-100 + 60) = -40. Otherwise the shift resets to 0.
        if (containerY + containerHeight + 60 > gfx.screenHeight / (gfx.maxRes * 2))
        {
            int moveY = Mathf.FloorToInt((-containerHeight * 0.5f) - containerY);
            gfx.SetPosY(content, moveY);
        }
        else
        {
            gfx.SetPosY(content, 0);
        }
    }

    public virtual void Update(bool inUpdateControls)
    {
    }

    public virtual void SetVisible(bool inVisible)
    {
        // Each group is null-checked because a page may lack a headline, subheadings, entries or
        // outline.
        if (headline != null)
        {
            headline.SetVisible(inVisible);
        }
        if (subheadingObjects != null)
        {
            for (int i = 0; i < subheadingObjects.Length; i++)
            {
                subheadingObjects[i].SetVisible(inVisible);
            }
        }
        if (selectionObjects != null)
        {
            for (int i = 0; i < selectionObjects.Length; i++)
            {
                selectionObjects[i].SetVisible(inVisible);
            }
        }
        if (menuFrames != null)
        {
            for (int i = 0; i < menuFrames.Length; i++)
            {
                menuFrames[i].SetVisible(inVisible);
            }
        }
    }

    public virtual bool UseFade()
    {
        return outlineEnabled;
    }

    public virtual bool GetOutlineEnabled()
    {
        return outlineEnabled;
    }

    public virtual bool ShowSelection()
    {
        // The highlight is hidden only when every user driving this page is on touch and no touch
        // currently rests on an entry.
        return !OnlyTouchUsers() || touchSelect;
    }

    protected virtual bool OnlyTouchUsers()
    {
        // With controller 0, players 1 and 2 must both use touch iconography; otherwise only the
        // assigned controller is checked.
        if (controller == 0)
        {
            return (gfx.GetUsesIconography(1) == IconographyType.Touch)
                && (gfx.GetUsesIconography(2) == IconographyType.Touch);
        }
        else
        {
            return (gfx.GetUsesIconography(controller) == IconographyType.Touch);
        }
    }

    public virtual bool MoveSelection(int inVal)
    {
        // Returns false with no entries, so the click handlers play no sound.
        if (menuLength == 0)
        {
            return false;
        }
        // Wraps past both ends, and adding menuLength keeps backward steps positive; for example,
        // length 5, sf 0 and step -1 give (5 + 0 - 1) % 5 = 4.
        sf = (menuLength + sf + inVal) % menuLength;
        UpdateList();
        return true;
    }

    public virtual void SetSelection(int inVal)
    {
        // Out-of-range values clamp to the first or last entry instead of wrapping.
        sf = Mathf.Clamp(inVal, 0, menuLength - 1);
        UpdateList();
    }

    public virtual void UpdateList()
    {
        if (selectionObjects == null)
        {
            return;
        }

        if (ShowSelection())
        {
            for (int i = 0; i < menuLength; i++)
            {
                // The selected entry gets its second sprite, and the skull is placed at an offset
                // of (-8, -3) from that entry within content.
                selectionObjects[i].SetSprite(selectionSprites[i * 2 + ((sf == i) ? 1 : 0)]);
            }

            mainMenu.SetSkullPosition((int)selectionObjects[sf].x - 8, (int)selectionObjects[sf].y - 3, content.transform);
            return;
        }

        // Touch-only case: every entry shows its normal sprite and the skull is hidden.
        for (int i = 0; i < menuLength; i++)
        {
            selectionObjects[i].SetSprite(selectionSprites[i * 2]);
        }
        if (main.mainMenu.selectorSkull != null)
        {
            main.mainMenu.selectorSkull.SetActive(false);
        }
    }

    protected virtual bool InputDenied(int player)
    {
        // Input is refused once the page is no longer "show", or when one controller owns the page
        // and another player pressed.
        return (status != "show" || (player != controller && controller != 0));
    }

    public virtual bool ClickAnykey()
    {
        return false;
    }

    public virtual bool ClickBack(int player)
    {
        return false;
    }

    public virtual bool ClickGamepadStart(int player)
    {
        if (InputDenied(player))
        {
            return false;
        }
        else
        {
            // The start press is passed to mainMenu.UnpauseResume, and its result becomes this
            // handler's result.
            return mainMenu.UnpauseResume();
        }
    }

    public virtual bool ClickGamepadBack(int player)
    {
        return false;
    }

    public virtual bool ClickExit(int player)
    {
        // Exit goes through ClickBack, so a subclass overriding ClickBack handles both.
        return ClickBack(player);
    }

    public virtual bool ClickStart(int player, int button)
    {
        return false;
    }

    public virtual bool ClickUp(int player)
    {
        // A single-entry list consumes nothing; otherwise the step is one whole row and wraps, so
        // width 2, length 6 and sf 1 go to (6 + 1 - 2) % 6 = 5.
        if (InputDenied(player) || menuLength == 1)
        {
            return false;
        }

        if (MoveSelection(-menuWidth))
        {
            snd.PlayMenuSound(mainMenu.selectSound, 1.0f);
            return true;
        }
        else
        {
            return false;
        }
    }

    public virtual bool ClickDown(int player)
    {
        if (InputDenied(player) || menuLength == 1)
        {
            return false;
        }

        // Moves one row down, wrapping from the last row to the first through MoveSelection.
        if (MoveSelection(menuWidth))
        {
            snd.PlayMenuSound(mainMenu.selectSound, 1.0f);
            return true;
        }
        else
        {
            return false;
        }
    }

    public virtual bool ClickLeft(int player)
    {
        // Left stops at the first column (sf % menuWidth == 0) rather than wrapping into the
        // previous row; with one column, left and right are always refused.
        if (InputDenied(player) || sf % menuWidth == 0)
        {
            return false;
        }

        if (MoveSelection(-1))
        {
            snd.PlayMenuSound(mainMenu.selectSound, 1.0f);
            return true;
        }
        else
        {
            return false;
        }
    }

    public virtual bool ClickRight(int player)
    {
        // Mirror of ClickLeft: refused in the last column.
        if (InputDenied(player) || sf % menuWidth == menuWidth - 1)
        {
            return false;
        }

        if (MoveSelection(1))
        {
            snd.PlayMenuSound(mainMenu.selectSound, 1.0f);
            return true;
        }
        else
        {
            return false;
        }
    }

    public virtual bool ClickUpRelease(int player)
    {
        return false;
    }

    public virtual bool ClickDownRelease(int player)
    {
        return false;
    }

    public virtual bool ClickLeftRelease(int player)
    {
        return false;
    }

    public virtual bool ClickRightRelease(int player)
    {
        return false;
    }

    public virtual bool ClickBackRelease(int player)
    {
        return false;
    }

    public virtual bool ClickGamepadStartRelease(int player)
    {
        return false;
    }

    public virtual bool ClickGamepadBackRelease(int player)
    {
        return false;
    }

    public virtual bool ClickExitRelease(int player)
    {
        return ClickBackRelease(player);
    }

    public virtual bool ClickStartRelease(int player, int button)
    {
        return false;
    }

    public virtual void Paused()
    {
        // focus is only stored here.
        focus = false;
    }

    public virtual void Resumed()
    {
        focus = true;
    }

    public virtual bool TouchOnButton(Touch touch, int index)
    {
        // Hit test against the entry renderer's bounds, padded by maxRes * 5 on each axis; both
        // axes must fall inside.
        if (Mathf.Abs(selectionObjects[index].renderer.bounds.center.x - touch.position.x) < selectionObjects[index].renderer.bounds.extents.x + (gfx.maxRes * 5))
        {
            if (Mathf.Abs(selectionObjects[index].renderer.bounds.center.y - touch.position.y) < selectionObjects[index].renderer.bounds.extents.y + (gfx.maxRes * 5))
            {
                return true;
            }
        }
        return false;
    }

    public virtual bool TouchBegin(Touch touch)
    {
        // A new touch is handled like a move.
        return TouchMove(touch);
    }

    public virtual bool TouchMove(Touch touch)
    {
        if (selectionObjects == null)
        {
            return false;
        }

        int inTouch = -1;
        // Entries are tested in order and the first hit wins. Passing the selected entry without a
        // hit clears touchSelect and repaints, so touch-only users lose the highlight.
        for (int i = 0; i < selectionObjects.Length; i++)
        {
            if (TouchOnButton(touch, i))
            {
                inTouch = i;
                break;
            }
            else if (sf == i)
            {
                touchSelect = false;
                UpdateList();
            }
        }

        if (inTouch == -1)
        {
            return false;
        }

        // A hit selects that entry directly, with no sound.
        touchSelect = true;
        sf = inTouch;
        UpdateList();
        return true;
    }

    public virtual bool TouchEnd(Touch touch)
    {
        // Lifting always ends touch selection first.
        if (touchSelect)
        {
            touchSelect = false;
            UpdateList();
        }

        if (selectionObjects != null)
        {
            // Lifting over the selected entry acts as a start press by player 1 with button 0; the
            // release handler is skipped if that press killed the page.
            if (TouchOnButton(touch, sf))
            {
                bool result = ClickStart(1, 0);
                if (result && status != "kill")
                {
                    ClickStartRelease(1, 0);
                }
                return result;
            }
        }

        if (outlineEnabled && menuFrames != null)
        {
            // A lift outside the box spanned by the top-left (frame 0) and bottom-right (frame 3)
            // corners, with a maxRes * 4 margin, acts as exit, except on the page whose id is
            // "PauseMenu".
            if (touch.position.x < (menuFrames[0].renderer.bounds.center.x - (gfx.maxRes * 4))
                || touch.position.y > (menuFrames[0].renderer.bounds.center.y + (gfx.maxRes * 4))
                || touch.position.x > (menuFrames[3].renderer.bounds.center.x + (gfx.maxRes * 4))
                || touch.position.y < (menuFrames[3].renderer.bounds.center.y - (gfx.maxRes * 4)))
            {
                if (menuId != "PauseMenu")
                {
                    bool result = ClickExit(1);
                    if (result && status != "kill")
                    {
                        ClickExitRelease(1);
                    }
                    return result;
                }
            }
        }
        return false;
    }

    public virtual bool TouchCancel(Touch touch)
    {
        // Cancel hides the skull explicitly, then still runs TouchEnd, so a cancel over the
        // selected entry can still trigger it.
        if (touchSelect)
        {
            touchSelect = false;
            if (mainMenu.selectorSkull != null)
            {
                main.mainMenu.selectorSkull.SetActive(false);
            }
            UpdateList();
        }
        return TouchEnd(touch);
    }

    public virtual void Swipe(float inWidth, float inHeight)
    {
        // The larger axis decides direction, and ties go horizontal; positive width means right
        // and non-negative height means up. Horizontal presses are followed by their release
        // handlers unless the page was killed.
        if (Mathf.Abs(inWidth) >= Mathf.Abs(inHeight))
        {
            if (inWidth > 0)
            {
                ClickRight(1);
                if (status != "kill")
                {
                    ClickRightRelease(1);
                }
            }
            else
            {
                ClickLeft(1);
                if (status != "kill")
                {
                    ClickLeftRelease(1);
                }
            }
        }
        else
        {
            if (inHeight >= 0)
            {
                ClickUp(1);
            }
            else
            {
                ClickDown(1);
            }
        }
    }

    public virtual bool ChangedPlayerNumber()
    {
        return false;
    }

    /// <summary>
    /// These hooks are empty by default, and subclasses override the ones they need.
    /// </summary>
    public virtual void UserSignIn(bool success)
    {
    }

    public virtual void StorageInitiated(bool success)
    {
    }

    public virtual void CompletedLoadInfo(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
    {
    }

    public virtual void CompletedLoadSlot(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
    {
    }

    public virtual void CompletedLoadHighscore(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
    {
    }

    public virtual void CompleteSaveInfo(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
    {
    }

    public virtual void CompleteSaveSlot(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
    {
    }

    public virtual void CompleteSaveHighscore(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
    {
    }

    public virtual void CompleteDeleteSlot(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
    {
    }

    public virtual void AnswerQuestion(string inCallback, bool inAnswer)
    {
    }

    public virtual void IconographyUpdated(int inPlayer)
    {
    }

    public virtual void LanguageUpdated()
    {
    }

    public virtual void GamepadChange()
    {
    }

    protected virtual void UpdateSelection(int inIndex)
    {
        // Re-renders one entry after its se text changes and recentres it with the same column
        // formula as Init; its y position and the container size stay as they were.
        int[] textSize = gfx.GetTextSize(se[inIndex], 0);
        selectionSprites[inIndex * 2] = gfx.GetTextSprite(se[inIndex], 0, textSize);
        selectionSprites[inIndex * 2 + 1] = gfx.GetTextSprite(se[inIndex], 1, textSize);

        int locX = menuSeperationWidth * (inIndex % menuWidth) - (menuSeperationWidth * (menuWidth - 1) / 2);
        selectionObjects[inIndex].SetPosX(locX - (textSize[0] / 2));

        UpdateList();
    }

    public void Resume()
    {
        mainMenu.Resume(this);
    }

    public void Replace(MenuPage replacement)
    {
        mainMenu.Replace(this, replacement);
    }

    public virtual void Kill()
    {
        // Preferences get their save check before any references are dropped.
        preferences.SaveCheck();

        // Set first so that InputDenied refuses input and callers checking for "kill" skip release
        // handlers.
        status = "kill";

        if (headline != null)
        {
            headline.Kill();
            headline = null;
        }

        clearPixels = null;

        if (selectionObjects != null)
        {
            for (int i = 0; i < selectionObjects.Length; i++)
            {
                selectionObjects[i].Kill();
            }
            selectionObjects = null;
            selectionSprites = null;
        }
        if (subheadingObjects != null)
        {
            for (int i = 0; i < subheadingObjects.Length; i++)
            {
                subheadingObjects[i].Kill();
            }
            subheadingObjects = null;
        }
        if (menuFrames != null)
        {
            for (int i = 0; i < menuFrames.Length; i++)
            {
                menuFrames[i].Kill();
            }
            menuFrames = null;
        }

        // The branch goes back to mainMenu and every reference is nulled, so methods that use them
        // no longer work on this page.
        mainMenu.ReturnBranch(content);
        preferences = null;
        mainMenu = null;
        main = null;
        gfx = null;
        snd = null;
    }

}
