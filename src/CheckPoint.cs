/*
 * Runs a level checkpoint that the object system registers, animates and queries each frame. A
 * string status moves it from waiting for a player, to waiting until the area behind it is off
 * screen, to activated, at which point tile walls and a hidden area are placed behind it.
 * StartFromCheckpoint jumps straight to activated on a restart. The vehicle object reads position
 * and facing through GetX, GetY and GetDir, and is told when the checkpoint is reached, restarted
 * from, shown or hidden.
 */
using UnityEngine;

public class Checkpoint : GeneralObject
{
	
	public int dir;
    string status;
    Player player;
    int checkpointId;

	/// <summary>
	/// Area registered behind the checkpoint; useHiddenRect says whether it should currently be
	/// registered.
	/// </summary>
	Rect hiddenRect;
	bool useHiddenRect;
    /// <summary>
    /// Pixel height covered by the wall and hidden area, replaced by any positive height passed to
    /// the constructor.
    /// </summary>
    private int checkPointHeight = 160;

    Sprite[] frames;
    SpriteObject sign;
    /// <summary>
    /// Animation tables are flat pairs of sprite index then hold time, so the idle table has six
    /// steps and the active table three.
    /// </summary>
    int[] idleSignFrames;
    int[] activeSignFrames;
    int frameTime;
    int frameNr;
    /// <summary>
    /// Pair count of the table being animated; it must be reset whenever AnimateSign is given a
    /// different table.
    /// </summary>
    int frameMax;
    int checkTime;

    bool restartHere;
    bool fadeUpMusic;
    /// <summary>
    /// Counts 0 to 100 during the music fade-in, giving a volume of introMusicTime / 100.
    /// </summary>
    int introMusicTime;

    public Checkpoint(Main inMain, int inX, int inY, int inDir = 1, int inVehicleDir = 1, int inInstant = 0, int inCheckpointHeight = 0)
    {
        SetGeneralVars(inMain, inX, inY);

        dir = inDir;
        status = "waitForPlayer";
        SetMargins(0, 16);
        // The returned id names the sign sprite and is what the object system records as the
        // current checkpoint.
        checkpointId = os.AddCheckpoint(this);

        frames = gfx.GetLevelGfx("LevelObjects/Anims/Checkpoint");
        sign = new SpriteObject(main, "checkpointSign_" + checkpointId);
        sign.SetSprite(frames[0]);
        sign.SetPos(x, y);
        sign.SetLayer("Enemies2");
        sign.SetActive(false);
        idleSignFrames = new int[] { 0, 10, 1, 10, 2, 10, 3, 10, 4, 10, 0, 50 };
        activeSignFrames = new int[] { 5, 10, 6, 10, 7, 10 };
        frameMax = idleSignFrames.Length / 2;

        // A reversed vehicle direction always forces instant mode; any value other than -1 becomes
        // 1.
        instant = inInstant == 1 || inVehicleDir == -1;
        vehicleDir = inVehicleDir == -1 ? -1 : 1;

        if (inCheckpointHeight > 0)
        {
            checkPointHeight = inCheckpointHeight;
            marginY = inCheckpointHeight;
        }
    }

    public override void Kill()
    {
        main = null;
        os = null;
        status = "killed";

        if (sign != null)
        {
            sign.Kill();
            sign = null;
        }
    }

    // ----------------------------------------------------------- EXTERNAL FUNCTIONS

    public override void ActivateObject()
    {
        sign.SetActive(true);

        if(instant)
        {
            os.surgeryVehicle.InstantShow(this);
        }

		if(useHiddenRect)
		{
			os.AddHiddenAreaX(hiddenRect);
		}
    }

    public override void InactivateObject()
    {
        sign.SetActive(false);

        if(instant)
        {
            os.surgeryVehicle.InstantHide(this);
        }

		if(useHiddenRect)
		{
			os.RemoveHiddenAreaX(hiddenRect, 0);
		}
    }

    public override void DoFrameEvent()
    {
        if(fadeUpMusic)
        {
            // Music rises from silent to full over 100 frames, for example 0.5 at introMusicTime
            // 50.
            if(introMusicTime < 100)
            {
                introMusicTime++;
                snd.SetMusicVolume(introMusicTime / 100f);  
            }
            else
            {
                fadeUpMusic = false;
            }
        }
        
        if (status == "waitForPlayer")
        {
            DoWaitForPlayer();
        }
        else if (status == "activated" || status == "waitforwall")
        {
            AnimateSign(activeSignFrames);

            if(checkSecondPlayer)
            {
                DoCheckSecondPlayer();
            }

            if(status == "waitforwall")
            {
                DoWaitForWall();
            }
        }

		// The closest player is tested on every 21st frame, as checkTime resets only after passing
		// 20.
		if(useHiddenRect)
		{
			player = os.GetClosestPlayer(x, y, true);
			checkTime ++;

			if(checkTime > 20)
			{
				checkTime = 0;

				// More than 80 pixels below the checkpoint drops the hidden area; after a restart
				// it returns once the player is back at or above y.
				if(player.locY > y + 80)
				{
					useHiddenRect = false;
					os.RemoveHiddenAreaX(hiddenRect, 0);
				}
			}
		}
		else if(restartHere)
		{
			player = os.GetClosestPlayer(x, y, true);
			checkTime ++;

			if(checkTime > 20)
			{
				checkTime = 0;

				if(player.locY <= y)
				{
					useHiddenRect = true;
					os.AddHiddenAreaX(hiddenRect);
				}
			}
		}
    }

    public override float GetX()
    {
        // Point 60 pixels ahead in the vehicle direction, e.g. x 500 with vehicleDir -1 gives 440.
        return x + 60 * vehicleDir;
    }

    public override float GetY()
    {
        return y;
    }

    public override int GetDir()
    {
        return vehicleDir;
    }

    // ----------------------------------------------------------- INTERNAL FUNCTIONS

    void AddWallBehindCheckpoint()
	{
        // Inclusive bound: a height of 160 marks 11 rows, each with two tiles 32 and 48 pixels
        // behind x, set to material 3.
        for (int a = 0; a <= checkPointHeight / 16; a ++)
        {
            os.SetTileMaterialFromLoc((int)x - 32 * vehicleDir, (int)y - 16 * a, 3);
            os.SetTileMaterialFromLoc((int)x - 48 * vehicleDir, (int)y - 16 * a, 3);
        }

        // A 64-wide rect from checkPointHeight above y to 65 below; with vehicleDir 1 and height
        // 160 it spans x-120 to x-56 and y-160 to y+65.
        if (vehicleDir == 1)
        {
            hiddenRect = new Rect(x - 120, y - checkPointHeight, 64, checkPointHeight + 65);
        }
        else
        {
            hiddenRect = new Rect(x + 40, y - checkPointHeight, 64, checkPointHeight + 65);
        }
        
		os.AddHiddenAreaX(hiddenRect);
		useHiddenRect = true;
	}

	public override void StartFromCheckpoint()
	{
        os.timerActive = false;
        // A restart skips waiting: the wall goes up at once and camera walls follow; frameNr -1
        // with frameTime 0 makes the next AnimateSign show the first active step.
        AddWallBehindCheckpoint();
		os.InstantCamWalls();
		frameTime = 0;
        frameNr = -1;
        frameMax = activeSignFrames.Length / 2;
		restartHere = true;
		status = "activated";
        os.surgeryVehicle.StartFromCheckPoint(this);
        introMusicTime = 0;
        fadeUpMusic = true;
    }

    void AnimateSign(int[] inArray)
    {
        // A step stays for its hold value plus one frame, since it advances only when frameTime
        // drops below zero.
        frameTime --;

        if(frameTime < 0)
        {
            frameNr ++;

            if(frameNr >= frameMax)
            {
                frameNr = 0;
            }

            frameTime = inArray[frameNr * 2 + 1];
            sign.SetSprite(frames[inArray[frameNr * 2]]);
        }
    }

    void DoWaitForWall()
    {
        // The wall is built only once the spot 60 pixels behind is off screen and no active player
        // is within 200 pixels horizontally.
        if (!os.IsInsideScreen(x - 60 * vehicleDir, y))
        {
            if(os.playerOnA && Mathf.Abs(os.player.locX - x) < 200)
            {
                return;
            }
            else if(os.playerOnB && Mathf.Abs(os.playerB.locX - x) < 200)
            {
                return;
            }

            AddWallBehindCheckpoint();
            status = "activated";
        }
    }

    void DoWaitForPlayer()
    {
        AnimateSign(idleSignFrames);

        for (int a = 0; a < main.gameData.players; a++)
        {
            if (a == 0 && !os.playerOnA || a == 1 && !os.playerOnB)
            {
                continue;
            }

            player = os.GetPlayerFromNr(a + 1);

            // Trigger box runs from 64 above y to 32 below and 60 pixels past x; with vehicleDir 1
            // and x 300, locX must lie between 300 and 360.
            if (player.locY > y - 64 && player.locY < y + 32)
            {
                if (vehicleDir == 1 && player.locX > x && player.locX < x + 60 || vehicleDir == -1 && player.locX < x && player.locX > x - 60)
                {
                    if (!checkSecondPlayer)
                    {
                        main.analytics.SetCheckPoint((int)x, (int)y, checkpointId);
                    }

                    os.revivePlayer.StartFadeOut();
                    os.SetCheckpoint(checkpointId);
                    os.showMessage.Show("Checkpoint");
                    snd.PlayGameSound("CheckpointActive", x - os.GetPlayerCenterX(), 1f);
                    // The wall waits for DoWaitForWall, and frameMax is recomputed because the
                    // active table has three pairs, not six.
                    status = "waitforwall";
                    frameTime = 0;
                    frameNr = -1;
                    frameMax = activeSignFrames.Length / 2;

                    os.surgeryVehicle.CheckPointReached(this);

					if(main.gameData.gameMode != GameMode.Arcade)
					{
						player.SetFullHealth(true);
					}

                    // With two players the other one is kept for DoCheckSecondPlayer; with one,
                    // player one's stored health is set to 100 whatever the game mode.
                    if (os.TwoActivePlayers())
                    {
                        player = player == os.player ? os.playerB : os.player;
                        checkSecondPlayer = true;
                    }
                    else if(player == os.player)
                    {
                        main.gameData.GetPlayerData(1).health = 100;
                    }

                    // Only the first qualifying player triggers the checkpoint.
                    break;
                }
            }
        }
    }

    bool checkSecondPlayer;

    void DoCheckSecondPlayer()
    {
        if(player == null)
        {
            checkSecondPlayer = false;
            return;
        }
        
        // Same vertical band as the trigger, but any point past x counts; the check ends on the
        // first pass whether or not healing was needed.
        if (player.locY > y - 64 && player.locY < y + 32)
        {
            if (vehicleDir == 1 && player.locX > x || vehicleDir == -1 && player.locX < x)
            {
                if (player.health < player.startHealth && main.gameData.gameMode != GameMode.Arcade)
                {
                    player.SetFullHealth(true);
                    snd.PlaySoundfx("Medkitfull", 0);
                }

                checkSecondPlayer = false;
            }
        }
    }

	/// <summary>
	/// Always -1 or 1; it orients the wall, hidden rect, trigger box and GetX.
	/// </summary>
	public int vehicleDir;
    public bool instant;
}
