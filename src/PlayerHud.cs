/*
 * Runs one player's on-screen HUD: an avatar face, health pips, a kill counter, weapon and ammo, a
 * throwable with a cooldown overlay, a score with a multiplier, and a fading portrait. StartHealth
 * builds it. It creates the health, avatar and background sprites through hud.MakeHud and calls
 * the other Start methods. For player index 1, every position is mirrored against the screen
 * width. After setup, the Show methods push game values into sprites and Counters. FrameEvent runs
 * per frame to tick flash timers, the low-health blink and the avatar expression states. hudAlpha
 * is multiplied by the portrait or weapon alpha, so each group can fade on its own. Most renderers
 * and Counters are null until the Start methods run, so Show, Flash and Fade calls must come after
 * StartHealth.
 */
using UnityEngine;

public class PlayerHud
{
    Main main;
    Game game;
    Gfx gfx;
    /// <summary>
    /// Multiplier applied to every layout offset and to sprite scale, so the layout numbers below
    /// are written in unscaled units (32 * myRes, and so on).
    /// </summary>
    int myRes;
    Hud hud;

    /// <summary>
    /// 0 lays elements out from the left edge; 1 lays them out from the right edge with negative x
    /// scale. FrameEvent compares it to revivePlayer.playerNr as playerNr + 1.
    /// </summary>
    int playerNr;

    /// <summary>
    /// Last health passed to ShowHealth; FrameEvent blinks the first pip while it equals 1.
    /// </summary>
    int health;
    GameObject skullObj;
    Counter kill;
    GameObject weaponObj;
    Counter ammo;
    GameObject throwObj;
    Counter throwAmmo;
    Counter score;
    GameObject scoreMultiplierObj;
    Counter scoreMultiplier;

    /// <summary>
    /// Avatar frame = avatarSpriteId + avatarDamageId, where avatarSpriteId is avatarPortraitId
    /// plus an expression offset. The three *Time fields count frames down in FrameEvent.
    /// </summary>
    int avatarPortraitId;
    int avatarSpriteId;
    int avatarDamageId;
    int avatarSquintTime;
    int avatarSpecialTime;
    int avatarBlinkTime;

    GameObject[] backgroundObj;
    GameObject avatarObj;
    GameObject[] healthObj;
    GameObject criticalObj;
    GameObject portraitObj;
    SpriteRenderer skullR;
    SpriteRenderer weaponR;
    SpriteRenderer scoreMultiplierR;
    SpriteRenderer throwR;
    GameObject coolDownObj;
    SpriteRenderer coolDownR;
    Sprite[] coolDownFrames;
    bool coolDownOn;
    SpriteRenderer[] backgroundR;
    SpriteRenderer avatarR;
    SpriteRenderer[] healthR;
    SpriteRenderer criticalR;
    SpriteRenderer portraitR;

    /// <summary>
    /// Flash timers are set to 5 by the FlashAdd methods and restore normal colour when they reach
    /// 0; animTime only grows and drives the 14-frame toggles.
    /// </summary>
    int killTimer;
    int scoreFlashTimer;
    int scoreMultiplierFlashTimer;
    int animTime;

    /// <summary>
    /// Own alpha of the portrait; the renderer always receives portraitAlpha * hudAlpha.
    /// </summary>
    float portraitAlpha;
    bool portraitActive;
    int portraitTime;
    Sprite healthSprite;
    Vector3 ammoPos;
    Vector3 throwAmmoPos;
    int numWidth;
    bool meleeWeapon;

    /// <summary>
    /// hudAlpha fades everything, and weaponAlpha fades only the weapon, throwable, cooldown and
    /// their counters. The two are multiplied together, never added.
    /// </summary>
    float hudAlpha = 1f;
    float weaponAlpha = 1f;

    private Color hitColor = new Color(0xea / 255f, 0xce / 255f, 0x7c / 255f, 0.9f);
    private Color pickupColor = new Color(0xba / 255f, 0xfe / 255f, 0xf3 / 255f, 0.9f);

    /// <summary>
    /// Name of the current weapon, kept so ShowAmmo can rebuild the "Pickups/" path for melee
    /// frames.
    /// </summary>
    string weapon;

    /// <summary>
    /// Leaves game unset; StartHealth, StartKills and StartWeapon fill it from main.game before
    /// FrameEvent reads it.
    /// </summary>
    public PlayerHud(Main inMain, Hud inHud, int inPlayerNr)
    {
        main = inMain;
        gfx = main.gfx;
        myRes = gfx.myRes;
        playerNr = inPlayerNr;
        hud = inHud;

        // Filled in StartHealth; FrameEvent uses element 0's active state as the HUD-visible flag.
        backgroundObj = new GameObject[3];
        backgroundR = new SpriteRenderer[3];

        coolDownObj = new GameObject();
        coolDownR = new SpriteRenderer();

        int sortLayer = SortingLayer.NameToID("GUI");

        numWidth = (6 * myRes);
    }

    public void FrameEvent()
    {
        // Portrait fading runs before the hidden-HUD check, so it still fades out while the rest
        // of the HUD is off. After portraitTime frames, alpha falls 0.1 per frame, about ten
        // frames from 1.
        if (portraitActive)
        {
            portraitTime--;
            if (portraitTime <= 0)
            {
                SetPortraitFade(portraitAlpha - 0.1f);
                if (portraitAlpha <= 0f)
                {
                    portraitActive = false;
                }
            }
        }

        // While the HUD is hidden, flash timers and the avatar freeze, so a flash begun while
        // hidden stays tinted until the HUD is shown again.
        if (backgroundObj[0].activeInHierarchy == false)
        {
            return;
        }

        if (killTimer > 0)
        {
            killTimer--;
            if (killTimer == 0)
            {
                StopKillFlash();
            }
        }

        if (scoreFlashTimer > 0)
        {
            scoreFlashTimer--;
            if (scoreFlashTimer == 0)
            {
                StopScoreFlash();
            }
        }

        if (scoreMultiplierFlashTimer > 0)
        {
            scoreMultiplierFlashTimer--;
            if (scoreMultiplierFlashTimer == 0)
            {
                StopScoreMultiplierFlash();
            }
        }

        animTime++;

        // At one health point, pip 0 shows when animTime % 14 is 7..13 and hides when it is 0..6,
        // a 7-on/7-off blink. Difficulty 3 keeps it steady.
        if (health == 1 && main.gameData.Difficulty != 3)
        {
            healthR[0].sprite = (animTime % 14) > 6 ? healthSprite : null;
        }

        // revivePlayer.playerNr is one-based here. The critical marker alternates "criticalA" and
        // "criticalB" on the same 14-frame cycle and clears when this player is not the one being
        // revived.
        if (game.revivePlayer.playerNr == playerNr + 1)
        {
            criticalR.sprite = hud.GetGfx("critical" + ((animTime % 14) > 6 ? "A" : "B"));
        }
        else
        {
            criticalR.sprite = null;
        }

        // Shooting re-arms the squint every frame, and it takes priority over everything below:
        // squint countdown, then blink, then special, then idle chances. Only one of these
        // branches runs per frame.
        if ((playerNr == 0 && game.playerOnA && game.player.goShoot) || (playerNr == 1 && game.playerOnB && game.playerB.goShoot))
        {
            SetAvatarSquint(30);
        }
        else if (avatarSquintTime > 0)
        {
            // The squint countdown only advances once shooting stops; at 0 the face returns to the
            // base frame.
            avatarSquintTime--;
            if (avatarSquintTime == 0)
            {
                avatarSpriteId = avatarPortraitId;
                UpdateAvatar();
            }
        }
        else if (avatarBlinkTime > 0)
        {
            // The blink counts down after the squint ends. Values where avatarBlinkTime % 8 == 2
            // show frame +19, and values where it is 0 show the base frame, so long counts blink
            // every 8 frames. From the idle start of 4, the steps are 3, 2 (+19), 1, then 0 ends
            // it.
            avatarBlinkTime--;
            if (avatarBlinkTime == 0)
            {
                // On ending a blink, there is a 10% chance to start a 54-frame special expression
                // (+7 or +13, evenly split).
                if (Random.value < 0.1f)
                {
                    avatarSpriteId = avatarPortraitId + ((Random.value > 0.5f) ? 7 : 13);
                    avatarSpecialTime = 54;
                }
                else
                {
                    avatarSpriteId = avatarPortraitId; //not unsquinting, too fast                
                }

                UpdateAvatar();
            }
            else if (avatarBlinkTime % 8 == 2)
            {
                avatarSpriteId = avatarPortraitId + 19;
                UpdateAvatar();
            }
            else if (avatarBlinkTime % 8 == 0)
            {
                avatarSpriteId = avatarPortraitId;
                UpdateAvatar();
            }
        }
        else if (avatarSpecialTime > 0)
        {
            // Special expression: at 47 (seven frames in) the offset rises by 3, at 7 it drops
            // back by 3, and at 0 there is a 10% chance to chain into a blink.
            avatarSpecialTime--;
            if (avatarSpecialTime == 47)
            {
                avatarSpriteId = avatarSpriteId + 3;
                UpdateAvatar();
            }
            if (avatarSpecialTime == 7)
            {
                avatarSpriteId = avatarSpriteId - 3;
                UpdateAvatar();
            }
            if (avatarSpecialTime == 0)
            {
                if (Random.value < 0.1f)
                {
                    avatarSpriteId = avatarPortraitId + 19;
                    // A blink length of 4 frames, matching the idle start below.
                    avatarBlinkTime = 1 + 3;
                }
                else
                {
                    avatarSpriteId = avatarPortraitId;
                }
                UpdateAvatar();
            }
        }
        else
        {
            // Each idle frame has a 0.5% chance to blink. Otherwise a fresh draw gives a 0.1%
            // chance of a special, so the special's real chance is 0.995 × 0.001.
            if (Random.value < 0.005f)
            {
                avatarSpriteId = avatarPortraitId + 19;
                avatarBlinkTime = 1 + 3;
                UpdateAvatar();
            }
            else if (Random.value < 0.001f)
            {
                avatarSpriteId = avatarPortraitId + ((Random.value > 0.5f) ? 7 : 13);
                avatarSpecialTime = 54;
                UpdateAvatar();
            }
        }
    }

    public void StartPortrait(int inX)
    {
        // The portrait starts at y 0; ShowPortrait sets y later from the sprite's height.
        portraitObj = hud.MakeHud("portrait", inX, 0, "p" + playerNr + "portrait");
        portraitR = portraitObj.GetComponent<SpriteRenderer>();
        // Player 1's portrait is mirrored with negative x scale, so its anchor inX sits 8 units in
        // from the right edge.
        if (playerNr == 1)
        {
            gfx.SetScaleX(portraitObj, -1 * myRes);
        }
        // Starts fully transparent so nothing shows until ShowPortrait.
        SetPortraitFade(0f);
    }

    public void ShowPortrait(Sprite inPortrait, int inTime)
    {
        portraitActive = true;
        portraitR.sprite = inPortrait;
        // Number of frames the portrait stays at full alpha before FrameEvent begins fading it.
        portraitTime = inTime;
        // y is derived from the screen height minus the sprite's height minus an 8-unit margin, so
        // taller portraits move accordingly.
        gfx.SetPosY(portraitObj, gfx.screenHeight - portraitR.bounds.size.y - (8 * myRes));
        SetPortraitFade(1f);
    }

    public void ClearPortrait()
    {
        portraitActive = false;
        portraitR.sprite = null;
        portraitTime = 0;
        SetPortraitFade(0f);
    }

    public void StartKills(int inX, int inY)
    {
        game = main.game;
        skullObj = hud.MakeHud("skull0", inX, inY, "HUD_" + playerNr + "_skull");
        skullR = skullObj.GetComponent<SpriteRenderer>();

        kill = new Counter(main, 2, 0);
        // Digits sit 9 units right of and 1 unit below the skull icon.
        kill.Attach(null, inX + 9 * myRes, inY + (1 * myRes));
        kill.cullZero = false;
    }

    public void StartScore(int inX, int inY)
    {
        score = new Counter(main, 7, 0);
        score.Attach(null, inX, inY);
        score.cullZero = false;

        // The multiplier icon sits 44 units right of the score, and its one-digit counter 6 units
        // beyond that.
        scoreMultiplierObj = hud.MakeHud("multiplier", inX + 44 * myRes, inY, "HUD_" + playerNr + "_scoreMultiplier");
        scoreMultiplierR = scoreMultiplierObj.GetComponent<SpriteRenderer>();

        scoreMultiplier = new Counter(main, 1, 0);
        scoreMultiplier.Attach(null, inX + 50 * myRes, inY);
    }

    /// <summary>
    /// Builds the bar for either side and then calls the other Start methods. The calls to
    /// StartKills, StartWeapon, StartThrow, StartPortrait and StartScore use fixed positions, from
    /// the left edge for player 0 and from screenWidth for player 1. inX and inY only place the
    /// background, avatar, pips and critical marker.
    /// </summary>
    public void StartHealth(int inX, int inY)
    {
        game = main.game;
        healthObj = new GameObject[8];
        healthR = new SpriteRenderer[healthObj.Length];
        if (playerNr == 0)
        {
            backgroundObj[0] = hud.MakeHud("background", inX, inY, "HUD_" + playerNr + "_healthbarBg0");
            backgroundObj[1] = hud.MakeHud("backgroundSide", inX + 32 * myRes, inY + 21 * myRes, "HUD_" + playerNr + "_healthbarBg1");
            backgroundObj[2] = hud.MakeHud("backgroundHealth", inX + 32 * myRes, inY + 7 * myRes, "HUD_" + playerNr + "_healthbarBg2");
            avatarObj = hud.MakeHud("avatar", inX, inY, "HUD_" + playerNr + "_avatar");

            for (int i = 0; i < healthObj.Length; i++)
            {
                // Eight pips, 8 units apart from x 32; UpdateMaxHealth later re-spaces them by max
                // HP.
                healthObj[i] = hud.MakeHud("health", inX + (32 + i * 8) * myRes, inY + 8 * myRes, "HUD_" + playerNr + "_health" + i);
                healthR[i] = healthObj[i].GetComponent<SpriteRenderer>();
            }

            criticalObj = hud.MakeHud("critical", inX + 32 * myRes, inY + 7 * myRes, "HUD_" + playerNr + "_critical");
            StartKills(79 * myRes, 5 * myRes);
            StartWeapon(74 * myRes);
            StartThrow(101 * myRes);
            StartPortrait(8 * myRes);
            StartScore(20 * myRes, 27 * myRes);
        }
        else
        {
            // Mirror of the player 0 layout: offsets are subtracted from inX, and each piece gets
            // -1 * myRes x scale.
            backgroundObj[0] = hud.MakeHud("background", inX, inY, "HUD_" + playerNr + "_healthbarBg0");
            backgroundObj[1] = hud.MakeHud("backgroundSide", inX - 32 * myRes, inY + 21 * myRes, "HUD_" + playerNr + "_healthbarBg1");
            backgroundObj[2] = hud.MakeHud("backgroundHealth", inX - 32 * myRes, inY + 7 * myRes, "HUD_" + playerNr + "_healthbarBg2");
            gfx.SetScaleX(backgroundObj[0], -1 * myRes);
            gfx.SetScaleX(backgroundObj[1], -1 * myRes);
            gfx.SetScaleX(backgroundObj[2], -1 * myRes);
            avatarObj = hud.MakeHud("avatar", inX, inY, "HUD_" + playerNr + "_avatar");
            gfx.SetScaleX(avatarObj, -1 * myRes);

            for (int i = 0; i < healthObj.Length; i++)
            {
                // Pip 0 lands 64 units left of inX and pip 7 lands 8 units left of it.
                healthObj[i] = hud.MakeHud("health", inX - (64 - i * 8) * myRes, inY + 8 * myRes, "HUD_" + playerNr + "_health" + i);
                healthR[i] = healthObj[i].GetComponent<SpriteRenderer>();
                gfx.SetScaleX(healthObj[i], -1 * myRes);
            }

            criticalObj = hud.MakeHud("critical", inX - 73 * myRes, inY + 7 * myRes, "HUD_" + playerNr + "_critical");
            StartKills(gfx.screenWidth - 99 * myRes, 5 * myRes);
            StartWeapon(gfx.screenWidth - 94 * myRes);
            StartThrow(gfx.screenWidth - 101 * myRes);
            StartPortrait(gfx.screenWidth - 8 * myRes);
            StartScore(gfx.screenWidth - 62 * myRes, 27 * myRes);
        }

        // Renderers are fetched once, after either branch, and every later colour, fade and sprite
        // call goes through them.
        avatarR = avatarObj.GetComponent<SpriteRenderer>();
        for (int i = 0; i < backgroundObj.Length; i++)
        {
            backgroundR[i] = backgroundObj[i].GetComponent<SpriteRenderer>();
        }
        criticalR = criticalObj.GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Picks the background strip, pip sprite, spacing (tileSize) and start shift (j) from the max
    /// HP, then re-positions all eight pips. Player 0's pips sit at x = (32 + j +
    /// i·tileSize)·myRes; for max 8 (tile 5, j 0) that gives 32, 37, … 67. A max HP with no case
    /// keeps tileSize 0, stacking every pip at one x.
    /// </summary>
    public void UpdateMaxHealth()
    {
        int tileSize = 0;
        int j = 0;
        int maxHp = hud.GetMaxHp();
        switch (maxHp)
        {
            case 1:
            case 3:
                backgroundR[2].sprite = hud.GetGfxFrame(153);
                healthSprite = hud.GetGfxFrame(154);
                tileSize = 13;
                j = (playerNr == 0) ? 1 : 5;
                break;
            case 5:
                backgroundR[2].sprite = null;
                healthSprite = hud.GetGfxFrame(84);
                tileSize = 8;
                break;
            case 6:
                backgroundR[2].sprite = hud.GetGfxFrame(157);
                healthSprite = hud.GetGfxFrame(159);
                tileSize = 6;
                j = 4;
                break;
            case 7:
                backgroundR[2].sprite = hud.GetGfxFrame(158);
                healthSprite = hud.GetGfxFrame(156);
                tileSize = 5;
                j = 3;
                break;
            case 8:
                backgroundR[2].sprite = hud.GetGfxFrame(155);
                healthSprite = hud.GetGfxFrame(156);
                tileSize = 5;
                j = (playerNr == 0) ? 0 : -3;
                break;
        }

        for (int i = 0; i < healthObj.Length; i++)
        {
            // Player 1's pip i sits at screenWidth − (64 − j − i·tileSize)·myRes. With max 8 (j
            // −3), pip 0 is at 67 units from the right edge and pip 7 at 32.
            gfx.SetPosX(healthObj[i], (playerNr == 0) ? (32 + j + i * tileSize) * myRes : gfx.screenWidth - (64 - j - i * tileSize) * myRes);
        }
    }

    public void StartWeapon(int inX)
    {
        game = main.game;
        // The weapon icon sits at y 20, with its ammo digits 4 units right of it and 2 units
        // higher.
        weaponObj = hud.MakeHud("bullet", inX, myRes * 20, "p" + playerNr + "weapon");
        weaponR = weaponObj.GetComponent<SpriteRenderer>();
        ammo = new Counter(main, 3, 1);
        ammo.Attach(null, inX + 4 * myRes, myRes * 18);
        ammo.cullZero = false;
    }

    public void SetCharachter(string inCharacter)
    {
        // Only these three names select an avatar block (base frames 0, 22 and 44). Any other name
        // returns early and leaves the avatar unchanged.
        if (inCharacter == "Mamba")
        {
            avatarPortraitId = 0;
        }
        else if (inCharacter == "SawJaw")
        {
            avatarPortraitId = 22;
        }
        else if (inCharacter == "MowMan")
        {
            avatarPortraitId = 44;
        }
        else
        {
            return;
        }

        // Clears squint, special and damage so the new character starts on its plain base frame.
        // Blink time is not cleared.
        avatarSquintTime = 0;
        avatarSpecialTime = 0;
        avatarDamageId = 0;
        avatarSpriteId = avatarPortraitId;
        UpdateAvatar();
    }

    public void UpdateAvatar()
    {
        // Damage 3 (zero health) ignores the current expression and always draws base + 3.
        // Otherwise the expression and damage offsets add up; for example, SawJaw squinting with
        // damage 1 gives 22 + 4 + 1 = 27.
        if (avatarDamageId == 3)
        {
            avatarR.sprite = hud.GetAvatarFrame(avatarPortraitId + avatarDamageId);
        }
        else
        {
            avatarR.sprite = hud.GetAvatarFrame(avatarSpriteId + avatarDamageId);
        }
    }

    public void SetAvatarSquint(int inTime, int inBlinktime = 0)
    {
        // Redraws only when the frame actually changes, so FrameEvent can call this every frame
        // while shooting.
        if (avatarSpriteId != avatarPortraitId + 4)
        {
            avatarSpriteId = avatarPortraitId + 4;
            UpdateAvatar();
        }
        // Squinting cancels any special expression, replaces the blink length, and can only
        // lengthen the squint, never shorten it.
        avatarSpecialTime = 0;
        avatarBlinkTime = inBlinktime;
        avatarSquintTime = Mathf.Max(avatarSquintTime, inTime);
    }

    public void StartThrow(int inX)
    {
        // Both the throwable icon and its cooldown overlay are created at 0,0 and positioned
        // below.
        throwObj = hud.MakeHud("throw", 0, 0, "p" + playerNr + "throw");
        throwR = throwObj.GetComponent<SpriteRenderer>();

        coolDownObj = hud.MakeHud("throwmask", 0, 0, "p" + playerNr + "cooldown");
        coolDownR = coolDownObj.GetComponent<SpriteRenderer>();

        int throwAmmoX;
        if (playerNr == 0)
        {
            throwAmmoX = inX + 5 * myRes;
            SetPos(throwObj, inX, 26 * myRes);
        }
        else
        {
            // On player 1's side, the ammo digits sit 16 units left of the icon instead of 5 units
            // right.
            throwAmmoX = inX - 16 * myRes;
            SetPos(throwObj, inX, 26 * myRes);
            gfx.SetScaleX(throwObj, -1 * myRes);
            gfx.SetScaleX(coolDownObj, -1 * myRes);
        }

        // SetPos negates y, so passing the negated y copies the throw icon's x and y straight onto
        // the overlay.
        SetPos(coolDownObj, throwObj.transform.position.x, -throwObj.transform.position.y);

        throwAmmo = new Counter(main, 2, 1);
        throwAmmo.Attach(null, throwAmmoX, myRes * 18);
        throwAmmo.cullZero = false;
    }

    /// <summary>
    /// Takes y as a downward distance and stores it negated, so 26 * myRes becomes localPosition.y
    /// = −26 * myRes; z is left untouched.
    /// </summary>
    private void SetPos(GameObject inG, float inX, float inY)
    {
        var bannerPos = inG.transform.localPosition;
        bannerPos.x = inX;
        bannerPos.y = -inY;
        inG.transform.localPosition = bannerPos;
    }

    public void ShowHealth(int inHealth)
    {
        // Zero or negative health forces the damage-3 frame and drops any expression back to base.
        if (inHealth <= 0)
        {
            avatarDamageId = 3;
            avatarSpriteId = avatarPortraitId;
        }
        else
        {
            // Damage offset by difficulty. On 0 and 1, health 1 gives 2, health 2–3 gives 1, and
            // health 4+ gives 0. On 2, the offset is 3 − health clamped to 0..2: 1 gives 2, 2
            // gives 1, 3+ gives 0. On 3, the offset stays 0. Other difficulty values keep the
            // previous offset.
            switch (main.gameData.Difficulty)
            {
                case 0:
                case 1:
                    if (inHealth == 1)
                    {
                        avatarDamageId = 2;
                    }
                    else if (inHealth <= 3)
                    {
                        avatarDamageId = 1;
                    }
                    else
                    {
                        avatarDamageId = 0;
                    }
                    break;
                case 2:
                    avatarDamageId = Mathf.Clamp(3 - inHealth, 0, 2);
                    break;
                case 3:
                    avatarDamageId = 0;
                    break;
            }
        }
        UpdateAvatar();

        health = inHealth;
        // Pip i shows when health > i, so health 3 fills pips 0–2 and values of 8 or more fill all
        // eight.
        for (int i = 0; i < healthObj.Length; i++)
        {
            healthR[i].sprite = (health > i) ? healthSprite : null;
        }
    }

    public void ShowKills(int inKills, int inVer = 0)
    {
        // inVer selects the skull frame (29 − inVer) and the Counter's sprite set together.
        gfx.SetSprite(skullObj, hud.GetNumberGfx(29 - inVer));
        kill.SetSprites(inVer);
        kill.SetValue(inKills);
    }

    public void HideKills()
    {
        gfx.SetSprite(skullObj, null);
        kill.Hide();
    }

    public void ShowScore(int inScore)
    {
        score.SetValue(inScore);
    }

    public void ShowScoreMultiplier(int inMultiplier)
    {
        // The multiplier shows only when the score is shown and the value exceeds 1. The value is
        // still stored while hidden, so ResetHud can read it later.
        scoreMultiplier.SetActive(score.GetActive() && inMultiplier > 1);
        scoreMultiplierObj.SetActive(scoreMultiplier.GetActive());
        scoreMultiplier.SetValue(inMultiplier);
    }

    public void ShowWeapon(string inWeapon, int inAmmo)
    {
        weapon = inWeapon;
        meleeWeapon = main.game.gameValues.GetWeaponIsMelee(inWeapon);
        // "maingun" takes its icon from the player's character; any other weapon uses frame 8 of
        // its pickup sheet.
        if (inWeapon == "maingun")
        {
            var inCharacter = (playerNr == 1) ? main.gameData.player2Character : main.gameData.player1Character;
            if (inCharacter == Character.SawJaw)
            {
                weaponR.sprite = gfx.GetEffectFrame(322);
            }
            else if (inCharacter == Character.Mamba)
            {
                weaponR.sprite = gfx.GetEffectFrame(178);
            }
            else
            {
                weaponR.sprite = gfx.GetEffectFrame(323);
            }
        }
        else
        {
            weaponR.sprite = gfx.GetLevelGfx("Pickups/" + weapon)[8];
        }

        // Runs before the layout below because, for melee weapons, ShowAmmo swaps the sprite that
        // the pivot maths reads.
        ShowAmmo(inAmmo);

        if (playerNr == 0)
        {
            if (weaponR.sprite == null)
            {
                gfx.SetPosX(backgroundObj[1], backgroundObj[0].transform.position.x + 32 * myRes);
            }
            else
            {
                // Unlimited ammo (−1) pushes the icon to x 82 instead of 74. The side background
                // then follows the sprite's left edge (x minus pixel pivot, scaled) and is clamped
                // to 30..61 units; for example, pivot 10 at x 74 gives 64, clamped to 61.
                gfx.SetPosX(weaponObj, ((inAmmo == -1) ? 82 : 74) * myRes);
                ammo.SetPosition(weaponObj.transform.position.x + 4 * myRes, ammo.y);
                gfx.SetPosX(backgroundObj[1], Mathf.Clamp(weaponObj.transform.position.x - weaponR.sprite.pivot.x * myRes, 30 * myRes, 61 * myRes));
            }
        }
        else
        {
            if (weaponR.sprite == null)
            {
                gfx.SetPosX(backgroundObj[1], gfx.screenWidth - 32 * myRes);
            }
            else
            {
                float inX;
                // Melee icons are mirrored with no ammo digits, so the side piece follows the
                // icon's pivot. Ranged icons are shifted by their pivot, and the side piece
                // follows the end of the ammo digits at 6 units per visible digit.
                if (meleeWeapon == true)
                {
                    gfx.SetPosX(weaponObj, gfx.screenWidth - 74 * myRes);
                    gfx.SetScaleX(weaponObj, -1 * myRes);
                    inX = weaponObj.transform.position.x + weaponR.sprite.pivot.x * myRes;
                }
                else
                {
                    gfx.SetPosX(weaponObj, gfx.screenWidth - 94 * myRes + weaponR.sprite.pivot.x * myRes);
                    gfx.SetScaleX(weaponObj, 1 * myRes);

                    inX = weaponObj.transform.position.x + 4 * myRes;
                    ammo.SetPosition(inX, ammo.y);

                    inX += ammo.GetActiveNumbers() * 6 * myRes;
                }

                // Clamped to between 61 and 30 units from the right edge.
                gfx.SetPosX(backgroundObj[1], Mathf.Clamp(inX, gfx.screenWidth - 61 * myRes, gfx.screenWidth - 30 * myRes));
            }
        }
    }

    public void ShowAmmo(int inAmmo)
    {
        if (meleeWeapon == true)
        {
            // After game.LimitInt with 1 and 3, melee uses pickup frame 8 + (3 − ammo): 3 gives
            // frame 8 and 1 gives frame 10. No digits are shown.
            inAmmo = game.LimitInt(inAmmo, 1, 3);
            weaponR.sprite = gfx.GetLevelGfx("Pickups/" + weapon)[8 + (3 - inAmmo)];
            ammo.Hide();
        }
        else if (inAmmo == -1)
        {
            ammo.Hide();
            ammo.SetSprite(2, hud.GetGfx("eternal"));
        }
        else
        {
            ammo.SetValue(inAmmo);
        }
    }

    public void SetThrowableGfx(Sprite inGfx)
    {
        throwR.sprite = inGfx;
    }

    public void DefaultThrowableGfx(string inThrow)
    {
        throwR.sprite = gfx.GetLevelGfx("Pickups/" + inThrow)[8];
    }

    public void SetCoolDownGfx(Sprite inGfx)
    {
        coolDownR.sprite = inGfx;
    }

    public void ShowThrowable(string inThrow, int inThrowAmmo)
    {
        // Any nonzero count, including −1, shows the pickup icon.
        if (inThrowAmmo != 0)
        {
            throwR.sprite = gfx.GetLevelGfx("Pickups/" + inThrow)[8];
        }
        else
        {
            throwR.sprite = null;
        }

        // Clears the overlay before choosing the mode, so a switched throwable never keeps a stale
        // cooldown frame.
        SetCoolDown(0f);

        ShowThrowAmmo(inThrowAmmo);
        if (inThrowAmmo == -1)
        {
            ActivateCoolDown(inThrow);
        }
        else
        {
            DeactivateCoolDown();
        }
    }

    public void ShowThrowAmmo(int inThrowAmmo)
    {
        // −1 hides only the digits and keeps the icon. Other counts below 1 hide both the digits
        // and the icon.
        if (inThrowAmmo == -1)
        {
            throwAmmo.Hide();
        }
        else if (inThrowAmmo < 1)
        {
            throwAmmo.Hide();
            throwR.sprite = null;
        }
        else
        {
            throwAmmo.SetValue(inThrowAmmo);
        }
    }

    public void ResetHud(bool inOn)
    {
        // The HideHud setting overrides any request to show.
        if (main.gameData.HideHud == true)
        {
            inOn = false;
        }
        for (int i = 0; i < backgroundObj.Length; i++)
        {
            backgroundObj[i].SetActive(inOn);
        }
        avatarObj.SetActive(inOn);
        for (int i = 0; i < healthObj.Length; i++)
        {
            healthObj[i].SetActive(inOn);
        }

        criticalObj.SetActive(inOn);
        skullObj.SetActive(inOn);
        kill.SetActive(inOn);
        ammo.SetActive(inOn);
        throwAmmo.SetActive(inOn);
        // Order matters: the multiplier reads the score's active state, and its icon reads the
        // multiplier's, so each must be set before the next. Score appears only in Arcade mode.
        score.SetActive(inOn && main.gameData.gameMode == GameMode.Arcade);
        scoreMultiplier.SetActive(score.GetActive() && scoreMultiplier.value > 1);
        scoreMultiplierObj.SetActive(scoreMultiplier.GetActive());

        weaponObj.SetActive(inOn);
        throwObj.SetActive(inOn);
        coolDownObj.SetActive(inOn);
    }

    public void FlashHurt()
    {
        // Squints for 30 frames, then blinks for a random 0–29 frames (Random.Range with ints
        // excludes 30).
        SetAvatarSquint(30, Random.Range(0, 30));
        // The hit tint has no timer; it stays until StopFlash, which FlashCritical calls.
        for (int i = 0; i < healthR.Length; i++)
        {
            gfx.SetHitColor(healthR[i]);
        }
        gfx.SetHitColor(weaponR);
        gfx.SetHitColor(throwR);
        gfx.SetHitColor(avatarR);
        for (int i = 0; i < backgroundR.Length; i++)
        {
            gfx.SetHitColor(backgroundR[i]);
        }
        gfx.SetHitColor(skullR);
        kill.SetHitColor();
        ammo.SetHitColor();
        throwAmmo.SetHitColor();
        gfx.SetHitColor(scoreMultiplierR);
        score.SetHitColor();
    }

    public void FlashAddHealth()
    {
        for (int i = 0; i < healthR.Length; i++)
        {
            gfx.SetPickupColor(healthR[i]);
        }
    }

    public void FlashAddKill()
    {
        // FrameEvent restores normal colour after 5 frames via StopKillFlash.
        killTimer = 5;
        gfx.SetPickupColor(skullR);
        kill.SetPickupColor();
    }

    public void FlashAddScore()
    {
        scoreFlashTimer = 5;
        score.SetPickupColor();
    }

    public void FlashAddMultiplier()
    {
        scoreMultiplierFlashTimer = 5;
        gfx.SetPickupColor(scoreMultiplierR);
        scoreMultiplier.SetPickupColor();
    }

    public void FlashCritical()
    {
        // Only resets colours; it clears a hurt tint left by FlashHurt.
        StopFlash();
    }

    public void StopKillFlash()
    {
        gfx.SetNormalColor(skullR);
        kill.SetNormalColor();
    }

    public void StopScoreFlash()
    {
        score.SetNormalColor();
    }

    public void StopScoreMultiplierFlash()
    {
        gfx.SetNormalColor(scoreMultiplierR);
        scoreMultiplier.SetNormalColor();
    }


    public void FlashWeapon()
    {
        gfx.SetPickupColor(weaponR);
    }

    public void FlashThrowable()
    {
        // Skipped when the weapon group is faded almost out.
        if (weaponAlpha < 0.1f)
        {
            return;
        }
        gfx.SetPickupColor(throwR);
    }

    /// <summary>
    /// Restores every renderer and Counter tinted by FlashHurt. The running FlashAdd timers are not
    /// reset, and their later Stop calls are harmless.
    /// </summary>
    public void StopFlash()
    {
        for (int i = 0; i < healthR.Length; i++)
        {
            gfx.SetNormalColor(healthR[i]);
        }
        gfx.SetNormalColor(avatarR);
        for (int i = 0; i < backgroundR.Length; i++)
        {
            gfx.SetNormalColor(backgroundR[i]);
        }
        gfx.SetNormalColor(weaponR);
        gfx.SetNormalColor(throwR);
        gfx.SetNormalColor(skullR);
        kill.SetNormalColor();
        ammo.SetNormalColor();
        throwAmmo.SetNormalColor();
        gfx.SetNormalColor(scoreMultiplierR);
        score.SetNormalColor();
    }

    /// <summary>
    /// Stores hudAlpha, then multiplies it into the portrait and weapon groups; for example, hud
    /// 0.5 with weapon 0.4 gives 0.2. The critical marker fades through gfx.SetMenuObjectFade
    /// rather than SetFade.
    /// </summary>
    public void SetHudFade(float inVal)
    {
        hudAlpha = inVal;
        SetFade(avatarR, inVal);
        for (int i = 0; i < backgroundR.Length; i++)
        {
            SetFade(backgroundR[i], inVal);
        }
        for (int i = 0; i < healthR.Length; i++)
        {
            SetFade(healthR[i], inVal);
        }
        gfx.SetMenuObjectFade(criticalObj, inVal);
        SetFade(portraitR, inVal * portraitAlpha);
        SetFade(weaponR, inVal * weaponAlpha);
        SetFade(throwR, inVal * weaponAlpha);
        SetFade(coolDownR, inVal * weaponAlpha);
        SetFade(skullR, inVal);
        SetFade(scoreMultiplierR, inVal);
        ammo.SetFade(inVal * weaponAlpha);
        throwAmmo.SetFade(inVal * weaponAlpha);
        kill.SetFade(inVal);
        score.SetFade(inVal);
        scoreMultiplier.SetFade(inVal);
    }

    /// <summary>
    /// Multiplied by hudAlpha so a portrait fade never brightens a faded HUD.
    /// </summary>
    public void SetPortraitFade(float inVal)
    {
        portraitAlpha = inVal;
        SetFade(portraitR, inVal * hudAlpha);
    }

    public void SetWeaponFade(float inVal)
    {
        // Same rule for the weapon group: the stored weaponAlpha is later reused by SetHudFade.
        weaponAlpha = inVal;
        SetFade(weaponR, inVal * hudAlpha);
        SetFade(throwR, inVal * hudAlpha);
        SetFade(coolDownR, inVal * hudAlpha);
        ammo.SetFade(inVal * hudAlpha);
        throwAmmo.SetFade(inVal * hudAlpha);
    }

    private void SetFade(SpriteRenderer sr, float inFade)
    {
        // Color is a struct, so it is copied, changed and written back. Only alpha changes, and
        // any tint RGB is kept.
        Color mColor = sr.color;
        mColor.a = inFade;
        sr.color = mColor;
    }

    private void ActivateCoolDown(string inThrow)
    {
        // Loads ten cooldown frames for the three throwables named here. Any other name keeps the
        // previous frame array.
        switch (inThrow)
        {
            case "knife":
                coolDownFrames = gfx.GetLevelGfxFrames("Pickups/knife", new int[] { 15, 16, 17, 18, 19, 20, 21, 22, 23, 24 });
                break;
            case "tomahawk":
                coolDownFrames = gfx.GetLevelGfxFrames("Pickups/tomahawk", new int[] { 20, 21, 22, 23, 24, 25, 26, 27, 28, 29 });
                break;
            case "boomerang":
                coolDownFrames = gfx.GetLevelGfxFrames("Pickups/boomerang", new int[] { 18, 19, 20, 21, 22, 23, 24, 25, 26, 27 });
                break;
        }
        // Starts empty through SetCoolDown(0), and the overlay stays hidden when HideHud is set.
        coolDownObj.SetActive(!main.gameData.HideHud);
        SetCoolDown(0f);
    }

    public void SetCoolDown(float inVal)
    {
        if (inVal < 0.02f)
        {
            coolDownR.sprite = null;
            return;
        }
        // inVal is the remaining cooldown fraction. frame = 10 − ceil(inVal·10), so 1.0 gives
        // frame 0, 0.55 gives frame 4, and 0.05 gives frame 9. Values under 0.02 blank the
        // overlay, and inputs above 1 would give a negative index.
        int frame = 10 - Mathf.CeilToInt(inVal * 10f);
        coolDownR.sprite = coolDownFrames[frame];
    }

    private void DeactivateCoolDown()
    {
        // Hides the overlay and clears its sprite so a later ResetHud shows nothing stale.
        coolDownObj.SetActive(false);
        coolDownR.sprite = null;
    }
}
