/*
 * Spawns blood and oil particles and floor stains, moves weapons between the held slot, a swap
 * slot and dropped pickups, runs the level-end transitions, and tests player hit boxes, with small
 * easing and clamping helpers alongside. StartBlood and StartOil share the bloodTime timestamp, so
 * either one throttles the other. All player checks go through playerOnA/playerOnB and the player
 * and playerB fields. Player state is carried across levels and checkpoints through main.gameData.
 * StorePlayersData (run by SetCheckpoint) writes it, PreloadFetchPlayersData registers the sound
 * clips the stored items need, and FetchPlayersData equips those items and restores score and
 * kills.
 */
using System;
using UnityEngine;
 
public partial class Game : MonoBehaviour
{
    /// <summary>
    /// Launches a blood effect, 4 to 7 rounds of flying blood, and at most one wall splash found by
    /// scanning tiles to the right of the hit. inHurt and inHealth only affect the splash frame and
    /// the blood flows.
    /// </summary>
    public void StartBlood(float inX, float inY, int inDir, int inHurt, int inHealth = 1000, bool inForce = false)
    {
        // A gore setting of 0 turns off every blood path in this file (StartBlood,
        // StartSmallGroundBlood, StartGroundBlood). StartOil does not check it.
        if (gfx.gore == 0)
        {
            return;
        }

        // Time.time is in seconds. Scaling it to milliseconds lets it be compared with the 200 ms
        // window below.
        float curTime = (Time.time * 1000.0f);

        // inForce skips the window, but bloodTime is still updated below. A forced spurt therefore
        // still blocks unforced blood or oil for the next 200 ms.
        if (inForce == false)
        {
            // bloodTime is shared with StartOil. A spurt at 1000 ms rejects any blood or oil call
            // before 1200 ms.
            if (curTime - bloodTime < 200.0f)
            { // gore limiter
                return;
            }
        }

        bloodTime = curTime;

        string inFxVer = "blood1";

        // The integer Range excludes its max, so it returns 1 or 2 and each variant is picked
        // about half the time.
        if (UnityEngine.Random.Range(1, 3) == 2)
            inFxVer = "blood2";

        bool isHuman = true;
        if (isHuman)
        {
            effects.AddEffect(inFxVer, 4, inX, inY, 0.0f, 0.0f, inDir);
        }

        // This gives 4 to 7 rounds. With isHuman set to true, each round launches four particles,
        // so one hit produces 16 to 28 particles.
        int numBits = UnityEngine.Random.Range(4, 8);

        for (int i = 0; i < numBits; i++)
        {
            if (isHuman)
            {
                // These two travel along inDir at 2 to 3 speed: one with a negative vertical
                // speed, one with a non-negative one.
                flyingObjects.StartFlyingBlood(inX, inY + UnityEngine.Random.Range(-2.0f, 2.0f), inDir * UnityEngine.Random.Range(2.0f, 3.0f), -UnityEngine.Random.Range(0.1f, 2.0f), 188, 193);
                flyingObjects.StartFlyingBlood(inX, inY + UnityEngine.Random.Range(-2.0f, 2.0f), inDir * UnityEngine.Random.Range(2.0f, 3.0f), UnityEngine.Random.Range(0.0f, 1.0f), 188, 193);
            }

            // Negating inDir sends these two the opposite way from the hit direction.
            flyingObjects.StartFlyingBlood(inX, inY + UnityEngine.Random.Range(-2.0f, 2.0f), -inDir * UnityEngine.Random.Range(1.0f, 2.0f), -UnityEngine.Random.Range(0.0f, 1.0f), 188, 193);
            flyingObjects.StartFlyingBlood(inX, inY + UnityEngine.Random.Range(-2.0f, 2.0f), -inDir * UnityEngine.Random.Range(2.0f, 3.0f), -UnityEngine.Random.Range(0.1f, 1.0f), 188, 193);

        }

        // Despite the names, jStart is the tile column and jEnd is the tile row. The cast applies
        // before the division: with tileSize 16, inX 100.7 gives column 6.
        int jStart = (int)inX / tileSize;
        int jEnd = (int)inY / tileSize;

        // Checks columns 1 to 7 to the right of the hit on the same row, whatever inDir is. The
        // return below stops at the first matching tile, so at most one splash is made.
        for (int i = 1; i < 8; i++)
        {
            int tileId = GetTileMaterial(jStart + i, jEnd);
            // Materials 0, 1 and 3 are passed over, and so is any material the next test does not
            // list; the scan then moves on to the next column.
            if (tileId <= 1 || tileId == 3)
            {
                // Do nothing
            }
            else if (tileId == 4 || tileId == 5 || tileId == 6 || tileId > 29 && tileId < 39)
            {
                // && binds tighter than || above, so the test reads as 4, 5, 6, or 30 through 38.
                // Hits of 20 or less pick one of four frames starting here; harder hits pick one
                // of the first two.
                int gfxId = 467;
                if (inHurt <= 20)
                    gfxId += UnityEngine.Random.Range(0, 4);
                else
                    gfxId += UnityEngine.Random.Range(0, 2);
                // Places the splash inside the matched column with random jitter. With tileSize 16
                // and column 7: 112 - 8 + (0..15) + 2 gives x from 106 to 121.
                int x = ((jStart + i) * tileSize) - (tileSize / 2) + UnityEngine.Random.Range(0, tileSize) + 2;
                int y = jEnd * tileSize - (tileSize / 2) + UnityEngine.Random.Range(0, tileSize);

                // When the tile above is a different material, the splash is moved 16 down.
                // Otherwise, when the tile below differs, it is moved 8 up.
                if (GetTileMaterial(jStart + i, jEnd - 1) != tileId)
                    y += 16;
                else if (GetTileMaterial(jStart + i, jEnd + 1) != tileId)
                    y -= 8;

                flyingObjects.StartBloodSplash(gfx.GetEffectFrame(gfxId), x, y, i);

                bool limitBlood = false;
                // Material 2 diagonally below and to the left narrows the flow's vertical offset
                // from -6..8 to -6..-5.
                if (GetTileMaterial(jStart + i - 1, jEnd + 1) == 2)
                {
                    limitBlood = true;
                }

                // Flows appear only on a killing hit (inHurt at least inHealth) or a hit above 40.
                // With the default inHealth of 1000, only the second test normally applies.
                if (inHurt >= inHealth || inHurt > 40)
                {
                    int numParts = UnityEngine.Random.Range(1, 5);
                    for (int j = 0; j < numParts; j++)
                    {
                        // The last argument staggers each part. For example, i = 3, j = 2 and a
                        // random 12 give 3 + 24 = 27.
                        flyingObjects.StartBloodFlow(x + UnityEngine.Random.Range(-6, 6), y + UnityEngine.Random.Range(-6, limitBlood ? -4 : 9), i, i + (j * UnityEngine.Random.Range(10, 15)));
                    }
                }
                return;
            }
        }
    }

    /// <summary>
    /// Draws a short stain of 4 to 7 pixels in direction inDir, and only where the stain's end sits
    /// on ground with open space 4 pixels above.
    /// </summary>
    public void StartSmallGroundBlood(float inX, float inY, int inDir)
    {

        if (gfx.gore == 0)
        {
            return;
        }

        // Nothing is drawn when the tile 8 pixels below the point reports movement.
        if (GetTileMoving(inX, inY + 8.0f) != 0)
        {
            return;
        }

        int len = UnityEngine.Random.Range(4, 8);

        // Probes the stain's far end, len * inDir from inX: ground 4 below and no ground 4 above
        // means a floor surface is there.
        if (IsLocGround((int)inX + (len * inDir), (int)inY + 4, false) && !IsLocGround((int)inX + (len * inDir), (int)inY - 4, false))
        {
            flyingObjects.StartSmallBloodLine(inX, inY, len, inDir);
        }
    }


    /// <summary>
    /// Draws a horizontal stain on each side of the point, 20, 14 or 8 long, picking the longest
    /// reach that ends on a floor surface, and adds random vertical drips.
    /// </summary>
    public void StartGroundBlood(float inX, float inY)
    {

        if (gfx.gore == 0)
        {
            return;
        }

        if (GetTileMoving(inX, inY + 8.0f) != 0)
        {
            return;
        }

        int len = 0;

        // The else-if chain takes the first length that fits, so 20 wins over 14 and 14 over 8. If
        // none fits, len stays 0 and nothing is drawn on this side.
        if (IsLocGround((int)inX + 20, (int)inY + 4, false) && !IsLocGround((int)inX + 20, (int)inY - 4, false))
        {
            len = 20;
        }
        else if (IsLocGround((int)inX + 14, (int)inY + 4, false) && !IsLocGround((int)inX + 14, (int)inY - 4, false))
        {
            len = 14;
        }
        else if (IsLocGround((int)inX + 8, (int)inY + 4, false) && !IsLocGround((int)inX + 8, (int)inY - 4, false))
        {
            len = 8;
        }

        if (len > 0)
        {
            flyingObjects.StartBloodLine("hline", inX, inY, 6, len, 1);
        }

        // A full-length right stain gets an extra long drip 12 to 16 pixels right of inX about
        // half the time.
        if (len == 20 && GetRandomNumber() > 0.5f)
        {
            flyingObjects.StartBloodLine("vline", inX + UnityEngine.Random.Range(12, 17), inY, UnityEngine.Random.Range(140, 180), UnityEngine.Random.Range(2, 8), 1);
        }

        // len above 8 means 14 or 20. On the right side this drip is always added; the left side
        // adds a 0.3 random gate.
        if (len > 8)
        {
            flyingObjects.StartBloodLine("vline", inX + UnityEngine.Random.Range(0, 9), inY, UnityEngine.Random.Range(70, 120), UnityEngine.Random.Range(2, 8), 1);
        }

        // Resets len so the left-hand probes start fresh, independent of the right side's result.
        len = 0;

        if (IsLocGround((int)inX - 20, (int)inY + 4, false) && !IsLocGround((int)inX - 20, (int)inY - 4, false))
        {
            len = 20;
        }
        else if (IsLocGround((int)inX - 14, (int)inY + 4, false) && !IsLocGround((int)inX - 14, (int)inY - 4, false))
        {
            len = 14;
        }
        else if (IsLocGround((int)inX - 8, (int)inY + 4, false) && !IsLocGround((int)inX - 8, (int)inY - 4, false))
        {
            len = 8;
        }

        if (len > 0)
        {
            flyingObjects.StartBloodLine("hline", inX, inY, 10, len, -1);
        }

        if (len == 20 && GetRandomNumber() > 0.5f)
        {
            flyingObjects.StartBloodLine("vline", inX + UnityEngine.Random.Range(-16, -11), inY, UnityEngine.Random.Range(140, 180), UnityEngine.Random.Range(2, 8), 1);
        }

        if (len > 8 && GetRandomNumber() > 0.3f)
        {
            // Range(-9, -3) yields -9 to -4, and subtracting it puts this drip 4 to 9 pixels right
            // of inX.
            flyingObjects.StartBloodLine("vline", inX - UnityEngine.Random.Range(-9, -3), inY, UnityEngine.Random.Range(70, 120), UnityEngine.Random.Range(2, 8), 1);
        }
    }

    /// <summary>
    /// Same particle pattern as StartBlood, but with oil effects and frames 444 to 449. It skips
    /// the gore check and the wall splash, and always obeys the shared 200 ms window, having no
    /// force flag.
    /// </summary>
    public void StartOil(float inX, float inY, int inDir)
    {
        float curTime = (Time.time * 1000.0f);

        if (curTime - bloodTime < 200.0f)
        { // gore limiter
            return;
        }

        bloodTime = curTime;

        // Both flags are fixed to true, so the effect always plays and each round launches four
        // particles.
        bool isMechanical = true;
        bool isHuman = true;

        if (isMechanical)
        {
            effects.AddEffect(UnityEngine.Random.value < 0.5f ? "oil1" : "oil2", 4, inX, inY, 0.0f, 0.0f, inDir);
        }

        int numBits = UnityEngine.Random.Range(4, 8);

        for (int i = 0; i < numBits; i++)
        {
            if (isHuman)
            {
                flyingObjects.StartFlyingBlood(inX, inY + UnityEngine.Random.Range(-2.0f, 2.0f), inDir * UnityEngine.Random.Range(2.0f, 3.0f), -UnityEngine.Random.Range(0.1f, 2.0f), 444, 449);
                flyingObjects.StartFlyingBlood(inX, inY + UnityEngine.Random.Range(-2.0f, 2.0f), inDir * UnityEngine.Random.Range(2.0f, 3.0f), UnityEngine.Random.Range(0.0f, 1.0f), 444, 449);
            }

            flyingObjects.StartFlyingBlood(inX, inY + UnityEngine.Random.Range(-2.0f, 2.0f), -inDir * UnityEngine.Random.Range(1.0f, 2.0f), -UnityEngine.Random.Range(0.0f, 1.0f), 444, 449);
            flyingObjects.StartFlyingBlood(inX, inY + UnityEngine.Random.Range(-2.0f, 2.0f), -inDir * UnityEngine.Random.Range(2.0f, 3.0f), -UnityEngine.Random.Range(0.1f, 1.0f), 444, 449);

        }


    }


    /// <summary>
    /// Toggles between the main gun (weaponId 0) and the weapon held in the swap slot. A dead
    /// player, or a weapon with no ammo, leaves everything unchanged.
    /// </summary>
    public void SwapCurrentWeaponForMain(Player inPlayer)
    {

        if (inPlayer.health < 1)
        {
            return;
        }

        if (inPlayer.weaponId == 0)
        {
            // The swap slot counts as filled only when both its id and its ammo are positive.
            // EndSwapWeapon resets both to 0.
            if (inPlayer.swapWeaponAmmo > 0 && inPlayer.swapWeaponId > 0)
            {
                string heldName = gameValues.GetWeaponName(inPlayer.swapWeaponId);
                SetWeapon(inPlayer, heldName, inPlayer.swapWeaponAmmo, false);
                snd.PlayClaimGun(inPlayer.swapWeaponId, inPlayer.character.ToString());
                // This runs after SetWeapon has read the slot's id and ammo. Clearing the slot
                // stops the same weapon from being pulled out twice.
                EndSwapWeapon(inPlayer);
            }
        }
        else
        {
            if (inPlayer.weaponAmmo > 0)
            {
                // The current id and ammo are stashed before SetWeapon overwrites them with the
                // main gun and its -1 ammo.
                SetSwapWeapon(inPlayer, inPlayer.weaponId, inPlayer.weaponAmmo);
                SetWeapon(inPlayer, "maingun", -1, false);
                snd.PlayClaimGun(0, inPlayer.character.ToString());
            }
        }
    }

    /// <summary>
    /// Zeroing id and ammo is the empty state that the swap, drop and store paths test for. It also
    /// removes the swap sprite from the avatar.
    /// </summary>
    public void EndSwapWeapon(Player inPlayer)
    {
        inPlayer.swapWeaponId = 0;
        inPlayer.swapWeaponAmmo = 0;
        inPlayer.avatar.EndSwapWeapon();
    }


    /// <summary>
    /// Shows two consecutive frames from the weapon's pickup sheet, startFrame and startFrame + 1,
    /// at the weapon's own sorting order.
    /// </summary>
    private void SetSwapWeapon(Player inPlayer, int inSwapId, int inSwapAmmo)
    {
        inPlayer.swapWeaponId = inSwapId;
        inPlayer.swapWeaponAmmo = inSwapAmmo;
        string weaponName = gameValues.GetWeaponName(inSwapId);
        int startFrame = gameValues.GetSwapWeaponStartFrame(weaponName);
        int order = gameValues.GetSwapWeaponSortingOrder(weaponName);
        Sprite[] frames = gfx.GetLevelGfxFrames("Pickups/" + weaponName, new int[] { startFrame, startFrame + 1 });
        inPlayer.avatar.StartSwapWeapon(frames, order);
    }

    /// <summary>
    /// While the main gun is held, this throws out the swap weapon if there is one, and otherwise
    /// the throwable. Any other gun is thrown out and the main gun is equipped.
    /// </summary>
    public void DropCurrentWeaponForMain(Player inPlayer)
    {
        if (inPlayer.health < 1)
        { // no dying machine gunning!
            return;
        }

        float dropLocY = inPlayer.locY;
			
        if (inPlayer.weaponId == 0)
        {
            if (inPlayer.swapWeaponAmmo > 0 && inPlayer.swapWeaponId > 0)
            {
                string id = gameValues.GetWeaponName(inPlayer.swapWeaponId);
                // The pickup keeps the swap slot's remaining ammo and is thrown opposite to
                // playerDir.
                gfx.GetPickup(id, inPlayer.locX, dropLocY, ScoreType.None, "throw", inPlayer.swapWeaponAmmo, -inPlayer.playerDir);
                EndSwapWeapon(inPlayer);
            }
            else
            {
                DropCurrentThrow(inPlayer);
            }
        }
        else
        {
            string id = gameValues.GetWeaponName(inPlayer.weaponId);
            // A gun with ammo is thrown as a live pickup. An empty or unnamed gun takes the else
            // path, which spawns a "throwEmpty" pickup only if the name exists and always resets
            // reloading.
            if (inPlayer.weaponAmmo > 0 && id != null)
            {
                gfx.GetPickup(id, inPlayer.locX, dropLocY, ScoreType.None, "throw", inPlayer.weaponAmmo, -inPlayer.playerDir);
                snd.PlayGameSound("DropWeapon");
            }
            else
            {
                if (id != null)
                {
                    gfx.GetPickup(id, inPlayer.locX, inPlayer.locY, ScoreType.None, "throwEmpty", inPlayer.weaponAmmo, -inPlayer.playerDir);
                    snd.PlayGameSound("DropWeapon");
                }
                inPlayer.SetReloading(0);
            }
            // This path passes true as SetWeapon's last argument, while the swap paths pass false.
            SetWeapon(inPlayer, "maingun", -1, true);
            snd.PlayClaimGun(0, inPlayer.character.ToString());
        }


    }



    /// <summary>
    /// Makes room for picking up weapon inVer by dropping the current gun. The main gun is never
    /// dropped: a filled swap slot is promoted to the held weapon first, and an empty one means
    /// nothing is dropped.
    /// </summary>
    public void DropCurrentWeaponForNew(Player inPlayer, string inVer, float inX, float inY)
    {
        // Drop current gun (never if holding the 'maingun')

        int newWeaponId = gameValues.GetWeaponId(inVer);

        if (inPlayer.weaponId == 0)
        {
            if (inPlayer.swapWeaponAmmo > 0 && inPlayer.swapWeaponId > 0)
            {
                // Picking up the same weapon as the swap slot returns early and leaves the slot
                // intact. The exceptions are ids 24 and 25, and melee weapons whose ammo is
                // already at least the weapon's ammo value.
                if (inPlayer.swapWeaponId == newWeaponId)
                {
                    if (!gameValues.GetWeaponIsMelee(inVer) || inPlayer.swapWeaponAmmo < gameValues.GetWeaponAmmo(inVer))
                    {
                        if (newWeaponId != 24 && newWeaponId != 25)
                        {
                            return;
                        }
                    }
                }
                // The ids are written directly rather than through SetWeapon, so the promoted
                // weapon is dropped by the code below.
                inPlayer.weaponId = inPlayer.swapWeaponId;
                inPlayer.weaponAmmo = inPlayer.swapWeaponAmmo;
                EndSwapWeapon(inPlayer);

            }
            else
            {
                return;
            }
        }

        // The same-weapon rule applied to the held gun. For example, holding non-melee id 7 and
        // touching another id 7 returns with nothing dropped.
        if (inPlayer.weaponId == newWeaponId)
        {
            if (!gameValues.GetWeaponIsMelee(inVer) || inPlayer.weaponAmmo < gameValues.GetWeaponAmmo(inVer))
            {
                if (newWeaponId != 24 && newWeaponId != 25)
                {
                    return;
                }
            }
        }

        string id = gameValues.GetWeaponName(inPlayer.weaponId);
        if (inPlayer.weaponAmmo > 0 && id != null)
        {
            float dropLocY = inY;
            // Drops at the larger of the pickup's y and the player's y.
            if (inPlayer.locY > dropLocY)
                dropLocY = inPlayer.locY;
            // Only the pickup is spawned here. weaponId and weaponAmmo are left as they are.
            gfx.GetPickup(id, inPlayer.locX, dropLocY, ScoreType.None, "throw", inPlayer.weaponAmmo, -inPlayer.playerDir);
        }
        else
        {
            if (id != null)
                gfx.GetPickup(id, inPlayer.locX, inPlayer.locY, ScoreType.None, "throwEmpty", inPlayer.weaponAmmo, -inPlayer.playerDir);
            inPlayer.SetReloading(0);
        }


    }

    /// <summary>
    /// Makes room for a new throwable by spawning a pickup for the current one, if it has ammo.
    /// Unlike DropCurrentThrow, it plays no sound and does not reset to the main throwable.
    /// </summary>
    public void DropCurrentThrowForNew(Player inPlayer, string inVer, float inX, float inY)
    {
        // Drop current throw

        int newId = GetThrowId(inVer);
        // A throwId below 1 means nothing is held. A matching id means the same throwable, so
        // nothing is dropped.
        if (inPlayer.throwId < 1)
        {
            return;
        }

        if (inPlayer.throwId == newId)
        {
            return;
        }

        // A held remote is fired before the throwable is dropped.
        if (inPlayer.holdRemote)
        {
            inPlayer.TriggerRemote(true);
        }

        if (inPlayer.throwAmmo > 0)
        {
            string id = GetThrowName(inPlayer.throwId);
            if (id != null)
                gfx.GetPickup(id, inPlayer.locX, inPlayer.locY, ScoreType.None, "throw", inPlayer.throwAmmo, -inPlayer.playerDir);
        }
    }


    /// <summary>
    /// Drops the held throwable as a pickup and goes back to the main throwable.
    /// </summary>
    public void DropCurrentThrow(Player inPlayer)
    {
        if (inPlayer.throwId < 1)
        { // holding nothing
            return;
        }
        // An ammo of -1 marks the main throwable, which is never dropped.
        if (inPlayer.throwAmmo == -1)
        {  // holding main throw
            return;
        }
        if (inPlayer.health < 1)
        {
            return;
        }
        if (inPlayer.holdRemote)
        {
            inPlayer.TriggerRemote(true);
        }

        // The sound plays even when ammo is 0 and no pickup is spawned.
        snd.PlayGameSound("DropWeapon");

        if (inPlayer.throwAmmo > 0)
        {
            string id = GetThrowName(inPlayer.throwId);
            if (id != null)
                gfx.GetPickup(id, inPlayer.locX, inPlayer.locY, ScoreType.None, "throw", inPlayer.throwAmmo, -inPlayer.playerDir);
        }

        inPlayer.SetMainThrowable();

    }

    /// <summary>
    /// Ends the level, unless the game is already over or frozen; in that case it only freezes and
    /// resets the timer.
    /// </summary>
    public void StartLevelDone()
    {
        if (gameStatus == "gameover" || gameStatus == "gamefreeze")
        {
            gameStatus = "gamefreeze";
            time = 0;
            return;
        }

        // Status and timer change first; then weapon loops stop, the menu opens the level-complete
        // screen, and active objects receive "leveldone".
        gameStatus = "levelDone";
        time = 0;

        snd.StopWeaponLoops();

        main.mainMenu.StartLevelComplete();

        EventCallActiveObjects("leveldone");

    }

    /// <summary>
    /// Same notifications as StartLevelDone, but gameStatus and time are left unchanged.
    /// </summary>
    public void StartGameDone()
    {
        snd.StopWeaponLoops();

        main.mainMenu.StartLevelComplete();

        EventCallActiveObjects("leveldone");
    }


    /// <summary>
    /// Restarts through ResetGame with "areacomplete" or "levelcomplete".
    /// </summary>
    public void ContinueLevelComplete(bool inAreaComplete)
    {
        ResetGame(inAreaComplete ? "areacomplete" : "levelcomplete");

    }

    public void SetPauseObject(GeneralObject o)
    {
        pauseObject = o;
    }

    public void ClearPauseObject()
    {
        pauseObject = null;
    }

    /// <summary>
    /// The returned id is the checkpoint's index in checkpointList: the first is 0, and registering
    /// the same object again gives a new index.
    /// </summary>
    public int AddCheckpoint(GeneralObject inCheckpoint)
    {
        checkpointList.Add(inCheckpoint);
        return checkpointList.Count - 1;
    }

    /// <summary>
    /// Saves player state as checkpoint data, bumps the level's "checkpoint" persistent int, resets
    /// the death and time counters, and clears both players' swap and bomb histories. Any later
    /// fetch therefore restores this point.
    /// </summary>
    public void SetCheckpoint(int inId, bool inStoreItems = true, bool inAtBounty = false)
    {
        StorePlayersData(true, inStoreItems);

        AddLevelPersistentInt("checkpoint", 1);
        continueDeaths = 0;
        continueTime = 0;   // How long a player has been playing from checkpoint
        checkpointId = inId;
        atBounty = inAtBounty;

        ResetScoreCounter();

        playerSwapHistory[0].Clear();
        playerSwapHistory[1].Clear();
        playerBombHistory[0].Clear();
        playerBombHistory[1].Clear();
    }

    /// <summary>
    /// Ids that were never set return 1.0.
    /// </summary>
    public float GetBountyHurt(string inId)
    {
        if (bountyHurt.ContainsKey(inId))
        {
            return bountyHurt[inId];
        }
        else
        {
            return 1.0f;
        }
    }

    /// <summary>
    /// Inserts the id or overwrites it, so duplicate ids never throw.
    /// </summary>
    public void SetBountyHurt(string inId, float inVal)
    {
        if (bountyHurt.ContainsKey(inId))
        {
            bountyHurt[inId] = inVal;
        }
        else
        {
            bountyHurt.Add(inId, inVal);
        }
    }

    /// <summary>
    /// Returns false for any input.
    /// </summary>
    public bool CheckCeaseFire(float inVal = 0.0f)
    {
        return false;
    }

    public void TryStartVictoryAnim()
    {
        if (playerOnA == true)
        {
            player.TryStartVictoryAnim();
        }
        if (playerOnB == true)
        {
            playerB.TryStartVictoryAnim();
        }
    }


    /// <summary>
    /// Moves 1/steps of the remaining distance and snaps to toVal within inExact. From 0 toward 10
    /// with steps 4: 2.5, then 4.375, and so on, snapping once within 0.2. A steps of 1 jumps
    /// straight to toVal.
    /// </summary>
    public float SmoothTo(float fromVal, float toVal, float steps, float inExact = 0.2f)
    {

        fromVal = fromVal + ((toVal - fromVal) / steps);

        if (Mathf.Abs(fromVal - toVal) < inExact)
        {
            fromVal = toVal;
        }
        return fromVal;
    }


    /// <summary>
    /// Like SmoothTo, but each step is clamped to plus or minus inLimit. From 0 toward 10 with
    /// steps 4 and limit 1, the 2.5 step becomes 1.
    /// </summary>
    public float LimitSmoothTo(float inLimit, float fromVal, float toVal, float steps, float inExact = 0.2f)
    {

        fromVal = fromVal + LimitVal((toVal - fromVal) / steps, -inLimit, inLimit);

        if (Mathf.Abs(fromVal - toVal) < inExact)
        {
            fromVal = toVal;
        }
        return fromVal;
    }

    public int LimitInt(int inVal, int minVal, int maxVal)
    {

        // The min test runs first, so values are clamped into [minVal, maxVal] when minVal is at
        // most maxVal.
        if (inVal < minVal)
        {
            return minVal;
        }

        if (inVal > maxVal)
        {
            return maxVal;
        }

        return inVal;
    }

    public float LimitVal(float inVal, float minVal, float maxVal)
    {

        if (inVal < minVal)
        {
            return minVal;
        }

        if (inVal > maxVal)
        {
            return maxVal;
        }

        return inVal;
    }
    

    public void DestroyGameObject(GameObject inObj)
    {
        Destroy(inObj);
    }

    /// <summary>
    /// The comparisons include the edges, so rects that only touch count as intersecting. Unity's
    /// Rect.Overlaps, used further down, treats touching as no overlap.
    /// </summary>
    public bool Intersect(Rect a, Rect b)
    {
        if (a.x > b.xMax) return false;
        if (b.x > a.xMax) return false;
        if (a.y > b.yMax) return false;
        if (b.y > a.yMax) return false;
        return true;
    }

    /// <summary>
    /// Checks each active player separately, so both can be hit by one call. Returns true if either
    /// was. inAlwaysHurt is not forwarded, so it stays false.
    /// </summary>
    public bool CheckHitPlayers(float inX1, float inX2, float inY1, float inY2, int inDir, float inSpeedX, float inSpeedY, int inHurt, bool inSkipDuck = false, bool inSkipCover = false, bool inSkipIfDashing = false)
    {
        bool anyHit = false;

        if (playerOnA == true)
        {
            if (inSkipIfDashing == false || player.IsDashing() == false)
            {
                if (CheckHitPlayer(player, inX1, inX2, inY1, inY2, inDir, inSpeedX, inSpeedY, inHurt, inSkipDuck, inSkipCover) == true)
                {
                    anyHit = true;
                }
            }
        }

        if (playerOnB == true)
        {
            if (inSkipIfDashing == false || playerB.IsDashing() == false)
            {
                if (CheckHitPlayer(playerB, inX1, inX2, inY1, inY2, inDir, inSpeedX, inSpeedY, inHurt, inSkipDuck, inSkipCover) == true)
                {
                    anyHit = true;
                }
            }
        }
        return anyHit;
    }

    /// <summary>
    /// Tests the player's single point (locX, locY) against the inclusive box [inX1, inX2] x [inY1,
    /// inY2]. It then applies the exemptions, and applies SetHit only when all pass; true means the
    /// hit was applied.
    /// </summary>
    public bool CheckHitPlayer(Player inP, float inX1, float inX2, float inY1, float inY2, int inDir, float inSpeedX, float inSpeedY, int inHurt, bool inSkipDuck = false, bool inSkipCover = false, bool inAlwaysHurt = false)
    {

        if (inP.locX < inX1)
        {
            return false;
        }
        if (inP.locX > inX2)
        {
            return false;
        }
        if (inP.locY < inY1)
        {
            return false;
        }
        if (inP.locY > inY2)
        {
            return false;
        }
        // Flashing players are exempt unless inAlwaysHurt is set. The "explosion" and "getbackup"
        // states are always exempt.
        if ((inAlwaysHurt == false && inP.flashing > 0) || inP.gameStatus == "explosion" || inP.gameStatus == "getbackup")
        {
            return false;
        }
        if (inSkipCover == true && inP.PlayerInCover() == true)
        {
            return false;
        }


        if (inP.gameStatus == "dead")
        {
            return false;
        }

        // Ducking, sliding or reviving avoids the hit only when the player's point lies in the
        // bottom 32 units of the box. With inY2 200, a locY of 180 is above 168 and qualifies.
        if (inSkipDuck == true && inP.locY > (inY2 - 32.0f))
        {
            if (inP.IsDucking() == true || inP.IsSliding() == true || inP.IsReviving())
            {
                // slip by while ducking
                return false;
            }
        }

        inP.SetHit(inDir, inSpeedX, inSpeedY, inHurt, inAlwaysHurt);

        return true;
    }

    /// <summary>
    /// No SetHit here: this returns true if the point lies inside either active player's body box.
    /// </summary>
    public bool CheckPointCollidePlayers(float inX, float inY, bool inAllowHiding = false, bool inSkipDash = false)
    {
        bool anyHit = false;
        if (playerOnA == true)
        {
            if (CheckPointCollidePlayer(player, inX, inY, inAllowHiding, inSkipDash))
            {
                anyHit = true;
            }
        }
        if (playerOnB == true)
        {
            if (CheckPointCollidePlayer(playerB, inX, inY, inAllowHiding, inSkipDash))
            {
                anyHit = true;
            }
        }
        return anyHit;
    }

    /// <summary>
    /// The body box is 20 wide, centred on locX, and extends up from locY: 37 tall standing, 27
    /// ducking or sliding. With locX 100 and locY 200 standing, x must be in 90..110 and y in
    /// 163..200.
    /// </summary>
    public bool CheckPointCollidePlayer(Player inP, float inX, float inY, bool inAllowHiding = false, bool inSkipDash = false)
    {

        if (inSkipDash == true && inP.IsDashing() == true)
        {
            return false;
        }

        if (inX > inP.locX + 10.0f)
        {
            return false;
        }
        if (inX < inP.locX - 10.0f)
        {
            return false;
        }
        if (inY > inP.locY) // feet
        {
            return false;
        }
        if (inP.IsDucking() || inP.IsSliding())
        {
            if (inY < inP.locY - 27) // head size
            {
                return false;
            }
        }
        else
        {
            if (inY < inP.locY - 37)    // head size
            {
                return false;
            }
        }

        // When inAllowHiding is set, a hideVal of 3 makes the player miss.
        if (inAllowHiding == true)
        {
            if (inP.hideVal == 3)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Stops at the first player that overlaps and applies no hit, so player A is reported even if
    /// player B also overlaps.
    /// </summary>
    public bool CheckRectCollidePlayers(Rect inRect)
    {

        if (playerOnA == true)
        {
            if (CheckRectCollidePlayer(player, inRect) == true)
            {
                return true;
            }
        }
        if (playerOnB == true)
        {
            if (CheckRectCollidePlayer(playerB, inRect) == true)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Hurts every active player whose box overlaps inRect. Filters for cover, sliding, ducking and
    /// dashing come first. Returns true if anyone was hit.
    /// </summary>
    public bool CheckRectHurtPlayers(Rect inRect, int inDir, float inSpeedX, float inSpeedY, int inHurt, int inCoverPierce = 2, bool inIgnoreSliding = false, bool inIgnoreDucking = false, bool inAlwaysHurt = false, Hurt.Source inHurtSource = Hurt.Source.hostile, bool inSkipDash = false)
    {
        bool anyHit = false;
        // The | binds tighter than && and evaluates both sides. The test reads: on, and (noHurt is
        // 0 or inAlwaysHurt), and revivable, and alive, and cover pierced. The default
        // inCoverPierce of 2 reaches hideVal 0 to 2.
        if (playerOnA == true && player.noHurt == 0 | inAlwaysHurt && player.dontRevive == false && player.health > 0 && inCoverPierce >= player.hideVal)
        {

            if (inIgnoreSliding == false || player.IsSliding() == false)
            {
                if (inIgnoreDucking == false || player.IsDucking() == false)
                {
                    if (inSkipDash == false || player.IsDashing() == false)
                    {
                        if (CheckRectCollidePlayer(player, inRect) == true)
                        {
                            player.SetHit(inDir, inSpeedX, inSpeedY, inHurt, inAlwaysHurt, inHurtSource);
                            anyHit = true;
                        }
                    }
                }
            }
        }
        if (playerOnB == true && playerB.noHurt == 0 | inAlwaysHurt && playerB.dontRevive == false && playerB.health > 0 && inCoverPierce >= playerB.hideVal)
        {
            if (inIgnoreSliding == false || playerB.IsSliding() == false)
            {
                if (inIgnoreDucking == false || playerB.IsDucking() == false)
                {
                    if (inSkipDash == false || playerB.IsDashing() == false)
                    {
                        if (CheckRectCollidePlayer(playerB, inRect) == true)
                        {
                            playerB.SetHit(inDir, inSpeedX, inSpeedY, inHurt, inAlwaysHurt, inHurtSource);
                            anyHit = true;
                        }
                    }
                }
            }
        }
        return anyHit;
    }

    /// <summary>
    /// The standing box is 18 by 36, from locX - 9 and from locY - 36 down to locY.
    /// </summary>
    public bool CheckRectCollidePlayer(Player inP, Rect inRect)
    {
        Rect playerRect = new Rect(inP.locX - 9, inP.locY - 36, 18, 36);

        // The crouched box shrinks to 26 tall and its top moves down 10, so the bottom stays at
        // locY.
        if (inP.IsDucking() || inP.IsSliding() || inP.IsReviving())
        {
            playerRect.height = 26;
            playerRect.y = playerRect.y + 10;
        }

        if (playerRect.Overlaps(inRect) == true)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Tests only the player's foot point, not a body box, and stops at the first match.
    /// </summary>
    public bool CheckPlayersHitRect(Rect inRect)
    {

        if (playerOnA)
        {
            if (CheckPlayerHitRect(player, inRect))
            {
                return true;
            }
        }
        if (playerOnB)
        {
            if (CheckPlayerHitRect(playerB, inRect))
            {
                return true;
            }
        }
        return false;
    }

    public bool CheckPlayerHitRect(Player inPlayer, Rect inRect)
    {
        Vector2 targetLoc = new Vector2(inPlayer.locX, inPlayer.locY);
        // Rect.Contains includes xMin and yMin but excludes xMax and yMax.
        if (inRect.Contains(targetLoc))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Quadratic ease that speeds up over the first half of inDuration and slows down over the
    /// second. Duration 2 at time 0.5 gives 12.5% of the way, and at time 1 gives 50%. Time is not
    /// clamped, so callers must keep it in range.
    /// </summary>
    public float EaseInOut(float inTime, float inStart, float inEnd, float inDuration)
    {
        float velocityStart = 0;
        float velocityEnd = 0;

        // time is between 0 and duration
        float t = inTime / (inDuration / 2);

        if (t < 1)
        {
            velocityStart = 0.5f * t * t;
        }
        else
        {
            // In the second half, t is shifted back by 1. At t = 1 the curve gives 0.5; at t = 2
            // it gives 1, reaching inEnd.
            --t;
            velocityEnd = -0.5f * (t * (t - 2) - 1);
        }

        return inStart + (inEnd - inStart) * (velocityEnd + velocityStart);
    }


    /// <summary>
    /// Quadratic ease-in with no clamping. From 0 to 10 over duration 1, time 0.5 gives 2.5.
    /// </summary>
    public float EaseIn(float inTime, float inStart, float inEnd, float inDuration)
    {
        float velocity = inTime / inDuration;
        return (inEnd - inStart) * velocity * velocity + inStart;
    }

    public float EaseOut(float inTime, float inStart, float inEnd, float inDuration)
    {
        // Clamping past the end holds the result at inEnd. Negative times are not clamped.
        if (inTime > inDuration)
        {
            inTime = inDuration;
        }

        float velocity = inTime / inDuration;

        // This is a quadratic ease-out. From 0 to 10 at half the duration, v = 0.5 gives -10 * 0.5
        // * -1.5 = 7.5.
        return -(inEnd - inStart) * velocity * (velocity - 2) + inStart;
    }


    /// <summary>
    /// Copies level progress and both players' state into main.gameData so that FetchPlayersData
    /// can restore it. inCheckpoint and inStoreItems decide later what FetchPlayerData restores.
    /// </summary>
    public void StorePlayersData(bool inCheckpoint, bool inStoreItems)
    {
        ProgressData pd = main.gameData.progressData;

        pd.levelDataStored = true;
        pd.checkpoint = inCheckpoint;
        pd.storeItems = inStoreItems;

        pd.continues = main.gameData.continues;

        pd.time = gameTime;
        pd.unclaimedKills = unclaimedKills;

        // Copied element by element, so progressData's stashTaken must be at least as long as this
        // level's array.
        for (int i = 0; i < stashTaken.Length; i++)
        {
            pd.stashTaken[i] = stashTaken[i];
        }

        if (player != null)
        {
            StorePlayerData(player, 0, inStoreItems);
        }

        if (playerB != null)
        {
            StorePlayerData(playerB, 1, inStoreItems);
        }

        pd.levelDataStored = true;
    }


    /// <summary>
    /// Writes one player's health and, if asked, their items into that player's stored data.
    /// Without items, the weapon and throwable are stored as null, so a fetch falls back to the
    /// main gun.
    /// </summary>
    public void StorePlayerData(Player inP, int inPlayerNr, bool inStoreItems)
    {

        PlayerData pd = main.gameData.GetPlayerData(inPlayerNr);


        if (inP != null)
        {
            pd.health = inP.health;
            if (inStoreItems == true)
            {
                pd.weapon = gameValues.GetWeaponName(inP.weaponId);
                pd.ammo = inP.weaponAmmo;
                pd.throwable = GetThrowName(inP.throwId);
                pd.throwableAmmo = inP.throwAmmo;
                pd.swapWeaponId = inP.swapWeaponId;
                pd.swapWeaponAmmo = inP.swapWeaponAmmo;
            }
            else
            {
                pd.weapon = null;
                pd.ammo = 0;
                pd.throwable = null;
                pd.throwableAmmo = 0;
                pd.swapWeaponId = 0;
                pd.swapWeaponAmmo = 0;
            }
        }
        else
        {
            pd.ClearStoredLevelData();
        }

        // Scores come from the player1 fields for number 0 and from the player2 fields for any
        // other number.
        if (inPlayerNr == 0)
        {
            pd.score = player1Score;
            pd.deadScore = deadPlayer1Score;
            pd.bonusScore = player1ScoreBonus;
            pd.deadBonusScore = deadPlayer1ScoreBonus;
            pd.kills = player1Kills;
        }
        else
        {
            pd.score = player2Score;
            pd.deadScore = deadPlayer2Score;
            pd.bonusScore = player2ScoreBonus;
            pd.deadBonusScore = deadPlayer2ScoreBonus;
            pd.kills = player2Kills;
        }
    }

    /// <summary>
    /// Restores the stored level progress into the running game. The stash flags are always copied
    /// back; the rest only when data was stored.
    /// </summary>
    public void FetchPlayersData()
    {
        ProgressData gd = main.gameData.progressData;


        for (int i = 0; i < stashTaken.Length; i++)
        {
            stashTaken[i] = gd.stashTaken[i];
        }

        if (gd.levelDataStored == false)
        {
            return;
        }

        // A stored count of 0 leaves the current unclaimedKills unchanged.
        if (gd.unclaimedKills > 0)
        {
            unclaimedKills = gd.unclaimedKills;
        }

        if (playerOnA == true)
        {
            FetchPlayerData(player, 0);
        }
        if (playerOnB == true)
        {
            FetchPlayerData(playerB, 1);
        }

        // After the first fetch, the data is marked as checkpoint data. Data carried in from a
        // level change loses its items flag, so a second fetch in the same level takes
        // FetchPlayerData's checkpoint branch and restores no items.
        if (gd.checkpoint == false)
        {
            gd.storeItems = false;
        }

        gd.checkpoint = true;

        // Recomputed after the kills have been restored, so the HUD shows the combined total
        // against killsNeeded.
        killsComplete = player1Kills + player2Kills >= killsNeeded;
        hud.UpdateKills();
    }

    /// <summary>
    /// Registers the sound clips for the stored weapon, throwable and swap weapon, following the
    /// same checkpoint and items rules as FetchPlayerData.
    /// </summary>
    public void PreloadFetchPlayersData()
    {
        if (main.gameData.progressData.levelDataStored == false)
        {
            return;
        }
        if (playerOnA == true)
        {
            PreloadFetchPlayerData(player, 0);
        }
        if (playerOnB == true)
        {
            PreloadFetchPlayerData(playerB, 1);
        }
    }

    /// <summary>
    /// The two branches load the same clips. They differ only in when loading happens: always for
    /// carried-over data, and for checkpoint data only when items were stored.
    /// </summary>
    public void PreloadFetchPlayerData(Player inP, int inPlayerNr)
    {

        PlayerData pd = main.gameData.GetPlayerData(inPlayerNr);


        if (main.gameData.progressData.checkpoint == false)
        {
            if (pd.weapon != "maingun" && pd.weapon != null)
            {
                snd.AddLevelClipsFromId(pd.weapon);
            }
            if (pd.throwable != null)
            {
                snd.AddLevelClipsFromId(pd.throwable);
            }
            if (pd.swapWeaponId > 0)
            {
                snd.AddLevelClipsFromId(gameValues.GetWeaponName(pd.swapWeaponId));
            }
        }
        else if (main.gameData.progressData.storeItems == true)
        {
            if (pd.weapon != "maingun" && pd.weapon != null)
            {

                snd.AddLevelClipsFromId(pd.weapon);
            }
            if (pd.throwable != null)
            {
                snd.AddLevelClipsFromId(pd.throwable);
            }
            if (pd.swapWeaponId > 0)
            {
                snd.AddLevelClipsFromId(gameValues.GetWeaponName(pd.swapWeaponId));
            }
        }
    }

    /// <summary>
    /// Carried-over data (checkpoint false) restores the weapon, positive health, the throwable and
    /// the swap weapon. Checkpoint data restores equipment only when storeItems is set, and then
    /// only a weapon with ammo; otherwise the equipment is left alone.
    /// </summary>
    public void FetchPlayerData(Player inP, int inPlayerNr)
    {


        PlayerData pd = main.gameData.GetPlayerData(inPlayerNr);
        if (main.gameData.progressData.checkpoint == false)
        {
            if (pd.weapon != "maingun" && pd.weapon != null)
            {
                snd.AddLevelClipsFromId(pd.weapon);
                SetWeapon(inP, pd.weapon, pd.ammo, false);
            }
            else
            {
                SetWeapon(inP, "maingun", -1, false);
            }
            // A stored health of 0 or less keeps the player's current health.
            if (pd.health > 0)
            {
                inP.health = pd.health;
                hud.ShowHealth(inPlayerNr + 1, inP.health);
            }
            string fetchType = pd.throwable;

            if (fetchType != null)
            {
                snd.AddLevelClipsFromId(fetchType);
                // These three named throwables are restored as the main throwable, and their
                // stored ammo is not used.
                if (fetchType == "boomerang" || fetchType == "tomahawk" || fetchType == "knife")
                {
                    inP.SetMainThrowable();
                }
                else
                {
                    SetThrowable(inP, pd.throwable, pd.throwableAmmo, false, 0);
                }
            }

            if (pd.swapWeaponAmmo > 0 && pd.swapWeaponId > 0)
            {
                SetSwapWeapon(inP, pd.swapWeaponId, pd.swapWeaponAmmo);
            }
        }
        else if (main.gameData.progressData.storeItems == true)
        {
            // Unlike carried-over data, a checkpoint weapon with no ammo falls back to the main
            // gun.
            if (pd.ammo > 0 && pd.weapon != "maingun" && pd.weapon != null)
            {
                snd.AddLevelClipsFromId(pd.weapon);
                SetWeapon(inP, pd.weapon, pd.ammo, false);
            }
            else
            {
                SetWeapon(inP, "maingun", -1, false);
            }

            if (pd.swapWeaponAmmo > 0 && pd.swapWeaponId > 0)
            {
                SetSwapWeapon(inP, pd.swapWeaponId, pd.swapWeaponAmmo);
            }
            else
            {
                EndSwapWeapon(inP);
            }

            string fetchType = pd.throwable;
            if (fetchType != null)
            {
                snd.AddLevelClipsFromId(fetchType);
                if (fetchType == "boomerang" || fetchType == "tomahawk" || fetchType == "knife")
                {
                    inP.SetMainThrowable();
                }
                else
                {
                    SetThrowable(inP, pd.throwable, pd.throwableAmmo, false, 0);
                }
            }
        }
        // Score fields, including bonus and dead scores, are restored only when the stored score
        // is positive. The HUD shows score plus dead score.
        if (pd.score > 0)
        {
            if (inPlayerNr == 0)
            {
                player1Score = pd.score;
                player1ScoreBonus = pd.bonusScore;
                deadPlayer1Score = pd.deadScore;
                deadPlayer1ScoreBonus = pd.deadBonusScore;
            }
            else
            {
                player2Score = pd.score;
                player2ScoreBonus = pd.bonusScore;
                deadPlayer2Score = pd.deadScore;
                deadPlayer2ScoreBonus = pd.deadBonusScore;
            }
            hud.ShowGameScore(inPlayerNr + 1, pd.score + pd.deadScore, false);
        }
        // Kills are restored only when positive, so a stored 0 leaves the current count.
        if (pd.kills > 0)
        {
            if (inPlayerNr == 0)
            {
                player1Kills = pd.kills;
            }
            else
            {
                player2Kills = pd.kills;
            }
        }
    }

    /// <summary>
    /// Wipes stored progress and both players' stored data, so the next FetchPlayersData returns
    /// right after copying the stash flags.
    /// </summary>
    public void ClearPlayersData()
    {
        main.gameData.progressData.ClearStoredLevelData();
        main.gameData.GetPlayerData(0).ClearStoredLevelData();
        main.gameData.GetPlayerData(1).ClearStoredLevelData();
    }

    public void ClearPlayerData(int inPlayer = 0)
    {
        main.gameData.GetPlayerData(inPlayer).ClearStoredLevelData();
    }
}
