/*
 * Runs a melee ground enemy as a per-frame state machine keyed by the playStatus string. DoPlay
 * dispatches each frame to a Do method, and the Start methods switch state and animation. One
 * Easing instance is shared by running, stopping, turning, the moped ride and the drop-in fall,
 * and each state reads its value as a speed, an x or a y. Idle, run and turn poll the player to
 * choose an attack, a turn or a run. Each attack is a script keyed to the time counter that steps
 * the body, hits the player and returns to idle. A looping idle sound is faded around the idle
 * state and released on inactivation, death and Kill.
 */
using UnityEngine;
using System;

public class EnemyHammer : EnemyBase
{
    /// <summary>
    /// DoRun moves x by dir*speedX*0.1 each frame, so at a full speed of 7 the enemy covers 0.7
    /// units per frame.
    /// </summary>
    private int runSpeed = 7;
    /// <summary>
    /// Each Start call replaces the previous ease; whichever state is current decides whether
    /// FrameEvent yields a speed, an x or a y.
    /// </summary>
    private Easing easeSpeed;
    /// <summary>
    /// Starting at 2 makes the first normal pick in CheckStartAttack wrap to 1; later picks
    /// alternate 1, 2, 1, with 3 forced when the player is close.
    /// </summary>
    private int attackNr = 2;
    /// <summary>
    /// Set while running so that the run can first brake through the stop state; DoIdle or
    /// CheckDoAction consumes it and starts the attack.
    /// </summary>
    private bool toAttack;
    private int attackSndNr;
    /// <summary>
    /// Time.time of the last hurt sound, used by ReactFromHurt to space hurt sounds at least one
    /// second apart.
    /// </summary>
    private float hurtTime;
    /// <summary>
    /// Handle of the idle loop, or null when none is held; StartIdle and KillBreath test it so that
    /// loops are not stacked or released twice.
    /// </summary>
    private AudioSource breath;
    /// <summary>
    /// Created only for the moped entrance and null otherwise; DoMoped uses it without a check
    /// because the moped state is only set where it is created.
    /// </summary>
    private SpriteObject moped;
    protected ScorePool score;

    public EnemyHammer(Main inMain, int inX, int inY, int inAlternative = 0, int inDir = 1, bool inWaitDoor = false,
			int inAppear = 0, int inAppearX = 0, int inAppearY = 0, int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0,
			int inBountyHurt = 0, string inBountyId = null, bool inNoTokenDrop = false)
	{

        SetEnemyVars(inMain, inX, inY, (int)frameSets.hammer, inAlternative, 3, inWaitDoor,
            inAppear, inAppearX, inAppearY, inAppearWidth, inAppearHeight, inAppearTime, 
							inBountyHurt, inBountyId, null, 0, inBountyId, false, inNoTokenDrop);
        SetHitSize(12, 12, 44, 0, true);
		// The enemy faces the opposite of inDir.
		SetDir (-inDir);
        healthBarOffset = -8;

        string audioPath = "Audio/Enemies/Sledgehammer/";
        // Registers hAttack1..4 and hHurt1..4, matching SoundAttack's 1-to-4 cycle and
        // ReactFromHurt's random pick.
        for (int i = 1; i <= 4; i++)
        {
            snd.AddLevelClip("hAttack"+i, audioPath + "SledgehammerAttack" + i);
            snd.AddLevelClip("hHurt" + i, audioPath + "SledgehammerHurt" + i);
        }
        snd.AddLevelClip("hDie", audioPath + "SledgehammerDie");
        snd.AddLevelClip("hIdle", audioPath + "SledgehammerIdle");
        AddAnim("hidle", new int[] { 7, 7, 8, 7, 9, 14, 8, 7, 7, 7, 6, 14 });
        AddAnim("hrun", new int[] {0,7,1,7,2,10,3,7,4,7,5,10});
        AddAnim("hturn", new int[] { 16, 11, 17, 7, 16, 1000 });
        AddAnim("hattack1", new int[] { 16, 6, 1, 6, 2, 10, 10, 7, 11, 9, 12, 11, 13, 10, 14, 20, 15, 9, 16, 1000 });
        AddAnim("hattack2", new int[] { 16, 6, 17, 6, 18, 6, 19, 11, 20, 11, 21, 6, 22, 13, 23, 10, 16, 1000 });
        AddAnim("hattack3", new int[] { 16, 3, 17, 3, 18, 3, 19, 3, 20, 4, 21, 4, 22, 13, 23, 10, 16, 1000 });
        AddAnim("hdying", new int[] { 24, 10, 25, 10, 26, 8, 27, 7, 28, 1000 });
        AddAnim("hfall", new int[] { 38, 1000 });
        AddAnim("hland", new int[] { 39, 1000 });

        // Starts idle without the breath loop; ActivateObject restarts idle with the loop once the
        // enemy becomes active.
        StartIdle(false, false);
        easeSpeed = new Easing(0);

        // The moped entrance is set up only for these level names, and for the first only at y
        // 304; everywhere else moped stays null.
        if ((main.devLevelName == "1-3_hoodlum" && y== 304) || 
            main.devLevelName == "1-5a_hoodlum" || main.devLevelName == "devtester_test2")
        {
            snd.AddLevelClip("ScooterEngine", audioPath + "ScooterEngine");
            snd.AddLevelClip("ScooterFall", audioPath + "ScooterFall");
            snd.AddLevelClip("ScooterHonk", audioPath + "ScooterHonk");
            AddAnim("moped1", new int[] { 31, 1000 });
            AddAnim("moped2", new int[] { 32, 10, 33, 10, 34, 10,
                                          2, 7, 3, 7, 4, 1000});
            // The state is assigned directly without starting the ride; StartFromAppear calls
            // StartMoped later.
            playStatus = "moped";

            moped = new SpriteObject(main, "moped",null, (int)x, (int)y, null, "Enemies2", 1000);
            moped.SetDir(-1);
        }

        if (appear && appearVersion == 2)
        {
            snd.AddLevelClip("BountyLanding", "Audio/Enemies/Enemies/BountyLanding");
            StartFall();
        }
        // The score total is start health rounded down to a multiple of ten, so 125 becomes
        // (int)12.5*10 = 120.
        score = new ScorePool(main, (int)(startHealth/10.0f)*10, ShowScorePopup);
    }

    protected virtual void ShowScorePopup(int inVal)
	{
		os.ShowScorePopup(inVal.ToString(), x, y-60, 1);
	}

	public override void ActivateObject()
	{
        // Coming back into play while idle restarts idle with the breath loop, which
        // InactivateObject released.
        if (status != "dead" && playStatus == "idle")
            StartIdle(true);
		base.ActivateObject ();
        if (moped != null)
            moped.SetActive(true);
	}

	public override void InactivateObject()
	{
		if(playStatus == "idle")
			KillBreath();
		base.InactivateObject();
        if (moped != null)
            moped.SetActive(false);
	}

    private void SoundAttack()
    {
        // Cycles 1, 2, 3, 4, 1; it starts at 0, so the first attack plays hAttack1.
        attackSndNr++;
        if (attackSndNr > 4)
            attackSndNr = 1;
        snd.PlayLevelGameSound("hAttack" + attackSndNr, x - os.GetPlayerCenterX(), GetVol());
    }
	
	protected override void ReactFromHurt(string inVer, int inVal, int inDir = 0)
	{
        // Random.Range with int bounds excludes the upper bound, so this picks hHurt1 to hHurt4.
        if (Time.time > hurtTime + 1)
        {
            hurtTime = Time.time;
            snd.PlayLevelGameSound("hHurt" + UnityEngine.Random.Range(1, 5), x - os.GetPlayerCenterX(), GetVol());
        }
	}

    protected override void StartFromAppear()
    {
        base.StartFromAppear();
        if (playStatus == "moped")
            StartMoped();
        else
        {
            UpdateAnim();
            enemy.SetPos(x, y);
        }
    }

    protected override void DoPlay()
	{
        // The score pool sees the current health every frame, before the state step runs.
        score.FrameEvent(health);
        // A playStatus that matches none of these runs no state step.
        if (playStatus == "run")
			DoRun();
		else if(playStatus == "idle")
			DoIdle();
        else if (playStatus == "turn")
            DoTurn();
        else if (playStatus == "stop")
            DoStop();
        else if (playStatus == "attack1")
            DoAttack1();
        else if (playStatus == "attack2")
            DoAttack2();
        else if (playStatus == "attack3")
            DoAttack3();
        else if (playStatus == "moped")
            DoMoped();
        else if (playStatus == "fall")
            DoFall();

        // While idle the loop rises 0.05 per frame up to GetVol; in any other state it drops 0.02
        // per frame and is released at or below 0.02, so from 0.5 it takes 24 frames.
        if ( breath != null)
		{
			if(playStatus == "idle")
			{
				// Pan is the horizontal offset from the player divided by 250, so 125 units to the
				// right gives 0.5 before the limit call.
				breath.panStereo = os.LimitVal((x-os.GetPlayerCenterX())/250.0f, -0.5f, 5.0f);
                float myVol = GetVol();
				if(breath.volume < myVol)
					breath.volume += 0.05f;
				else{
					breath.volume = GetVol();
                }
			}
			else
			{
				breath.volume += -0.02f;
				if(breath.volume <= 0.02f)
					KillBreath();
			}
		}
	}

	private void StartRun()
	{
		SetAnimPlayStatus("hrun", "run");
        // Eases from the current speedX to runSpeed, so a run begun right after a turn or stop
        // ramps up rather than jumping.
        easeSpeed.Start(speedX, runSpeed, 20);
	}
	
	private void DoRun()
	{
        speedX = easeSpeed.FrameEvent();
		x += dir*speedX*0.1f;
		// Plays a step sound on frames 1, 21, 41 and so on of the run.
		if(time%20 == 1)
			snd.PlayEnemyStep(x-os.GetPlayerCenterX(), y-os.GetPlayerCenterY());
        // Probes 20 units ahead: no ground under that point, or a wall in front, brakes the run
        // into the stop state instead of walking off.
        if (!os.IsLocGround((int)x + 20 * dir, (int)y + 8) || os.IsLocWall(x + 20 * dir, y-8, true, false, true))
		{
				easeSpeed.Start(speedX, 0, 10);
                SetAnimPlayStatus("hidle", "stop");
		}
		else if(dir != (player.locX > x ? 1:-1))
			StartTurn();
		else if(CheckStartAttack())
        {
			// An attack found mid-run is not started at once; the enemy brakes through DoStop, and
			// the idle or chained check then starts it from the flag.
			toAttack = true;
            SetAnimPlayStatus("hidle", "stop");
        }
	}

	private bool CheckStartAttack()
	{
		// Only a player within 30 units vertically is attacked.
		if(Mathf.Abs(player.locY-y) > 30)
			return false;
		if(player.InPlay() == false)
			return false;
		// Predicts 40 frames ahead: a player 100 units right moving at -1.5 gives predictX 40
		// units right, so the enemy swings even though the player is outside 60.
		float predictX = player.locX + player.speedX*40;
        if (Mathf.Abs(player.locX - x) > 60 && Mathf.Abs(predictX - x) > 60)
            return false;
        // Within 30 of either the current or the predicted spot, the quick attack 3 is used;
        // otherwise attacks 1 and 2 alternate.
        if (Mathf.Abs(player.locX - x) < 30 || Mathf.Abs(predictX - x) < 30)
            attackNr = 3;
        else
        {
            attackNr++;
            if (attackNr > 2)
                attackNr = 1;
        }
		return true;
	}

	private void DoStop()
	{
        speedX = easeSpeed.FrameEvent();
		float prevX = x;
        x += dir * speedX * 0.1f;
        // Probes 10 units ahead and undoes this frame's move at an edge or wall, so the enemy
        // keeps braking in place.
        if (!os.IsLocGround((int)x + 10 * dir, (int)y + 8) || os.IsLocWall(x + 10 * dir, y-8, true, false, true))
        {
			x = prevX;
		}
		// StartIdle keeps the elapsed time here, so DoIdle's 20-frame wait may already be over
		// when a pending attack fires.
		if(easeSpeed.IsDone())
			StartIdle(true, true);
	}

    private void KillBreath()
    {
        if (breath != null)
        {
            snd.ReturnEnemyLoop(breath);
            breath = null;
        }
    }

    private void KillMoped()
    {
        if (moped != null)
        {
            moped.Kill();
            moped = null;
        }
    }

    private void StartFall()
    {
        // Eases y from 270 above the spot down to it, and y is raised first, so the enemy starts
        // out of position; DoFall lands at frame 50.
        easeSpeed.Start(y-270, (int)y, 50, false, true);
        SetAnim("hfall");
        y -= 270;
        playStatus = "fall";
    }

    private void StartIdle(bool inBreath = true, bool inSkipTime = false)
    {
        // With inSkipTime, the earlier count replaces whatever time SetAnimPlayStatus leaves, so
        // the idle state inherits elapsed frames.
        int oldTime = time;
        SetAnimPlayStatus("hidle", "idle");
        if (inSkipTime)
            time = oldTime;
        speedX = 0;
        if (breath == null && inBreath)
            breath = snd.StartEnemyLoop("hIdle", 0, "level");
    }

	private void DoIdle()
	{
		// Idle does nothing for its first 20 frames.
		if(time < 20)
			return;
		if(toAttack || CheckStartAttack())
		{
			toAttack = false;
			StartAttack();
		}
		else if(dir != (player.locX > x ? 1:-1))
			StartTurn();
		else if(Mathf.Abs(player.locY-y) < 32)
			StartRun();
	}

    /// <summary>
    /// Used at fixed frames late in turns and attacks to chain straight into the next attack or
    /// turn; returns true when it changed state.
    /// </summary>
    private bool CheckDoAction()
    {
        //can interrupt any time here
        if (toAttack || CheckStartAttack())
        {
            toAttack = false;
            StartAttack();
            return true;
        }
        else if (dir != (player.locX > x ? 1 : -1))
        {
            StartTurn();
            return true;
        }
        return false;
    }

	private void StartTurn()
	{
        easeSpeed.Start(speedX, 0, 10);
        SetAnimPlayStatus("hturn", "turn");
	}

	private void DoTurn()
	{
        speedX = easeSpeed.FrameEvent();
		float prevX = x;
		x += dir*speedX*0.1f;
		if (!os.IsLocGround((int)x + 10 * dir, (int)y + 8) || os.IsLocWall(x + 10 * dir, y-8, true, false, true))
        {
			x = prevX;
		}
		// The facing flips on frame 17 and the next action is checked on frame 18; if nothing was
		// chosen, frame 24 falls back to idle.
		if(time == 17)
			SetDir(-dir);
		if(time == 18)
		{
			CheckDoAction();
		}
		if(time >= 24)
			StartIdle();
	}

	private void StartAttack()
	{
        // Rechecked at the start because the player may have closed in since CheckStartAttack
        // chose 1 or 2.
        if (Mathf.Abs(player.locX - x) < 30)
			attackNr = 3;
        SetAnimPlayStatus("hattack"+attackNr, "attack"+attackNr, true);
	}

	private void DoAttack1()
	{
        // Heavy swing: facing check at 5, sound at 22, step 12 at 28, impact with step 21 at 58,
        // step 7 at 78, chaining at 90, idle from 93.
        if (time == 5)
		{
			// A player behind the enemy at frame 5 flips its facing, so the swing lands on their
			// side.
			if(dir != (player.locX > x ? 1:-1))
			{
				SetDir(-dir);
				return;
			}
		}
        else if (time == 22)
        {
            SoundAttack();
        }
        else if (time == 28)
		{
			CheckSetPosX(x+12*dir);
		}
        else if (time == 58)
		{
			CheckSetPosX(x+21*dir);
			os.BounceCam(3, 8);
            // Unlike attacks 2 and 3, this hit also requires player.health above 0; a dashing
            // player is not hit.
            if (CheckCloseAttack(50, 30, -15, 20 * dir) && player.health > 0 && player.IsDashing() == false)
			{
                player.SetHit(dir, 3, -3, 80, false, Hurt.Source.hostile, false);
                os.AddLandEffect((int)x + 30 * dir, (int)(y), 1, true, true);
            }
			os.effects.ShowSpriteFrame(frames[29], 12, x-5*dir, y-7, 0, 0, dir);
			snd.PlayGameSound("Swoosh", x-os.GetPlayerCenterX());
			// Ground debris is thrown 30 units ahead, where the hammer lands.
			float debrisX = x + 30 * dir;
			float debrisY = y;
			os.flyingObjects.StartDebrisExplosion(9, debrisX-16, debrisX+16, debrisY-4, debrisY-1, 1, dir, true, 0.8f, 1);
		}
        else if (time == 78)
		{
			CheckSetPosX(x+7*dir);
		}
        else if (time == 90)
		{
			CheckDoAction();
		}
        else if (time >= 93)
			StartIdle();
	}

	private void DoAttack2()
	{
        // Sweep: facing check at 5, sound at 17, step back 11 at 28, lunge 33 with the hit at 45,
        // step back 12 at 58, chaining at 70, idle from 75.
        if (time == 5)
		{
            if (dir != (player.locX > x ? 1 : -1))
			{
                SetDir(-dir);
				return;
			}
		}
        else if (time == 17)
        {
            SoundAttack();
        }
        else if (time == 28)
		{
			CheckSetPosX(x-11*dir);
		}
        else if (time == 45)
		{
			CheckSetPosX(x+33*dir);
			os.BounceCam(3, 4);
            if (CheckCloseAttack(60, 30, -15, 10 * dir) && player.IsDashing() == false)
			{
                player.SetHit(dir, 3, -3, 80, false, Hurt.Source.hostile, false);
			}
			os.effects.ShowSpriteFrame(frames[30], 7, x-7*dir, y-5, 0, 0, dir);
			snd.PlayGameSound("Swoosh", x-os.GetPlayerCenterX());
			float debrisX = x + 20 * dir;
			float debrisY = y-10;
			// Debris is thrown only when the tile 40 units ahead is one of the listed tile ids.
			if (os.IsLocTiles(x + 40 * dir, y - 10, new int[] { 4, 5, 6, 8 }))
				os.flyingObjects.StartDebrisExplosion(9, debrisX-16, debrisX+16, debrisY-16, debrisY+16, 1, 0, true, 0.8f, 1);
		}
        else if (time == 58)
		{
			CheckSetPosX(x-12*dir);
		}
        else if (time == 70)
		{
			CheckDoAction();
		}
        else if (time >= 75)
			StartIdle();
	}

	private void DoAttack3()
	{
        // The same sweep as attack 2 on a shorter timeline: facing check at 2, hit at 19, chaining
        // at 46, idle from 50.
        if (time == 2)
		{
            if (dir != (player.locX > x ? 1 : -1))
			{
                SetDir(-dir);
				return;
			}
		}
        else if (time == 10)
        {
            SoundAttack();
        }
        else if (time == 11)
		{
			CheckSetPosX(x-11*dir);
		}
        else if (time == 19)
		{
			CheckSetPosX(x+33*dir);
			os.BounceCam(3, 4);
            if (CheckCloseAttack(60, 30, -15, 10 * dir) && player.IsDashing() == false)
			{
                player.SetHit(dir, 3, -3, 80, false, Hurt.Source.hostile, false);
            }
			os.effects.ShowSpriteFrame(frames[30], 7, x-7*dir, y-5, 0, 0, dir);
			snd.PlayGameSound("Swoosh", x-os.GetPlayerCenterX());
			float debrisX = x + 20 * dir;
			float debrisY = y-10;
			if (os.IsLocTiles(x + 40 * dir, y - 10, new int[] { 4, 5, 6, 8 }))
				os.flyingObjects.StartDebrisExplosion(9, debrisX-16, debrisX+16, debrisY-16, debrisY+16, 1, 0, true, 0.8f, 1);
		}
        else if (time == 32)
		{
			CheckSetPosX(x-12*dir);
		}
        else if (time == 46)
		{
			CheckDoAction();
		}
        else if (time >= 50)
		{
			StartIdle();
		}
	}

    /// <summary>
    /// Moves the whole step or none of it: if the probe 10 units past the new x finds no ground or
    /// a wall, x returns to its old value, so a scripted step never carries the enemy off a ledge.
    /// </summary>
    private void CheckSetPosX(float inX)
	{
		float prevX = x;
		x = inX;
        if (!os.IsLocGround((int)x + 10 * dir, (int)y + 8) || os.IsLocWall(x + 10 * dir, y-8, true, false, true))
            x = prevX;
	}

    protected override void StartDying(string inVer = "", int inVal = 0, int inDir = 0)
    {
        CheckScore();
        CheckLeaveHealthPickup();
        SetAnim("hdying");
        snd.PlayLevelGameSound("hDie", x - os.GetPlayerCenterX());
        KillBreath();
        KillMoped();
        // Cleared so that a death during the moped entrance is not held out of play.
        keepInactive = false;
        base.StartDying(inVer, inVal, inDir);
    }

	private void StartMoped()
	{
        // Held active for the whole ride; cleared at frame 269 when the rider steps off.
        keepActive = true;
        SetAnim("moped1");
		snd.PlayLevelGameSound("ScooterEngine");
        // Eases x from 300 units right of the spawn point back to it, read by DoMoped through
        // frame 220.
        easeSpeed.Start(x + 300, (int)x, 220, false, false, true);
	}

    private void DoMoped()
    {
        if (time == 140)
        {
            snd.PlayLevelGameSound("ScooterHonk");
        }
        if (time == 200)
        {
            // The encounter line plays only once on 1-3_hoodlum, because the persistent flag is
            // set right after.
            if (os.levelPersistentFlags.Contains("EncounterSledgehammer") == false && main.devLevelName == "1-3_hoodlum")
            {
                snd.PlayPlayerLevelClip(os.GetRandomPlayer(), "special", false, true, true, "EncounterSledgehammer", null);
                os.levelPersistentFlags.Add("EncounterSledgehammer");
            }
        }
        if (time <= 220)
        {
            SetPos(easeSpeed.FrameEvent(), y);
            if (time % 6 == 0)
                os.effects.AddEffect("smoke4", 3, x - 16 * enemy.direction, y - 6, -dir, UnityEngine.Random.Range(-0.6f, 0.0f));
        }
        // The ride ends at 220 and the dismount runs: the rider steps off at 249 and 256, the
        // moped sprite changes at 259, and idle starts at 269.
        if (time == 220)
            SetAnim("moped2");
        if (time == 249)
        {
            CheckSetPosX(x + 9*dir);
            moped.SetSprite(frames[35]);
            moped.SetActive(true);
        }
        if (time == 256)
        {
            CheckSetPosX(x + 2 * dir);
        }
        if (time == 259)
        {
            moped.SetSprite(frames[36]);
        }
        if (time == 269)
        {
            StartIdle();
            // Debris is spawned at the moped's position before KillMoped clears the reference.
            os.flyingObjects.StartLargeDebris(new Sprite[] { frames[37] }, moped.x, moped.y, 1, 0, -1, 1000, 15).SetLayer("Enemies2", 1000);
            KillMoped();
            snd.PlayLevelGameSound("ScooterFall");
            keepInactive = false;
        }
    }

    private void DoFall()
    {
        if (time <= 50)
        {
            y = easeSpeed.FrameEvent();
            if (time % 10 == 0)
            {
                LookAtPlayer();
            }
        }
        // Landing on the last ease frame shakes the camera, spawns dust and debris and shows the
        // landing frame; idle starts 50 frames later.
        if (time == 50)
        {
            os.BounceCam(0, 8);
            os.AddLandEffect2((int)x - 10, (int)y, 1, false, true);
            os.AddLandEffect2((int)x + 10, (int)y, 1, false, true);
            SetAnim("hland");
            snd.PlayLevelNoDuck("BountyLanding", 1);
            os.flyingObjects.StartDebrisExplosion(9, x-16, x+16, y-4, y-1, 1, dir, true, 0.5f, 1);
        }
        if (time == 100)
            StartIdle();
    }

    protected override void DoHurtShot(int[] inHurtArray)
    {
        // While riding, shots only ricochet off the moped.
        if (playStatus == "moped")
        {
            os.effects.ShowMetalRicochet(inHurtArray[2] - 4, inHurtArray[3], inHurtArray[1]);
            snd.PlayRicochet(x - os.GetPlayerCenterX());
        }
        else
        {
            base.DoHurtShot(inHurtArray);
        }
    }

    protected override bool DoGetHurt(string inVer, int inVal = 0, int inDir = 0)
	{
        // Riding ignores damage but still returns true, skipping the score pool and the base
        // handling.
        if (playStatus == "moped")
            return true;
        if (CheckIfHurtable() == false)
			return false;
        score.AddDamage(killSource, inVal);
		return base.DoGetHurt(inVer, inVal, inDir);
	}

	protected override bool CheckHurtStandard(Hurt.Standard inHurt)
	{
		// A dash within 28 units vertically and 40 horizontally kicks the enemy for 20, pushing it
		// away from the dash: a dash from the left gives hurtDir 1.
		if(inHurt.type == "dash")
		{
			float distX = Mathf.Abs(inHurt.x-x);
			if(Mathf.Abs(inHurt.y-y) < 28 && distX < 40)
			{
				int hurtDir = -1;
				if(inHurt.x < x)
					hurtDir = 1;
				os.effects.AddEffect("smoke2", 4, x-10*dir, y-20, 0, 0, dir);
				DoGetHurt("kick", 20, hurtDir);
                snd.PlayKick();
				return true;
			}
		}
		return base.CheckHurtStandard(inHurt);
	}

	protected override void DoDying()
	{
        // After 35 frames of dying, blood is spawned and the enemy is marked dead.
        if (time >= 35)
        {
            os.StartGroundBlood(x, y);
            status = "dead";
        }
        enemy.SetPos(x, y-yOffset);
        UpdateAnim();
	}

    public override void Kill()
    {
        // Releases the loop and the moped sprite before the base kill.
        KillBreath();
        KillMoped();
        base.Kill();
    }
}
