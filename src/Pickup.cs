/*
 * Handles a collectible item (score, medkit, stash or continue, weapon, throwable, frenzy) that
 * Start spawns, that may be tossed in an arc, that settles on ground or on moving objects, and
 * that a player collects by standing over it. DoFrameEvent runs each frame: an eased sideways
 * move, the wait for a nearby player to step away, animation, scale pop and bob, then the physics
 * branch picked by the status string, where "checkpickup" also tests each live player. Collecting
 * either applies the effect at once or goes through the action button. ReturnPickup hands the
 * object back to gfx and sets isOK false, which stops later frame work.
 */
using UnityEngine;

public class Pickup : GeneralObject
{
    private Sprite[] gfxArray;
    private float speedX;
    private float speedY;

    private GameObject pickup;
    private SpriteRenderer renderer;
    
    private int animNr;
    private int animMax;
    private int animTime;
    private int animFrameTime;

    private Vector3 pickupScale;
    private Vector3 pickupPos;

    private string status;

    /// <summary>
    /// Frames to wait before DoThrow or DoThrowLoot start moving the item; one is used up per
    /// frame.
    /// </summary>
    public int throwDelay;

    // Boing
    Boing boing = new Boing(0.005f, 1f);
    /// <summary>
    /// True while the item is not registered with the game; Start registers it only then, and Clear
    /// and DoFrameEvent set it back once the item is done.
    /// </summary>
    bool isIdle = true;

    // Sizing
    float sizeVal;
    /// <summary>
    /// Its value feeds sizeVal in DoFrameEvent, which scales the sprite in from small to full size.
    /// </summary>
    Boing sizeBoing = new Boing(0.15f, 0.7f);

    // Sign
    private PickupSign pickupSign;
    private bool signOn;
    /// <summary>
    /// Reset each "checkpickup" frame, set by GetPickupClosestPlayer and passed to the sign so it
    /// can react to a nearby player.
    /// </summary>
    private bool playerClose;

    private ScoreType score;

    // constructor
    public Pickup(Main inMain)
    {
        SetGeneralVars(inMain, 0, 0);
        SetMargins(120, 120);

        // The animation advances one frame every 10 DoFrameEvent calls.
        animFrameTime = 10;
        animNr = 0;
        animTime = animFrameTime;

        pickup = new GameObject();
        pickup.name = "Pickup";

        renderer = pickup.AddComponent<SpriteRenderer>();
        renderer.sortingLayerName = "Enemies2";
        renderer.sortingOrder = 200;

        pickup.SetActive(false);

        pickupSign = new PickupSign(main);

        keepInactive = false;
    }

    // methods
    public void Clear()
    {
        isIdle = true;
        version = null;
        // Parked far outside the level so a hidden item cannot sit where it was.
        SetPos(-1000f, -1000f);
        pickup.SetActive(false);
        renderer.sprite = null;
        if (signOn)
        {
            pickupSign.InactivateObject();
            signOn = false;
        }
    }

    public override void Kill()
    {
        ReturnPickup();
    }

    public void ReturnPickup()
    {
        // Returns to gfx only once per use; a second call finds status "killed" and stops.
        if (status == "killed")
        {
            return;
        }

        gfx.ReturnPickup(this);
        status = "killed";
        // With isOK false, DoFrameEvent and EventCall do nothing more.
        isOK = false;
    }

    // Start
    string pickupStatus;
    string leaveStatus;
    int direction;
    public string version;
    private int ammo;
    int pickupHeight;
    int sizeX;
    int sizeY;

    public void Start(string inVer, float inX, float inY, ScoreType inScore = ScoreType.None, string inStatus = "", int inAmmo = 0, int inDir = 1, float inThrowPart = 1f)
    {
        os = main.game;

        x = inX;
        y = inY;
        pickupStatus = inStatus;

        isOK = true;

        playerClose = false;
        signOn = false;

        // On difficulty 3 medkits are not spawned at all; the item is discarded at once.
        if (main.gameData.Difficulty == 3)
        {
            if (inVer == "medkitfull" || inVer == "medkitmini")
            {
                Clear();
                ReturnPickup();
                return;
            }
        }

        // On difficulty 2 a full medkit becomes a mini one, except in arcade mode.
        if (main.gameData.Difficulty == 2 && inVer == "medkitfull" && main.gameData.gameMode != GameMode.Arcade)
        {
            inVer = "medkitmini";
        }

        score = inScore;
        direction = inDir;
        version = inVer;
        ammo = inAmmo;
        if (ammo > 999)
        {
            ammo = 999;
        }

        // Defaults: pickupHeight lifts the sprite above y in SetPos, and sizeX and sizeY bound the
        // collect area in IsNotClose.
        pickupHeight = 14;
        sizeX = 30;
        sizeY = 40;

        switch (inVer)
        {
            case "cluster":
            case "sentrygun":
            case "c4":
            case "grenade":
            case "shuriken":
                gfxArray = gfx.GetLevelGfxFrames("Pickups/" + inVer, new int[] { 0, 1, 2, 3, 4, 5, 6, 7 });
                break;

            case "boomerang":
            case "knife":
            case "tomahawk":
                gfxArray = gfx.GetLevelGfxFrames("Pickups/" + inVer, new int[] { 0, 1, 2, 3, 4, 5, 6, 7 });
                pickupHeight = 20;
                break;

            case "howitzer":
                gfxArray = gfx.GetLevelGfxFrames("Pickups/" + inVer, new int[] { 0, 1, 2, 3, 4, 5, 6, 7 });
                pickupHeight = 20;
                break;

            case "molotov":
                gfxArray = gfx.GetLevelGfxFrames("Pickups/molotov", new int[] { 0, 1, 2, 3, 4, 5, 6, 7 });
                pickupHeight = 22;
                break;

            case "score":
                gfxArray = gfx.GetGameGfx("Score" + score);
                break;

            case "frenzy":
                gfxArray = gfx.GetGameGfx("ScoreFrenzy");
                pickupHeight = 20;
                break;

            case "medkitfull":
                gfxArray = gfx.GetGameGfx("MedkitFull");
                sizeX = 20;
                sizeY = 30;
                break;

            case "medkitmini":
                gfxArray = gfx.GetGameGfx("MedkitMini");
                sizeX = 20;
                sizeY = 30;
                break;

            case "continue":
            case "stash":
                gfxArray = gfx.GetGameGfx("Continue");
                pickupHeight = 10;
                // ammo serves as a 1-based stash index here: ammo 3 checks stashTaken[2], and a
                // stash already taken is discarded.
                if (ammo > 0 && main.gameData.progressData.stashTaken[ammo - 1])
                {
                    Clear();
                    ReturnPickup();
                    return;
                }
                if (inVer == "stash")
                {
                    inVer = "continue";
                    // A stash is turned into a continue with ammo 16; version is brought in line
                    // at the check below.
                    ammo = 16;
                }
                break;

            case "maingun":
                gfxArray = gfx.GetLevelGfx("Pickups/uzi");
                Debug.LogError("Error instance of dropped maingun detected");
                break;

            case null:
                Debug.LogError("Error instance of null pickup detected");
                break;

            default:
                gfxArray = gfx.GetLevelGfxFrames("Pickups/" + inVer, new int[] { 0, 1, 2, 3, 4, 5, 6, 7 }) ;
                break;
        }

        // Melee weapons get height 20 whatever their case set.
        if (os.gameValues.GetWeaponIsMelee(inVer))
        {
            pickupHeight = 20;
        }

        animMax = gfxArray.Length;
        if (inVer == "continue")
        {
            // A continue loops all but its last two frames.
            animMax -= 2;
            version = inVer;
        }
        animNr = 0;

        boing.Start(24);
        sizeBoing.Start(80);

        renderer.sprite = gfxArray[0];

        pickup.transform.parent = gfx.levelSprite.transform;
        pickup.transform.localScale = gfx.resetVector;
        pickup.transform.localPosition = new Vector3(x, -y);
        pickupPos = pickup.transform.localPosition;
        pickupScale = new Vector3(1f, 1f, 1f);

        // Only non-melee weapons and throwables show the ammo sign.
        if (os.IsWeapon(version) || os.IsThrow(version))
        {
            if (!os.gameValues.GetWeaponIsMelee(version))
            {
                pickupSign.Start(ammo, 0);
                signOn = true;
            }
        }

        if (isIdle)
        {
            isIdle = false;
            os.ActivateObject(this);
        }

        pickup.SetActive(true);

        // Wait for player to leave
        status = "checkpickup";

        // A thrown item starts at scale 0 and grows back through sizeBoing.
        if (pickupStatus == "throw")
        {
            SetThrow(inThrowPart);
            pickupStatus = "";
            SetScale(0f);
        }
        else if (pickupStatus == "throwLoot")
        {
            SetThrowLoot(inThrowPart);
            pickupStatus = "";
        }
        else if (pickupStatus == "throwEmpty")
        {
            // An empty throw keeps status "throwEmpty", so it skips the player-leave wait and is
            // never collected.
            SetThrow(1f);
            status = "throwEmpty";
        }
        else
        {
            // A plain spawn enters DoThrow with no speed and falls straight down; score items are
            // kept active until they land.
            speedY = 0f;
            status = "throw";
            if (version == "score")
            {
                keepActive = true;
            }
        }

        // A player standing within 10 units when the item spawns would collect it at once. The
        // item stays hidden until that player moves away, then moves as set above.
        float tdx = Mathf.Abs(os.GetClosestPlayer(x, y, true).locX - x);
        if (tdx < 11 && status != "throwEmpty")
        {
            // leaveStatus holds the state to resume once the player steps away.
            leaveStatus = status;
            status = "waitplayerleave";
            SetScale(0);
            if (signOn)
            {
                pickupSign.HideSign();
            }
        }
    }

    public override void ActivateObject()
    {
        // Reactivation restarts the sign only for weapons.
        pickup.SetActive(true);

        if (os.IsWeapon(version))
        {
            pickupSign.Start(ammo, 0);
            signOn = true;
        }
    }

    public override void InactivateObject()
    {
        // Except for empty throws, the current version, position, score, status, ammo and
        // direction are passed to gfx.GetPickupInactive before this object is returned.
        if (status != "throwEmpty")
        {
            gfx.GetPickupInactive(version, x, y, score, pickupStatus, ammo, direction);
        }
        ReturnPickup();
    }

    // DoFrameEvent
    public override void DoFrameEvent()
    {
        if (!isOK)
        {
            isIdle = true;
            return;
        }

        // Move smooth
        if (move)
        {
            // moveEase, set up by MoveItem, gives the next x each frame until it reports done.
            x = moveEase.FrameEvent();
            SetPosX(x);
            if (moveEase.IsDone())
            {
                move = false;
                moveEase = null;
            }
        }

        // Wait player delay
        if (status == "waitplayerleave")
        {
            // While waiting, there is no animation, scaling, bob or physics, and the item stays at
            // scale 0.
            DoWaitPlayerLeave();
            return;
        }

        // Animation
        animTime--;
        if (animTime == 0)
        {
            animNr++;
            if (animNr >= animMax)
            {
                animNr = 0;
            }
            animTime = animFrameTime;
            renderer.sprite = gfxArray[animNr];
        }

        // Sizing
        sizeVal = (100f - sizeBoing.FrameEvent()) / 100;
        SetScale(sizeVal);

        // Wobbling
        float dy = boing.FrameEvent() / 10;
        SetPos(x, y + dy);

        if (signOn)
        {
            // SetPos put pickupPos.y at -(y + dy - pickupHeight), so the sign sits a further
            // pickupHeight/2 + 2 above the sprite: y 100, dy 0 and height 14 give 86 - 9 = 77.
            pickupSign.SetPos(x, -pickupPos.y - ((pickupHeight / 2) + 2));
        }

        // Physics
        if (status == "throw") 
        {
            DoThrow();
        }
        else if (status == "throwLoot")
        {
            DoThrowLoot();
        }
        else if (status == "throwEmpty")
        {
            DoThrowEmpty();
        }
        else if (status == "checkpickup")
        {
            DoCollider();

            // Cleared before the checks so it is true only when a player was near this frame.
            playerClose = false;
            if (os.playerOnA && os.player.health > 0)
            {
                CheckPickup(os.player);
            }
            if (os.playerOnB && os.playerB.health > 0)
            {
                CheckPickup(os.playerB);
            }

            if (signOn)
            {
                pickupSign.DoSign(playerClose);
            }
        }

        // A collection during this frame may have returned the item.
        if (!isOK)
        {
            isIdle = true;
        }
    }

    Rect moveRect;

    /// <summary>
    /// Moves the item along its arc: a wall hit cancels the horizontal step, and while falling,
    /// ground snaps y down to the 16-unit grid (37.5 becomes 32) and switches to "checkpickup". A
    /// moving object below also ends the throw.
    /// </summary>
    private void DoThrow()
    {
        if (throwDelay > 0)
        {
            throwDelay--;
            return;
        }

        float prevX = x;

        x += speedX;
        if (os.IsLocWall(x, y, true))
        {
            x = prevX;
        }
        y += speedY;

        if (speedY >= 0)
        {
            // hit ground
            if (os.IsLocGround((int)x, (int)y, true))
            {
                speedY = 0;
                y = (int)(y / 16) * 16;
                status = "checkpickup";
                keepActive = false;
                return;
            }
            // hit movingobjects
            else
            {
                moveRect = os.GetMoveObjectRect(x, y, 0);
                if (moveRect != os.nullRect)
                {
                    speedX = 0;
                    status = "checkpickup";
                    keepActive = false;
                    return;
                }
                else
                {
                    // A score item that falls below the last row, (maxY + 1) * 16, is credited to
                    // the closest player instead of being lost.
                    if (version == "score" && y > (os.maxY + 1) * 16)
                    {
                        PlaySound();
                        os.ScoreFromPickup(os.GetClosestPlayer(x, y, true).playerNr, score, x, y - 20);
                        Clear();
                        ReturnPickup();
                    }
                }
            }
        }
        // Gravity of 0.4 a frame is added only while the item is still in the air.
        speedY += 0.4f;
    }

    private void DoThrowEmpty()
    {
        // An empty throw just falls: from speedY -3 with 0.4 added per frame, it reaches 10 after
        // about 33 frames and is then returned.
        if (speedY >= 10)
        {
            ReturnPickup();
        }
        else
        {
            speedY += 0.4f;

            x += speedX;
            y += speedY;
        }
    }

    /// <summary>
    /// Like DoThrow but with gravity of 0.2 for a longer arc; landing zeroes speedX and leaves
    /// keepActive as it is, and there is no fall-out scoring.
    /// </summary>
    private void DoThrowLoot()
    {
        if (throwDelay > 0)
        {
            throwDelay--;
            return;
        }

        float prevX = x;

        x += speedX;
        if (os.IsLocWall(x, y, true))
        {
            x = prevX;
        }

        y += speedY;

        if (speedY >= 0)
        {
            // hit ground
            if (os.IsLocGround((int)x, (int)y, true))
            {
                speedX = 0;
                y = (int)(y / 16) * 16;
                status = "checkpickup";
                return;
            }
            // hit movingobjects
            else
            {
                moveRect = os.GetMoveObjectRect(x, y, 0);
                if (moveRect != os.nullRect)
                {
                    speedX = 0;
                    status = "checkpickup";
                    return;
                }
            }
        }

        speedY += 0.2f;
    }

    // Wait player leave
    private void DoWaitPlayerLeave()
    {
        float tdx = Mathf.Abs(os.GetClosestPlayer(x, y, true).locX - x);

        // The threshold matches the spawn test of under 11, so the item shows once the closest
        // player is more than 10 away.
        if (tdx > 10)
        {
            status = leaveStatus;
        }
    }

    // SetThrow
    public void SetThrow(float inThrowPart = 1f)
    {
        // speedX is 2.3 times direction times the part: direction -1 and part 0.5 give -1.15.
        // speedY -3 launches it upward.
        speedX = direction * 2.3f * inThrowPart;
        speedY = -3f;
        status = "throw";
    }

    public void SetThrowLoot(float inThrowPart = 1f)
    {
        speedX = direction * 2.3f * inThrowPart;
        speedY = -3f;
        status = "throwLoot";
    }

    private void PlaySound()
    {
        // The score tier picks the sound: silver or gold sets, a life clip, and bronze for
        // anything else.
        if (score == ScoreType.SilverSkull || score == ScoreType.SilverCash || score == ScoreType.SilverCircuit || score == ScoreType.SilverCoins || score == ScoreType.SilverDollar || score == ScoreType.SilverDonkey || score == ScoreType.SilverWatch)
        {
            snd.PlayPickup("silver");
        }
        else if (score == ScoreType.GoldSkull || score == ScoreType.GoldBar || score == ScoreType.GoldCircuit || score == ScoreType.GoldCoins || score == ScoreType.GoldDonkey || score == ScoreType.GoldDollar || score == ScoreType.GoldWatch || score == ScoreType.PearlNecklace)
        {
            snd.PlayPickup("gold");
        }
        else if (score == ScoreType.Life)
        {
            snd.PlayLevelEffect(snd.levelClips["Life"]);
        }
        else
        {
            snd.PlayPickup("bronze");
        }
    }

    private void PickupScore(int inPlayerNr)
    {
        os.ScoreFromPickup(inPlayerNr, score, x, y - 40);
        PlaySound();
    }

    private void PickupHealth(Player inPlayer)
    {
        inPlayer.SetFullHealth(true);
        snd.PlaySoundfx("Medkitfull", 0);
    }

    private void PickupHealthMini(Player inPlayer)
    {
        inPlayer.AddHealth(1, true);
        snd.PlaySoundfx("Medkitmini", 0);
    }

    private void PickupStash(Player inPlayer)
    {
        if (ammo > 0)
        {
            // Marks the stash as taken using the same 1-based index checked in Start.
            os.stashTaken[ammo - 1] = true;
        }

        // Each area from 0 to 3 bursts its own set of score items; other areas give none.
        switch (main.gameData.areaNr)
        {
            case 0:
                gfx.GetCashExplosion(x, y, 5, ScoreType.BronzeCash, ScoreType.SilverCash, ScoreType.SilverWatch, ScoreType.SilverCash, ScoreType.BronzeCash);
                break;
            case 1:
                gfx.GetCashExplosion(x, y, 5, ScoreType.SilverCash, ScoreType.SilverCoins, ScoreType.GoldWatch, ScoreType.SilverDonkey, ScoreType.SilverCash);
                break;
            case 2:
                gfx.GetCashExplosion(x, y, 7, ScoreType.BronzeCash, ScoreType.SilverCash, ScoreType.GoldCoins, ScoreType.GoldBar, ScoreType.GoldCoins, ScoreType.SilverCash, ScoreType.BronzeCash);
                break;
            case 3:
                gfx.GetCashExplosion(x, y, 7, ScoreType.SilverCash, ScoreType.SilverCash, ScoreType.GoldDollar, ScoreType.PearlNecklace, ScoreType.GoldDonkey, ScoreType.SilverCash, ScoreType.SilverCash);
                break;

        }

        os.stashOpen.Show(x, y, gfxArray);
        snd.PlayPickup("gold");
        inPlayer.ShowPickupContinue();
        // Talk time in seconds times 60 gives the message length in frames.
        os.showMessage.Show("ContinueCollected", (int)(snd.PlayerTalkTimeLeft() * 60));
    }

    private void PickupWeapon(Player inPlayer)
    {
        int id = os.gameValues.GetWeaponId(version);

        // The same weapon with ammo left merges counts before the swap: pickup 30 and player 50
        // give 80, capped at 999. Melee weapons other than monokatana that are already full go to
        // the action-button prompt instead.
        if (id == inPlayer.weaponId && inPlayer.weaponAmmo > 0 && os.okMove)
        {
            if (os.gameValues.GetWeaponIsMelee(version) && version != "monokatana")
            {
                if (inPlayer.weaponAmmo >= main.gameValues.GetWeaponAmmo(version))
                {
                    GetPickupClosestPlayer();
                    return;
                }
            }

            ammo = Mathf.Clamp(ammo + inPlayer.weaponAmmo, 0, 999);
            if (os.gameValues.GetWeaponIsMelee(version))
            {
                os.ShowScorePopup("Melee", x, y - 40, 1, false, null, 10000);
            }
            else
            {
                os.ShowScorePopup("Ammo", x, y - 40, 1, false, null, 10000);
            }
            DoPickup(inPlayer);
            return;
        }

        if (id == inPlayer.swapWeaponId && os.okMove)
        {
            if (os.gameValues.GetWeaponIsMelee(version) && version != "monokatana")
            {
                if (inPlayer.swapWeaponAmmo >= main.gameValues.GetWeaponAmmo(version))
                {
                    GetPickupClosestPlayer();
                    return;
                }
            }

            // A match with the swap slot tops up that slot, capped at the weapon's ammo, and uses
            // up the pickup without changing the held weapon.
            ammo = Mathf.Min(ammo + inPlayer.swapWeaponAmmo, main.gameValues.GetWeaponAmmo(version));
            inPlayer.swapWeaponAmmo = ammo;
            if (os.gameValues.GetWeaponIsMelee(version))
            {
                os.ShowScorePopup("Melee", x, y - 40, 1, false, null, 10000);
            }
            else
            {
                os.ShowScorePopup("Ammo", x, y - 40, 1, false, null, 10000);
            }
            inPlayer.ShowPickup();
            snd.PlayClaimGun(os.gameValues.GetWeaponId(version));
            ReturnPickup();
            return;
        }

        // A different weapon is never taken automatically; the player is offered it through the
        // action button.
        GetPickupClosestPlayer();
    }

    private void PickupThrow(Player inPlayer)
    {
        if (os.GetThrowId(version) == inPlayer.throwId && os.okMove)
        {
            // A matching throwable merges ammo, capped at 999; any other one is offered through
            // the action button.
            ammo = Mathf.Clamp(ammo + inPlayer.throwAmmo, 0, 999);
            os.ShowScorePopup("Ammo", x, y - 40, 1, false, null, 10000);
            DoPickup(inPlayer);
        }
        else
        {
            GetPickupClosestPlayer();
        }
    }

    private void GetPickupClosestPlayer()
    {
        // Each active, in-play player in range, as 1 or 2, is registered with the action button;
        // playerClose is set even when none was.
        if (os.playerOnA)
        {
            if (!IsNotClose(os.player))
            {
                if (os.player.InPlay())
                {
                    os.actionButton.GetPickup(this, 1);
                }
            }
        }
        if (os.playerOnB)
        {
            if (!IsNotClose(os.playerB))
            {
                if (os.playerB.InPlay())
                {
                    os.actionButton.GetPickup(this, 2);
                }
            }
        }
        playerClose = true;
    }

    /// <summary>
    /// Collect box: within sizeX sideways, no more than 20 above (40 for score, since y grows
    /// downward) and no more than sizeY below. A null player is never close.
    /// </summary>
    public bool IsNotClose(Player inPlayer)
    {
        if (inPlayer == null)
        {
            return true;
        }

        if (Mathf.Abs(inPlayer.locX - x) > sizeX)
        {
            return true;
        }

        if (version == "score")
        {
            if (inPlayer.locY - y < -40)
            {
                return true;
            }
        }
        else
        {
            if (inPlayer.locY - y < -20)
            {
                return true;
            }
        }

        if (inPlayer.locY - y > sizeY)
        {
            return true;
        }

        return false;
    }

    private void CheckPickup(Player inPlayer)
    {
        if (IsNotClose(inPlayer))
        {
            return;
        }

        if (version == "score")
        {
            PickupScore(inPlayer.playerNr);
        }
        else if (version == "medkitfull")
        {
            // Medkits stay on the ground while the player is at full health.
            if (inPlayer.health == inPlayer.startHealth)
            {
                return;
            }
            PickupHealth(inPlayer);
        }
        else if (version == "medkitmini")
        {
            if (inPlayer.health == inPlayer.startHealth)
            {
                return;
            }
            PickupHealthMini(inPlayer);
        }
        else if (version == "continue")
        {
            PickupStash(inPlayer);
        }
        else if (os.IsWeapon(version))
        {
            if (inPlayer.InPlay())
            {
                PickupWeapon(inPlayer);
            }
            // Weapons and throwables return here so the item stays until DoPickup or the swap-slot
            // path hands it back.
            return;
        }
        else if (os.IsThrow(version))
        {
            if (inPlayer.InPlay())
            {
                PickupThrow(inPlayer);
            }
            return;
        }
        else if (version == "frenzy")
        {
            main.Trace("Start Frenzy");
            os.SetBountyHurt("frenzy", 0);
            os.ActivateObject(new Frenzy(main));
        }

        // Every other version, unknown ones included, is used up by this touch.
        Clear();
        ReturnPickup();
    }

    public void DoPickup(Player inPlayer)
    {
        // Public and rechecks range, since the action button may call it after the player has
        // moved.
        if (IsNotClose(inPlayer))
        {
            return;
        }

        if (os.IsWeapon(version))
        {
            // The held item is dropped at this spot before the new one is equipped with this
            // pickup's ammo.
            os.DropCurrentWeaponForNew(inPlayer, version, x, y);
            os.SetWeapon(inPlayer, version, ammo, true);
            snd.PlayClaimGun(os.gameValues.GetWeaponId(version));
            ReturnPickup();
            return;
        }

        if (os.IsThrow(version))
        {
            os.DropCurrentThrowForNew(inPlayer, version, x, y);
            os.SetThrowable(inPlayer, version, ammo, true);
            snd.PlayClaimThrowable(os.GetThrowId(version));
            ReturnPickup();
            return;
        }
    }

    private void DoCollider()
    {
        // Gravity keeps acting after landing, so the item follows platforms that move or drop
        // away.
        speedY += 0.4f;
        y += speedY;

        // Probing 4 below finds a moving object the item rests on or has sunk into.
        moveRect = os.GetMoveObjectRect(x, y + 4, 0);

        if (moveRect != os.nullRect)
        {
            // hit left or right
            float tdx = Mathf.Abs(moveRect.x - x);
            if (Mathf.Abs(moveRect.xMax - x) < tdx)
            {
                tdx = Mathf.Abs(moveRect.xMax - x);
            }

            float tdy = Mathf.Abs(moveRect.y - y);
            if (Mathf.Abs(moveRect.yMax - y) < tdy)
            {
                tdy = Mathf.Abs(moveRect.yMax - y);
            }

            // The edge that is closer decides the push: 3 from the top but 10 from a side means
            // the item is set on top; otherwise it is eased just past the nearer side.
            if (tdx < tdy)
            {
                if (x < moveRect.x + moveRect.width / 2)
                {
                    x = os.LimitSmoothTo(2, x, moveRect.x - 1, 4, 0.2f);
                }
                else
                {
                    x = os.LimitSmoothTo(2, x, moveRect.xMax + 1, 4, 0.2f);
                }
            }
            // hit top
            else
            {
                speedY = 0;
                y = os.LimitSmoothTo(2, y, moveRect.y, 4, 0.2f);
            }
        }
        else if (os.IsLocGround((int)x, (int)y, true))
        {
            speedY = 0;
            // Standing on ground snaps y down to the 16-unit grid, as in DoThrow.
            y = (int)(y / 16) * 16;
        }
    }

    bool move;
    Easing moveEase;

    public override bool EventCall(string inVer, params float[] inVal)
    {
        if (!isOK)
        {
            return false;
        }

        // inVal[0] and inVal[1] are a revive point; an item within 20 sideways and 30 vertically
        // tries to move 30 away from it, then to the other side.
        if (inVer == "moveitemsforrevive")
        {
            if (Mathf.Abs(inVal[1] - y) < 30)
            {
                if (Mathf.Abs(inVal[0] - x) < 20)
                {
                    if (inVal[0] < x)
                    {
                        if (MoveItem(x + 30) || MoveItem(x - 30))
                        {
                            return true;
                        }
                    }

                    if (inVal[0] > x)
                    {
                        if (MoveItem(x - 30) || MoveItem(x + 30))
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    private bool MoveItem(float inToX)
    {
        // The target must have ground just below and no wall 4 above, or the item stays put.
        if (os.IsLocGround((int)inToX, (int)y + 4))
        {
            if (!os.IsLocWall(inToX, y - 4, true))
            {
                if (moveEase == null)
                {
                    moveEase = new Easing(0);
                }
                moveEase.Start(x, inToX, 30, false, false);
                move = true;
                return true;
            }
        }
        return false;
    }

    private void SetScale(float inVal)
    {
        // Alpha is 0 up to half scale and rises to 1 at full scale: scale 0.75 gives 0.5.
        float alpha = 0;
        if (inVal > 0.5f)
        {
            alpha = Mathf.Clamp((inVal - 0.5f) * 2, 0, 1);
        }
        gfx.SetAlpha(renderer, alpha);

        pickupScale.x = inVal;
        pickupScale.y = inVal;
        pickup.transform.localScale = pickupScale;
    }

    public void SetPos(float inX, float inY)
    {
        pickupPos.x = inX;
        // y is flipped for Unity and raised by pickupHeight so the sprite sits above its ground
        // point.
        pickupPos.y = -((inY - pickupHeight));
        pickup.transform.localPosition = pickupPos;
    }

    public void SetPosX(float inX)
    {
        pickupPos.x = inX;
        pickup.transform.localPosition = pickupPos;
    }
}
