/// <summary>
/// One wanted target on the computer map: portrait, fade overlay, name, lock icon and achievement
/// bar, driven by levelState ("open", "killed" or "locked").
/// </summary>
public class ComputerLevelBounty
{
    public int camX;
    public int camY;
    public int x;
    public int y;

    Main main;
    Gfx gfx;
    UnityEngine.Transform parent;
    ComputerMap computerMap;
    BountyPortraitAnimatior animator;

    public SpriteObject sprite;
    SpriteObject fade;
    SpriteObject nameSprite;
    SpriteObject lockSprite;
    SpriteObject holdFrame;
    SpriteObject[] achievementBar;

    UnityEngine.Sprite[] photos;
    public string levelState;
    float alpha = 0.65f;
    int areaNr;
    int levelNr;
    string name;

    public ComputerLevelBounty(Main inMain, ComputerMap inComputerMap, UnityEngine.Transform inParent, int inX, int inY, int inCamX, int inCamY, UnityEngine.Sprite[] frames, int inLevelNr)
    {
        // Shifted up 24 so the stored y is the name anchor; the portrait and fade are drawn back
        // at y + 24.
        inY -= 24;
        main = inMain;
        computerMap = inComputerMap;
        gfx = main.gfx;
        x = inX;
        y = inY;
        camX = inCamX;
        camY = inCamY;
        areaNr = main.gameData.areaNr;
        levelNr = inLevelNr;
        // The sheet holds five frames per target, so target 2 uses frames 10 to 14; frames must
        // hold at least 5 * (levelNr + 1) entries.
        photos = new UnityEngine.Sprite[] { frames[levelNr * 5], frames[1 + levelNr * 5], frames[2 + levelNr * 5], frames[3 + levelNr * 5], frames[4 + levelNr * 5] };
        parent = inParent;
        sprite = new SpriteObject(main, "bounty", photos[0], x, y + 24, parent, "Menu", 20, 1f, 1f, true);
        holdFrame = new SpriteObject(main, "bountyHoldFrame", main.mainMenu.hudSprites[112], 0, 0, sprite.GetTransform(), "Menu", 21, 1f, 1f, false);
        animator = new BountyPortraitAnimatior(sprite, photos, areaNr, levelNr);
        fade = new SpriteObject(main, "bountyFade", photos[0], x, y + 24, parent, "Menu", 22, 1f, 1f, true);
        fade.renderer.color = new UnityEngine.Color(0, 0, 0, 0.65f);
        name = main.gameText.bountyName[areaNr][levelNr];
        int[] nameSize = gfx.GetSmallTextSize(name, 3, true);
        // Centres the name horizontally on x; it stays blank until Select prints into it.
        nameSprite = new SpriteObject(main, "bountyName", null, x - (nameSize[0] / 2), y + 28 + nameSize[2], parent, "Menu", 22, 1f, 1f, false);
        lockSprite = new SpriteObject(main, "bountyIcon", computerMap.GetLockSprite(), -22, -47, sprite.GetTransform(), "Menu", 22, 1f, 1f, false);
        LevelData levelData = main.gameData.areaData[areaNr].levels[levelNr];
        achievementBar = new SpriteObject[3];
        achievementBar[0] = new SpriteObject(main, "skull", computerMap.sprites[levelData.kills ? 142 : 139], -22, -72, sprite.GetTransform(), "Menu", 22, 1f, 1f, false);
        achievementBar[1] = new SpriteObject(main, "survive", computerMap.sprites[levelData.survive ? 143 : 140], 22, -72, sprite.GetTransform(), "Menu", 22, 1f, 1f, false);
        achievementBar[2] = new SpriteObject(main, "stash", computerMap.sprites[levelData.stash ? 144 : 141], 0, -72, sprite.GetTransform(), "Menu", 22, 1f, 1f, false);
        
        // The saved state is overridden below: before the area is revealed every target shows as
        // open, and after a stage is cleared the next target stays locked.
        levelState = main.gameData.GetLevelState(areaNr, levelNr);

        if (!main.gameData.GetAreaShown())
            this.levelState = "open";
        else if (main.gameData.GetMapStatus() == "stagecomplete" && levelNr == main.gameData.levelNr + 1)
            this.levelState = "locked";
        // Frame 1 is the live portrait for open targets and frame 4 the defeated one; locked
        // targets keep frame 0 and their lock icon.
        if (levelState == "open")
        {
            sprite.SetSprite(photos[1]);
            lockSprite.SetSprite(null);
            animator.SetAnim();
        }
        else if (levelState == "killed")
        {
            sprite.SetSprite(photos[4]);
            lockSprite.SetSprite(null);
        }
        fade.SetActive(true);
    }

    public void Select()
    {
        // The achievement bar shows only for defeated targets and only when gameMode is 0.
        if (this.levelState == "killed" && (int)main.gameData.gameMode == 0)
        {
            for (int i = 0; i < achievementBar.Length; i++)
            {
                achievementBar[i].SetActive(true);
            }
        }

        fade.SetActive(false);
        // Resetting alpha lets Fade bring the overlay back gradually after deselection.
        alpha = 0;
        sprite.SetActive(true);
        nameSprite.SetActive(true);
        computerMap.StartPrint(this.nameSprite, this.name, false);
    }

    public void UnSelect()
    {
        if (levelState != "locked")
        {
            if (levelState == "open")
            {
                animator.SetAnim();
            }
            else if (levelState == "killed")
            {
                sprite.SetSprite(photos[4]);
            }
        }
        for (int i = 0; i < achievementBar.Length; i++)
        {
            achievementBar[i].SetActive(false);
        }
        fade.SetActive(true);
        nameSprite.SetActive(false);
        SetHold(false);
    }

    /// <summary>
    /// Returns true once the overlay reaches 0.65, about 33 frames from zero at 0.02 per frame.
    /// </summary>
    public bool Fade()
    {
        alpha = UnityEngine.Mathf.Min(0.65f, alpha + 0.02f);
        fade.SetAlpha(alpha);

        // Exact comparison works because Min clamps alpha to the same 0.65f literal.
        if (alpha == 0.65f)
            return true;
        return false;
    }

    public void SetHold(bool inHold)
    {
        holdFrame.SetActive(inHold);
    }

    public void Animate()
    {
        // Only open targets animate; locked and killed portraits stay still.
        if (levelState == "locked" || levelState == "killed")
            return;
        if (levelState == "open")
            animator.Animate();
    }

    public void DisableFade()
    {
        fade.SetActive(false);
    }

    /// <summary>
    /// Resets to the blank frame and forces "locked" so Animate and UnSelect leave it alone until
    /// SetOpenState.
    /// </summary>
    public void SetHidden()
    {
        sprite.SetSprite(photos[0]);
        sprite.SetActive(false);
        fade.SetActive(false);
        nameSprite.SetActive(false);
        lockSprite.SetActive(false);
        for (int i = 0; i < achievementBar.Length; i++)
        {
            achievementBar[i].SetActive(false);
        }
        levelState = "locked";
    }

    public void SetOpenState()
    {
        animator.SetAnim();
        levelState = "open";
    }

    public void StartIconFlash()
    {
        gfx.SetWhiteColor(lockSprite.renderer);
    }

    public UnityEngine.Sprite[] GetPhotos()
    {
        return this.photos;
    }

    public void EndIconFlash()
    {
        gfx.SetNormalColor(lockSprite.renderer);
    }

    public void RemoveIcon()
    {
        this.EndIconFlash();
        lockSprite.SetSprite(null);
    }

    public void StartFlash()
    {
        gfx.SetHitColor(sprite.renderer);
    }
    public void EndFlash()
    {
        gfx.SetNormalColor(sprite.renderer);
    }

    public void StartShow()
    {
        lockSprite.SetActive(true);
    }

    /// <summary>
    /// Destroys every owned sprite; the object cannot be used afterwards.
    /// </summary>
    public void Kill()
    {
        animator = null;
        photos = null;
        sprite.Kill();
        sprite = null;
        nameSprite.Kill();
        nameSprite = null;
        holdFrame.Kill();
        holdFrame = null;
        fade.Kill();
        fade = null;
        for (int i = 0; i < achievementBar.Length; i++)
        {
            achievementBar[i].Kill();
            achievementBar[i] = null;
        }
        achievementBar = null;
        lockSprite.Kill();
        lockSprite = null;
        computerMap = null;
        parent = null;

    }
}
