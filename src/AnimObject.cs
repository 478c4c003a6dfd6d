/*
 * A level animation that waits for a start condition picked at construction, then plays once or
 * loops through a sub-animation taken from gfx. The constructor sets a status string, and
 * DoFrameEvent dispatches on it every frame. The wait handlers call CheckStartAnim, which moves
 * status on and calls StartAnim to create or restart the sub-animation. CheckBeHurt and EventCall
 * can trigger the same start from outside. ActivateObject and InactivateObject add and remove the
 * object from the object system's hurtable list, and Kill clears references and then inactivates.
 */
using UnityEngine;

public class AnimObject : GeneralObject
{
	private static string RUN = "run";
	private static string FX = "fx";
	
	/// <summary>
	/// Drives DoFrameEvent; besides RUN it holds "runShot", "waitShot", "waitTime", "waitPlayer",
	/// "waitExplosion", "waitBounty", "enemyAnim" or "killed".
	/// </summary>
	private string status = RUN;
	private string animName;
	
	private string layerName;
	private int sortingOrder;
	private int appearTime;
	private Rect appearRect;
	private string bountyId;
	private int bountyHurt;
	private bool move;
	private bool isActive;
	private bool startAtKill;
	private bool firstRun;
	private bool shot;
	private int dir;
	public SubAnimLoop subAnim;
	
	/// <summary>
	/// These hold the main animation while an idle animation plays; StartAnim swaps them back in on
	/// its second call.
	/// </summary>
	private Sprite[] activeFrames;
	private int[] activeAnimArray;
	private bool doIdleAnim;
	private bool activeMove;
	private Sprite[] frames;
	private int[] animArray;
	private string enemyId;
	private bool startEnemy;
	private Rect enemyRect;
	private Rect bombRect;
	private bool aimEnemy;
	private SoundObject soundObject;
	private SoundObject idleSoundObject;
	private int coverTiles;
	private int syncId;
	private bool useTint;

	public AnimObject (Main inMain, string inAnimName, int inX = 0, int inY = 0, 
		int inAppear = 0, int inAppearX = 0, int inAppearY = 0, int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0, 
		string inBountyId = null, int inBountyHurt = 0, SoundObject inSoundObject = null, int inDir = 1, string inIdleAnim = "", 
		string inEnemyId = null, int inTiles = 0, int inSyncId = 0, SoundObject inIdleSoundObject = null)
	{
		SetGeneralVars(inMain, inX, inY);
		animName = inAnimName;
		AnimValues.AnimData animData = gfx.GetAnimData(animName);
		
		soundObject = inSoundObject;
		idleSoundObject = inIdleSoundObject;
		
		if (animData.gfxName == FX) {
			frames = gfx.effectSheet;
		} else {
			frames = gfx.GetLevelGfx("LevelObjects/Anims/" + animData.gfxName);
		}
		firstRun = true;
		dir = inDir;
		coverTiles = inTiles;
		
		animArray = animData.anim;
		layerName = animData.layer;
		sortingOrder = animData.sorting;
		move = animData.move;
		startAtKill = animData.startAtKill;
		
		appear = false;
		hitRect = animData.hitRect;	
		// syncId stays 0 unless positive, so the sync branches in ActivateObject and EventCall
		// only run for positive ids.
		if (inSyncId > 0) {
			syncId = inSyncId;
		}
		
		// A hit rect with height makes the animation shootable and is moved into world space;
		// startAtKill waits for a shot before playing, otherwise it plays until shot.
		if (hitRect.height > 0) {
			hitRect.x = inX+hitRect.x;
			hitRect.y = inY+hitRect.y;
			if (startAtKill) {
				status = "waitShot";
				if (soundObject != null) {
					soundObject.SetWaitForAnim();
				}
			} else {
				status = "runShot";
			}
		}
		// Later checks overwrite status, so enemy beats bounty, bounty beats appear, and appear
		// beats the timer; a pending timer is still honoured later by CheckStartAnim.
		appearTime = inAppearTime;
		if (appearTime > 0) {
			status = "waitTime";			
		}
		
		if (inAppear > 0 && inAppearWidth != 0) {
			appear = true;
			// The trigger area is widened by 2 px on each side, e.g. x 100 and width 50 give
			// 98..152.
			appearRect = new Rect(inAppearX-2, inAppearY-2, inAppearWidth+4, inAppearHeight+4);
			
			int tx = (int)appearRect.x;
			int ty = (int)appearRect.y;
			// On each axis the trigger point moves to the area's far edge when the object lies
			// before it, e.g. x 50 against an area ending at 152 gives tx 152.
			if (x < tx+(int)appearRect.width) {
				tx = (int)(appearRect.x+appearRect.width);
			}
			if (y < ty+(int)appearRect.height) {
				ty = (int)(appearRect.y+appearRect.height);
			}
			SetTrigger(tx, ty);
			
			if (inAppear == 1) {
				status = "waitPlayer";
			} else if (inAppear == 2) {
				status = "waitExplosion";
			}
		}
		// Only values 1..99 are used; DoWaitBounty compares them as a fraction.
		if (inBountyHurt > 0 && inBountyHurt < 100) {
			bountyId = inBountyId;
			bountyHurt = inBountyHurt;
			if (bountyId == null) {
				bountyId = "bounty";
			}
			status = "waitBounty";
		}
		// The main animation is stashed and the idle one plays until the start condition fires.
		if (inIdleAnim != null && inIdleAnim != "") {
			doIdleAnim = true;
			activeFrames = frames;
			activeAnimArray = animArray;
			activeMove = move;		
			animData = gfx.GetAnimData(inIdleAnim);
			
			move = animData.move;
			animArray = animData.anim;
			if (animData.gfxName == FX) {
				frames = gfx.effectSheet;
			} else {
				frames = gfx.GetLevelGfx("LevelObjects/Anims/" + animData.gfxName);
			}
		}
		if (inEnemyId != null && inEnemyId != "") {
			enemyId = inEnemyId;
			status = "enemyAnim";
			
			if (os.useTint) {
				useTint = true;
			}
			
			Sprite frameSize = frames[animArray[0]];
			// Both rects are sized from the first frame: enemyRect reaches 120 px past each side,
			// and bombRect 30 px; both run from 20 px above the frame top to 8 px below y.
			enemyRect = new Rect(x-120f, y-frameSize.bounds.size.y-20f, frameSize.bounds.size.x+240f, frameSize.bounds.size.y+28f);
			bombRect = new Rect(x-30f, y-frameSize.bounds.size.y-20f, frameSize.bounds.size.x+60f, frameSize.bounds.size.y+28f);
		}
		
		SetWidestMargins ();
	}

	/// <summary>
	/// Samples every 2nd entry of animArray, or every 4th for moving anims, as frame indices, e.g.
	/// length 8 with move gives indices at positions 0 and 4; values outside 0..998 are skipped.
	/// </summary>
	private void SetWidestMargins ()
	{
		int biggestX = 0;
		int biggestY = 0;
		float tempX;
		float tempY;
		int increment = 2;
		if (move) {
			increment = 4;
		}
		int cycles = (animArray.Length/increment);
		for (int i = 0; i < cycles; i++) {
			int index = animArray[i*increment];
			if (index > -1 && index < 999) {
				tempX = frames[index].bounds.size.x;
				tempY = frames[index].bounds.size.y;
				
				if (tempX > biggestX) {
					biggestX = (int)tempX;
				}
				if (tempY > biggestY) {
					biggestY = (int)tempY;
				}
			}
		}
		
		SetMargins(biggestX, biggestY);
	}

	public override void ActivateObject ()
	{
		// Guards against registering twice.
		if (isActive) {
			return;
		}
		if (status == "waitExplosion" || status == "runShot" || status == "waitShot") {
			os.AddCanBeHurt(this);
		}
		// An idle animation starts at activation whatever the status, without sounds.
		if (status == RUN || status == "runShot" || doIdleAnim) {
			StartAnim(false);
		}
		if (status == "waitPlayer") {
			DoWaitPlayer();
		}
		isActive = true;
		
		// EventCall zeroes syncId before calling this method, so the sync it triggers does not
		// call SyncAnims again.
		if (syncId > 0) {
			os.SyncAnims(syncId);
		}
	}
	
	public override void InactivateObject ()
	{
		if (!isActive) {
			return;
		}
		if (status == "waitExplosion" || status == "runShot" || status == "waitShot") {
			os.RemoveCanBeHurt(this);
		}
		if (subAnim != null) {
			gfx.ReturnSubAnim(subAnim);
			subAnim = null;
			if (enemyId != null) {
				// Enemy animations are made hurtable in StartAnim, so they are removed here as
				// well.
				os.RemoveCanBeHurt(this);
			}
		}
		isActive = false;
	}

	public override void Kill ()
	{
		animArray = null;
		frames = null;
		activeAnimArray = null;
		activeFrames = null;
		keepInactive = false;
		isOK = false;
		if (soundObject != null) {
			soundObject = null;
		}
		if (status == "waitExplosion") {
			os.RemoveCanBeHurt(this);
		}
		if (aimEnemy) {
			os.RemoveAimObject(this);
			aimEnemy = false;
		}
		if (idleSoundObject != null) {
			idleSoundObject = null;
		}		
		// Status becomes "killed" before InactivateObject, so the status-based removal there does
		// not run.
		status = "killed";
		if (isActive) {
			InactivateObject();
		}
	}

	public override void DoFrameEvent ()
	{
		// The idle animation advances alongside whatever the status handler does.
		if (doIdleAnim) {
			DoRun();
		}
		if (status == RUN) {
			DoRun();
		} else if (status == "runShot") {
			DoRunUntilShot();
		} else if (status == "waitPlayer") {
			DoWaitPlayer();
		} else if (status == "waitBounty") {
			DoWaitBounty();
		} else if (status == "waitShot") {
			DoWaitShot();
		} else if (status == "waitTime") {
			DoWaitTime();
		} else if (status == "enemyAnim") {
			DoEnemyAnim();
		}
	}
	
	private void DoRun ()
	{
		// A false result means the sub-animation has ended, and the object kills itself.
		if (subAnim.FrameEvent() == false) {
			Kill();
		}
	}

	private void DoWaitPlayer ()
	{
		if (os.CheckPlayersHitRect(appearRect)) {
			CheckTellEnemies();
			CheckStartAnim();
		}
	}

	private void CheckTellEnemies ()
	{
		// Clearing enemyId starts the enemies only once; startEnemy keeps GetAim answering.
		if (enemyId != null) {
			os.StartEnemiesFromAnim(enemyId);
			enemyId = null;
			os.RemoveCanBeHurt(this);
			startEnemy = true;
		}
	}

	private void DoWaitBounty ()
	{
		// E.g. bountyHurt 40 starts the animation once the bounty's value is 0.4 or lower.
		if (bountyHurt/100f >= os.GetBountyHurt(bountyId)) {
			CheckStartAnim();
		}
	}

	private void DoWaitShot ()
	{
		// shot is set by CheckBeHurt when a throwable overlaps hitRect.
		if (os.CheckGotShot(-1, hitRect.x, hitRect.xMax, hitRect.y, hitRect.yMax, false, 0, false) != null || shot) {
			shot = false;
			// An empty rect means the object no longer counts as shootable.
			hitRect = new Rect();
			status = RUN;
			StartAnim(true);
		}
	}

	private void DoWaitTime ()
	{
		appearTime--;
		if (appearTime <= 0) {
			CheckStartAnim();
		}
	}

	public override int GetAim (int inDir, float inX, float inY, bool inNotClose = false)
	{
		// Returns 1 only while enemies are pending or started and the point is inside enemyRect.
		if (enemyId == null && !startEnemy) {
			return 0;
		}
		if (enemyRect.Contains(new Vector2(inX, inY))) {
			return 1;
		}
		return 0;
	}

	public override bool CheckBeHurt (Hurt.Standard inHurt)
	{
		if (status == "runShot" || status == "waitShot") {
			if (inHurt.type == "throwable") {
				Hurt.Throwable hurt = (Hurt.Throwable)inHurt;			
				ThrowableBase b = hurt.throwable;
				
				if (b.GetBulletHurtArray(-1, hitRect.x, hitRect.xMax, hitRect.y, hitRect.yMax, false) != null) {
					if (b.targetsHit != null) {
						b.targetsHit.Add(this);
					}
					shot = true;
					// The hit is recorded through shot and handled by the next frame's check, so
					// false is returned.
					return false;
				}
			}
		} else if (status == "waitExplosion") {
			if (inHurt.type != "bomb") {
				return false;
			}
			// The bomb's position must lie inside the trigger area, edges included.
			if (inHurt.x < appearRect.x) {
				return false;
			} else if (inHurt.y < appearRect.y) {
				return false;
			} else if (inHurt.x > appearRect.xMax) {
				return false;
			} else if (inHurt.y > appearRect.yMax) {
				return false;
			}
			CheckStartAnim();
			return true;
		} else if (status == "enemyAnim") {
			if (inHurt.type == "checkhit" || inHurt.type == "fire") {
				if (inHurt.x < bombRect.x) {
					return false;
				} else if (inHurt.x > bombRect.xMax) {
					return false;
				} else if (inHurt.y < bombRect.y) {
					return false;
				} else if (inHurt.y > bombRect.yMax) {
					return false;
				} 
				CheckTellEnemies();
				CheckStartAnim();
				return true;
			} else if (inHurt.type == "throwable") {
				Hurt.Throwable hurt = (Hurt.Throwable)inHurt;			
				ThrowableBase b = hurt.throwable;
				
				if (b.GetBulletHurtArray(1, enemyRect.x, enemyRect.xMax, enemyRect.y, enemyRect.yMax, false) != null) {
					if (b.targetsHit != null) {
						b.targetsHit.Add(this);
					}
					CheckTellEnemies();
					CheckStartAnim();
					return false;
				}
			}
		}
		return false;
	}

	private void DoEnemyAnim ()
	{
		if (os.CheckGotShot(1, enemyRect.x, enemyRect.xMax, enemyRect.y, enemyRect.yMax, false, 0, false) != null) {
			CheckTellEnemies();
			CheckStartAnim();
			return;
		}
		DoWaitPlayer();
	}
	
	private void DoRunUntilShot ()
	{
		if (os.CheckGotShot(-1, hitRect.x, hitRect.xMax, hitRect.y, hitRect.yMax, false, 0, false) != null || shot) {
			shot = false;
			Kill();
			return;
		} 
		DoRun();
	}

	/// <summary>
	/// Checks in a fixed order: a remaining delay comes first, and DoWaitTime calls back once it
	/// reaches 0.
	/// </summary>
	private void CheckStartAnim ()
	{
		if (appearTime > 0) {
			status = "waitTime";
			return;
		}
		if (hitRect.height > 0) {
			// startAtKill only moves to waitShot; DoWaitShot starts the animation later.
			if (startAtKill) {
				status = "waitShot";
				return;
			} else {
				status = "runShot";
				StartAnim(true);
				return;
			}
		} else {
			status = RUN;
			
		}
		StartAnim(true);
		// firstRun is cleared only on the plain run path.
		firstRun = false;
	}

	private void StartAnim (bool inSounds = false)
	{
		// Sounds are used once: the start sound is dropped after playing and the idle sound is
		// killed.
		if (inSounds) {
			if (soundObject != null) {
				soundObject.StartSound();
				soundObject = null;
			}
			if (idleSoundObject != null) {
				idleSoundObject.Kill();
				idleSoundObject = null;
			}
		}
 
		bool noAddTiles = false;
		// The first call creates the sub-animation; while an idle animation plays, cover tiles are
		// held back until the second call swaps in the main animation and restarts it.
		if (subAnim == null) {
			subAnim = gfx.GetSubAnim(animArray, frames, (int)x, (int)y, layerName, sortingOrder, move, dir, 0, sortingOrder, firstRun, useTint);
			if (doIdleAnim) {
				noAddTiles = true;
			}
		} else {
			if (doIdleAnim) {
				doIdleAnim = false;
				frames = activeFrames;
				animArray = activeAnimArray;
				move = activeMove;
				activeFrames = null;
				activeAnimArray = null;
			}
			subAnim.Start(animArray, frames, (int)x, (int)y, layerName, sortingOrder, move, dir, 0, sortingOrder, firstRun, useTint);
		}
		if (enemyId != null) {
			os.AddCanBeHurt(this);
			if (!aimEnemy) {
				os.AddAimObject(this);
				aimEnemy = true;
			}
		}
		if (!noAddTiles && coverTiles > 0) {		
			// Cover objects are placed 16 px apart, starting 8 px right of x at y plus marginY,
			// once.
			int startY = (int)y + marginY;
			int startX = (int)x + 8;
			for (int i = 0; i < coverTiles; i++) {
				os.AddLevelObject(new Cover(main, startX + (i*16), startY));
			}
			coverTiles = 0;
		}
	}

	public override bool EventCall (string inVer, params float[] inVal)
	{
		// An event carrying this animation's name kills it.
		if (inVer == animName) {
			Kill();
			return true;
		}
		if (inVer == "Tomahawk1" || inVer == "Tomahawk2") {
			if (status != RUN) {
				CheckTellEnemies();
				CheckStartAnim();
			}
		}
		if (inVer == "sync" + syncId && syncId > 0 && !isActive) {
			int tempId = syncId;
			syncId = 0;
			ActivateObject();
			activated = true;
			os.ActivateObject(this);
			syncId = tempId;
		}
		return false;
	}
}
