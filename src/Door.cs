/*
 * Runs a breakable door that players shoot open and then kick down from the side it faces. It
 * moves through the status strings "run", "waitKick", "kill" and "killed". DoGetHurt adds up
 * damage until hits pass 60 and then switches to "waitKick". CheckHurtStandard turns a matching
 * kick into "kill", and DoFrameEvent then plays a timed smash in which RemoveRun takes the door
 * out of the hurt, aim and move lists. While the door stands its tile column carries material 3,
 * which is set back to 0 on removal, and each player placed to kick sees an interaction sign.
 */
using UnityEngine;
using System.Collections.Generic;

public class Door : Hurtable
{
    int version;
    /// <summary>
    /// Set by the constructor from version. Versions outside the switch keep "none", which has no
    /// particles entry, so such doors spawn no debris and play no hit sound.
    /// </summary>
    string doorType = "none";
    Sprite[] frames;

    protected string status;
    GameObject door;
    SpriteRenderer renderer;
    int[] hurtArray;
    /// <summary>
    /// Player whose kick broke the door; used only to pick who speaks the breaching line.
    /// </summary>
    Player playerKicked;

    Rect hiddenRect;
    bool useHiddenRect;

    /// <summary>
    /// Damage taken so far. Above 60 the door opens to "waitKick", and below that hits / 20 chooses
    /// the damage frame.
    /// </summary>
    float hits;
    /// <summary>
    /// Frames left of the hit flash. DoGetHurt sets it to 3, and DoFrameEvent restores the normal
    /// colour when it reaches 0.
    /// </summary>
    int hitInt;
    /// <summary>
    /// Side the door faces: 1 here, -1 in DoorRight. A kick only counts from a player facing the
    /// same way, and debris flies along it.
    /// </summary>
    protected int dir = 1;
    /// <summary>
    /// Frame counter of the smash in "kill"; reset by ActivateObject and capped at 73.
    /// </summary>
    protected int time = 0;
    int width;
    int shine;
    /// <summary>
    /// Current damage frame: 0 is undamaged, 3 is open and waiting for a kick.
    /// </summary>
    int frameNr;
    InteractionSign sign;
    /// <summary>
    /// Reported to the interaction system; turns false once an interaction has started a kick.
    /// </summary>
    bool interact = true;
    /// <summary>
    /// Debris ids per door type. Indexes 0 and 1 serve bullet hits and the smash, index 2 only the
    /// smash.
    /// </summary>
    readonly Dictionary<string, int[]> particles = new Dictionary<string, int[]>
    {
        {"glass", new []{2,3,4 } },
        {"wood", new []{4,7,9 } },
        {"metal", new []{11,3,4 } },
        {"gold", new []{10,3,11} },
        {"yellow", new []{18,3,18} }
    };

    public Door(Main inMain, int inX, int inY, int inVer, string inLayer = "Level") : base()
    {
        SetGeneralVars(inMain, inX, inY);
        moveVersion = "door";
        status = "run";

        version = inVer;
        string fileNr = "Door" + inVer;
        switch (version)
        {
            case 1:
            case 4:
            case 7:
            case 9:
                doorType = "glass";
                break;
            case 2:
            case 3:
            case 5:
                doorType = "metal";
                break;
            case 6:
                doorType = "gold";
                break;
            case 8:
            case 11:
                doorType = "wood";
                break;
            case 10:
                doorType = "yellow";
                break;
        }

        hits = 0;
        frames = gfx.GetLevelGfx("LevelObjects/Doors/" + fileNr);
        door = new GameObject(fileNr);
        renderer = door.AddComponent<SpriteRenderer>();
        renderer.sprite = frames[0];
        door.transform.parent = gfx.levelSprite.transform;
        door.transform.localScale = gfx.resetVector;
        door.transform.localPosition = new Vector3(x, -y);

        renderer.sortingLayerName = inLayer;

        // Hidden until ActivateObject shows it.
        door.SetActive(false);
        // Version 8 is double height, with a 128-pixel hit area instead of 64; both sizes extend 6
        // pixels below y.
        if (version != 8)
        {
            hitRect = new Rect(x, y - 64, 64, 64 + 6);
            SetHitSize(-16, 48, 48, 0, true);
        }
        else {
            hitRect = new Rect(x , y - 128, 64, 128 + 6);
            SetHitSize(-16, 48, 96, 0, true);
        }

        sign = new InteractionSign(main, x, y - 48);
        AffectMaterial(3);
    }

    /// <summary>
    /// Each player is checked separately, and the action button is only started or ended when that
    /// player's KickAim result changes, so every start is paired with one end.
    /// </summary>
    void CheckSign() {

        bool e = KickAim(os.player);
        if (sign.interactOn != e)
        {
            sign.interactOn = e;
            if (e)
            {
                os.actionButton.StartGeneralObject(this, 1);
            }
            else
            {
                os.actionButton.EndGeneralObject(1);
            }
        }

        e = KickAim(os.playerB);
        if (sign.interactOn2 != e)
        {
            sign.interactOn2 = e;
            if (e)
            {
                os.actionButton.StartGeneralObject(this, 2);
            }
            else
            {
                os.actionButton.EndGeneralObject(2);
            }
        }
    }

    /// <summary>
    /// Writes three 16-pixel rows 24 pixels right of x, at y-8, y-24 and y-40; the taller version 8
    /// also covers y-56 to y-88.
    /// </summary>
    protected virtual void AffectMaterial(int inMaterial) {
        if (version == 8)
        {
            os.SetTileMaterialFromLoc((int)x + 24, (int)y - 88, inMaterial);
            os.SetTileMaterialFromLoc((int)x + 24, (int)y - 72, inMaterial);
            os.SetTileMaterialFromLoc((int)x + 24, (int)y - 56, inMaterial);
        }
        os.SetTileMaterialFromLoc((int)x + 24, (int)y - 40, inMaterial);
        os.SetTileMaterialFromLoc((int)x + 24, (int)y - 24, inMaterial);
        os.SetTileMaterialFromLoc((int)x + 24, (int)y - 8, inMaterial);
    }

    public void SetHiddenArea(Rect inRect) {
        hiddenRect = inRect;
    }

    /// <summary>
    /// Guarded by the door object, so a second call does nothing. The tile material is reset before
    /// os is dropped, because AffectMaterial needs os. Setting "killed" makes CheckMoveObject stop
    /// blocking.
    /// </summary>
    override public void Kill()
    {
        if (door)
        {
            AffectMaterial(0);
            os.DestroyGameObject(door);
            sign.Kill();
            sign = null;
            door = null;
            frames = null;
            main = null;
            gfx = null;
            os = null;
            status = "killed";
        }
    }

    /// <summary>
    /// A door still standing resets doorBreached to 0. A non-zero hidden area is added and flagged
    /// here so that RemoveRun can remove it again.
    /// </summary>
    override public void ActivateObject()
    {
        time = 0;
        door.SetActive(true);
        os.AddCanBeHurt(this);
        os.AddAimObject(this);
        os.AddMoveObject(this);
        AffectMaterial(3);
        if (status == "run" || status == "waitKick")
        {
            os.doorBreached = 0;
        }
        if (hiddenRect != Rect.zero)
        {
            os.AddHiddenAreaX(hiddenRect);
            useHiddenRect = true;
        }
    }

    /// <summary>
    /// inHurtArray[0] and [1] are passed on as damage and direction, and [3] is the impact height
    /// for debris. Only an unopened door takes damage here; an opened one just plays its hit sound.
    /// Both spray 8 pieces of debris type 1.
    /// </summary>
    protected override void DoHurtShot(int[] inHurtArray)
    {
        if (status == "waitKick") {
            switch (doorType)
            {
                case "glass":
                    snd.PlayHitGlass(x - os.GetPlayerCenterX());
                    break;
                case "metal":
                case "gold":
                    snd.PlayHitMetal(x - os.GetPlayerCenterX());
                    break;
                case "wood":
                    snd.PlayHitWood(x - os.GetPlayerCenterX());
                    break;
            }
        }

        if (particles.ContainsKey(doorType))
        {
            if (status == "run") {
                DoGetHurt("bullet", inHurtArray[0], inHurtArray[1]);
                for (int i = 0; i < 2; i++)
                {
                    os.flyingObjects.StartDebris(particles[doorType][0], x + 8 + Random.value * 16, (float)(inHurtArray[3] + Random.Range(-4, 4)), dir * (3 - Random.value * 2), -2 + Random.value * 2, 0, 0, 480);
                }
            }

            for (int i = 0; i < 8; i++)
            {
                os.flyingObjects.StartDebris(particles[doorType][1], x + 8 + Random.value * 16, inHurtArray[3] + Random.Range(-4, 4), dir * (3 - Random.value * 2), -2 + Random.value * 2, 0, 0, 480);
            }
        }
    }

    override public void DoFrameEvent()
    {
        if (hitInt > 0)
        {
            hitInt--;
            if (hitInt == 0)
            {
                gfx.SetNormalColor(renderer);
            }
        }
        if (status == "run" || status == "waitKick")
        {
            // The glint only plays over the undamaged frame, so it never replaces a damage sprite.
            if (frameNr == 0)
            {
                AnimateShine();
            }
            // When CheckShot returns true, the rest of the frame, including the sign update, is
            // skipped.
            if (CheckShot()) {
                return;
            }
        }
        else if (status == "kill")
        {
            // The music slows linearly; for example, time 25 gives speed 0.5, and the last value
            // set is 0.02 at time 49.
            if (time < 50)
            {
                snd.SetMusicSpeed(1 - time / 50f);
            }
            if (time == 55)
            {
                switch (doorType)
                {
                    case "glass":
                        snd.PlayGameSound("GlassDoorSmash", x - os.GetPlayerCenterX(), 1);
                        break;
                    case "metal":
                    case "gold":
                        snd.PlayGameSound("MetalDoorSmash", x - os.GetPlayerCenterX(), 1);
                        break;
                    case "wood":
                        snd.PlayGameSound("WoodDoorSmash", x - os.GetPlayerCenterX(), 1);
                        break;
                }
            }

            // Swaps to the broken sprite, unregisters the door and sets doorBreached to 5. With a
            // one in two chance, the kicking player speaks a line.
            if (time == 60)
            {
                renderer.sprite = frames[4];
                keepInactive = false;
                RemoveRun();
                gfx.SetNormalColor(renderer);
                if (Random.value < 0.5f && playerKicked != null) snd.PlayPlayerLevelClip(playerKicked, "BreachingDoor");
                os.doorBreached = 5;
            }
            // Capping at 73 keeps every check below from firing again once the sequence has
            // played.
            if (time < 73) time++;
            if (time == 64)
            {
                renderer.sprite = frames[5];
            }
            if (time == 68)
            {
                renderer.sprite = frames[6];
            }
            if (version == 2 && time == 72)
            {
                renderer.sprite = null;
            }
            // This check follows the increment, so it fires in the frame where time goes from 59
            // to 60. That is one frame before the sprite swap above: the music returns to full
            // speed and the debris burst starts.
            if (time == 60)
            {
                snd.SetMusicSpeed(1);
                snd.StartMusicOnBeat();
                if (particles.ContainsKey(doorType))
                {
                    // 40 pieces of types 0 and 1 fly along dir. The second loop adds 8 of type 2
                    // along dir and 4 each of types 0 and 1 thrown back against dir.
                    for (int i = 0; i < 20; i++)
                    {
                        os.flyingObjects.StartDebris(particles[doorType][0], x + 16 + Random.value * 16, y - 8 - Random.value * 32, dir * (2 + Random.value * 3), -2 + Random.value * 2f, 0, 0, 480);
                        os.flyingObjects.StartDebris(particles[doorType][1], x + 16 + Random.value * 16, y - 8 - Random.value * 32, dir * (2 + Random.value * 3), -2 + Random.value * 2f, 0, 0, 480);
                    }
                    for (int i = 0; i < 4; i++)
                    {
                        os.flyingObjects.StartDebris(particles[doorType][2], x + 16 + Random.value * 16, y - 8 - Random.value * 32, dir * (2 + Random.value * 3), -2 + Random.value * 1, 0, 0, 480);
                        os.flyingObjects.StartDebris(particles[doorType][2], x + 16 + Random.value * 16, y - 8 - Random.value * 32, dir * (2 + Random.value * 3), -2 + Random.value * 1, 0, 0, 480);
                        os.flyingObjects.StartDebris(particles[doorType][0], x + 16 + Random.value * 16, y - 8 - Random.value * 32, dir * (-2 + Random.value * 1), -2 + Random.value * 1, 0, 0, 480);
                        os.flyingObjects.StartDebris(particles[doorType][1], x + 8 + Random.value * 16, y - 8 - Random.value * 32, dir * (-2 + Random.value * 1), -2 + Random.value * 1, 0, 0, 480);
                    }
                }
                if (version == 10)
                {
                    os.flyingObjects.StartDebrisExplosion(10, x, x + 16, y - 48, y, 2, dir, true, 1 * dir, 0.4f);
                }
            }
        }

        sign.FrameEvent();
        // KickAim only reports true while the door stands, so both signs switch off once it
        // breaks.
        CheckSign();
    }

    /// <summary>
    /// Once the door is being kicked or smashed, it counts no damage and returns false.
    /// </summary>
    protected override bool DoGetHurt(string inVer, int inDamage = 0, int inDir = 0)
    {
        if (status == "kick" || status == "kill") return false;

        hits += inDamage;
        
        // A hit of 20 or more after hits pass 50 jumps straight to 61. For example, hits 40 plus a
        // 25 hit gives 65, which becomes 61 and opens the door.
        if (inDamage > 19 && hits > 50)
        {
            hits = 61;
        }
        // The door opens only once. Later hits in "waitKick" fall to the else branch and only play
        // the sound and flash.
        if (hits > 60 && status != "waitKick")
        {
            snd.PlayGameSound("DoorOpen", x - os.GetPlayerCenterX(), 1);
            frameNr = 3;
            renderer.sprite = frames[frameNr];
            status = "waitKick";
            snd.StopWeaponLoops();
        }
        else
        {
            switch (doorType)
            {
                case "glass":
                    snd.PlayHitGlass(x - os.GetPlayerCenterX());
                    break;
                case "metal":
                case "gold":
                    snd.PlayHitMetal(x - os.GetPlayerCenterX());
                    break;
                case "wood":
                    snd.PlayHitWood(x - os.GetPlayerCenterX());
                    break;
            }
            
            if (status != "waitKick")
            {
                // For example, 45 hits gives frame 2 and 60 gives frame 3; totals above 60 open
                // the door instead.
                frameNr = (int)(hits / 20);
                renderer.sprite = frames[frameNr];
            }
            gfx.SetHitColor(renderer);
            hitInt = 3;
        }
        return true;
    }

    /// <summary>
    /// A kick counts only at exactly y - 20, within 40 pixels of x, from a player facing dir. It
    /// then starts the smash and removes the hidden area at once. Other kicks return false, and
    /// other hurt types go to the base class.
    /// </summary>
    protected override bool CheckHurtStandard(Hurt.Standard inHurt)
    {
        if (inHurt.type == "kick")
        {
            if (inHurt.y == y - 20f && Mathf.Abs(inHurt.x - x) < 40 && status != "kill")
            {
                Hurt.Melee hurt = (Hurt.Melee)inHurt;
                if (hurt.player != null)
                {
                    playerKicked = hurt.player;
                    if (hurt.player.playerDir == dir)
                    {
                        status = "kill";
                        if (hiddenRect != Rect.zero)
                        {
                            os.RemoveHiddenAreaX(hiddenRect);
                            useHiddenRect = false;
                        }
                        return true;
                    }
                }
            }
            return false;
        }
        return base.CheckHurtStandard(inHurt);
    }

    public bool KickAim(Player inPlayer)
    {
        if (inPlayer == null) return false;
        if (inPlayer.holdRemote) return false;

        return KickAim(inPlayer.playerDir, inPlayer.locX, inPlayer.locY);
    }

    /// <summary>
    /// True while the door stands and the position faces dir within 18 pixels horizontally and 10
    /// vertically of the door's origin.
    /// </summary>
    public bool KickAim(int inDir, float inX, float inY) {
        if (inDir == dir && Mathf.Abs(inX - x) < 18 && Mathf.Abs(inY - y) < 10)
        {
            if (status == "run" || status == "waitKick")
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns 5 for a kick position and 0 once the door has opened. Otherwise it returns 1 if the
    /// position is no more than 10 pixels past x in the facing direction and within 48 pixels
    /// vertically, and 0 if not.
    /// </summary>
    public override int GetAim(int inDir, float inX, float inY, bool inNotClose = false)
    {
        if (KickAim(inDir, inX, inY)) return 5;
        if (status != "run") return 0;
        if (inDir == 1 && inX > x + 10) return 0;
        if (inDir == -1 && inX < x - 10) return 0;
        if (Mathf.Abs(inY - y) > 48) return 0;
        return 1;
    }

    /// <summary>
    /// Blocks players until the smash reaches time 60. Anyone inside hitRect is pushed to its left
    /// edge when dir is 1 and to its right edge when dir is -1.
    /// </summary>
    override public void CheckMoveObject(float inTempX, float inTempY, float inX, float inY, Player inPlayer)
    {
        if (status == "killed")
        {
            return;
        }
        if (status == "kill" && time > 59)
        {
            return;
        }
        if (hitRect.Contains(new Vector2(inX, inY)))
        {
            if (dir == 1)
            {
                inPlayer.MovePlayer(hitRect.x, inY, 0, 0);
            }
            else
            {
                inPlayer.MovePlayer(hitRect.xMax, inY, 0, 0);
            }
        }
    }

    /// <summary>
    /// A 101-frame cycle: frames 7, 8 and 9 show at counts 80, 87 and 94, then frame 0 returns and
    /// the count restarts.
    /// </summary>
    void AnimateShine()
    {
        shine++;
        switch (shine)
        {
            case 80:
                renderer.sprite = frames[7];
                break;
            case 87:
                renderer.sprite = frames[8];
                break;
            case 94:
                renderer.sprite = frames[9];
                break;
            case 101:
                renderer.sprite = frames[0];
                shine = 0;
                break;
        }
    }

    /// <summary>
    /// A broken door was already unregistered at time 60, so only a standing door calls RemoveRun.
    /// </summary>
    override public void InactivateObject()
    {
        door.SetActive(false);
        if (status == "run" || status == "waitKick")
        {
            RemoveRun();
        }
    }

    /// <summary>
    /// The hidden area is removed only if this door added it.
    /// </summary>
    void RemoveRun()
    {
        os.RemoveCanBeHurt(this);
        os.RemoveAimObject(this);
        os.RemoveMoveObject(this);
        AffectMaterial(0);
        if (useHiddenRect) {
            os.RemoveHiddenAreaX(hiddenRect);
            useHiddenRect = false;
        }
    }

    public override void UpdateSigns()
    {
        sign.UpdateSignSprite();
    }

    /// <summary>
    /// Starts a kick only for a player in "play" who is placed to kick a standing door. The flag
    /// then stays false, and InteractOff reports the same value.
    /// </summary>
    public override bool Interact(int inPlayerNr)
    {
        Player p = main.game.GetPlayerFromNr(inPlayerNr);
        if (status == "run" || status == "waitKick")
        {
            if (p != null)
            {
                if (p.gameStatus == "play")
                {
                    if (KickAim(p))
                    {
                        main.game.shoot.GoShoot(p);
                        interact = false;
                    }
                }
            }
        }
        return interact;
    }

    public override bool InteractOff()
    {
        return interact;
    }
}
