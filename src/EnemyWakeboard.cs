/*
 * A towed rider follows a parent grasshopper 110 units behind, draws a 21-link towline to it, and
 * attacks with a chainsaw when a player is ahead. UpdateLocation drives it on each call: it
 * targets the closest player, runs the run or turn state, applies vertical physics, then opens or
 * closes the attack and its looping saw sound. Run pins x behind the parent, while turn slides the
 * rider to the parent's other side and flips its facing. Frame markers 901 and 902 return the
 * rider to running or enter the attack. Dying and Kill detach it from the parent through
 * RemovePassenger and release the links.
 */
using UnityEngine;

public class EnemyWakeboard : EnemyBase {
	
	EnemyGrasshopper parent;
	SpriteObject[] towline;
	const int towlineLinks = 21;
	Rect hurtCollider;
	AudioSource chainsawSource;
	const int followDist = 110;
	
	public EnemyWakeboard (Main inMain, int inX, int inY, EnemyGrasshopper inParent, int inEnemyVersion = 26, int inAlternative = 0) {
		SetEnemyVars(inMain, inX, inY, inEnemyVersion, inAlternative, 3);
		snd.AddLevelClip("EnemySawStart", "Audio/Enemies/Enemies/chainsaw_start");
		snd.AddLevelClip("EnemySawLoop", "Audio/Enemies/Enemies/chainsaw_loop");
		snd.AddLevelClip("EnemySawStop", "Audio/Enemies/Enemies/chainsaw_end");
		parent = inParent;
		speedY = 0;
		healthBarOffset = -10;
		startHealth = os.gameValues.GetEnemyHP("Wakeboard");
		health = startHealth;
		AddAnim("wakeboardRun", new int[]{12, 1000});
		AddAnim("wakeboardTurn", new int[]{18, 40, 19, 40, 20, 1000});
		AddAnim("wakeboardFall", new int[]{13, 1000});
		AddAnim("wakeboardLand", new int[]{13, 4, 14, 40, 901, 1000});
		AddAnim("wakeboardStartAttack", new int[]{15, 7, 16, 7, 902, 1000});
		AddAnim("wakeboardAttack", new int[]{17, 2, 16, 2, 902, 1000});
		AddAnim("wakeboardRecoverAttack", new int[]{15, 7, 901, 1000});
		SetAnimPlayStatus("wakeboardRun");
		towline = new SpriteObject[towlineLinks];
		for(int i = 0; i<towlineLinks; i++) {
			// Each link is a separate sprite, shown and hidden together with the rider, and
			// DoTowline repositions and stretches them.
			towline[i] = new SpriteObject(main, "WakeBoardTowline"+i, frames[24], (int)x, (int)y, null, "Enemies2", -3);
		}
		enemy.SetLayer("Enemies2");
		SetSortingOrder(-4);
		SetHitSize(towlineLinks, 10, 35);
		hurtCollider = new Rect(0, 0, 22, 17);
		SetDir(-1);
		keepInactive = true;
		type = Hurtable.Type.Human;
	}

	public override void ActivateObject() {
		base.ActivateObject();
		for(int i = 0; i<towlineLinks; i++) {
			towline[i].SetActive(true);
		}
	}

	public override void InactivateObject() {
		base.InactivateObject();
		for(int i = 0; i<towlineLinks; i++) {
			towline[i].SetActive(false);
		}
	}

	public void StartTurn (float inSpeedX) {
		if (isOK) {
			speedX = inSpeedX;
			SetAnimPlayStatus("wakeboardTurn");
		}
	}

	public void UpdateLocation() {
		player = os.GetClosestPlayer(x, y);
		triggerOn = true;
		triggerX = (int)player.locX;
		triggerY = (int)player.locY;
		if (playStatus == "wakeboardRun") {
			DoRun();
		}else if (playStatus == "wakeboardTurn") {
			DoTurn();
		}
		DoPhysics();
		// The attack zone is within 300 units horizontally and 48 vertically, with the player on
		// the side the rider faces.
		if (Mathf.Abs(player.locX-x) < 300 && Mathf.Abs(player.locY-y) < 48 && ((player.locX < x && dir == -1) || (player.locX > x && dir == 1))) {
			if (animVer == "wakeboardAttack" || animVer == "wakeboardTurn") {
				// The 22 by 17 hurt box sits 20 units ahead of the rider's centre and ends 20
				// units above its feet. The push direction comes from which side of the parent the
				// player is on.
				hurtCollider.x = x-hurtCollider.width*0.5f+dir*20;
				hurtCollider.y = y-hurtCollider.height-20;
				os.CheckRectHurtPlayers(hurtCollider, (int)Mathf.Sign(player.locX-parent.x), 2, -3, 20, 3);
				if (chainsawSource == null) {
					chainsawSource = snd.StartEnemyLoop("EnemySawLoop", x-os.GetPlayerCenterX(), "level");
				}
			}else if (animVer == "wakeboardRun") {
				SetAnim("wakeboardStartAttack", false);
			}
		}else {
			// Leaving the zone stops the saw with its end clip and turns an attack into the
			// recover animation, which marker 901 then ends in running.
			if (chainsawSource != null && chainsawSource.isPlaying) {
				snd.StopEnemyLoopInstant(chainsawSource, "EnemySawStop", x-os.GetPlayerCenterX(), 1f);
				chainsawSource = null;
			}
			if (animVer == "wakeboardAttack") {
				SetAnim("wakeboardRecoverAttack", false);
			}
		}
		if (chainsawSource != null) {
			chainsawSource.volume = snd.GetDistanceVolume(x-os.GetPlayerCenterX(), 400, 1.5f);
			chainsawSource.panStereo = (x-os.GetPlayerCenterX())/250;
		}
	}

	protected void DoTowline() {
		float startX = x;
		float startY = y-21;
		float angle;
		float endX;
		float endY;
		float relX;
		float relY;
		float linkX;
		float linkY;
		switch (animFrameNr) {
		// The rope start is offset per animation frame so the anchor follows each sprite pose.
		case 12:
			startX += 12*dir;
			break;
		case 13:
			startX += -3*dir;
			startY = y-24;
			break;
		case 14:
			startX += 15*dir;
			break;
		case 15:
			startX += 11*dir;
			break;
		case 16:
			startX += 11*dir;
			break;
		case 17:
			startX += 11*dir;
			break;
		case 18:
			startX += -4*dir;
			startY = y-20;
			break;
		case 19:
			startX += -4*dir;
			startY = y-19;
			break;
		case 20:
			startX += -13*dir;
			startY = y-20;
			break;
		default:
			startX += 12*dir;
			break;
		}
		endX = parent.x+parent.GetDir()*20;
		endY = parent.y-25;
		relX = (int)startX;
		relY = Mathf.RoundToInt(startY);
		// Large height differences draw the rope as steps: even links are horizontal runs and odd
		// links are vertical drops, each pair advancing (i+2)/21 of the way. At i = 20 the
		// fraction exceeds 1, but Mathf.Lerp clamps it, and the bounds check skips the nonexistent
		// 22nd link.
		if (Mathf.Abs(startY - endY) >= 21) {
			//jalta ketto kotel
			for(int i = 0; i<towlineLinks; i+=2) {
				angle = (i+2f)/towlineLinks;
				linkX = (int)Mathf.Lerp(startX, endX, angle);
				linkY = Mathf.RoundToInt(Mathf.Lerp(startY, endY, angle));
				//1st rope
				towline[i].SetPos(relX, relY);
				towline[i].SetScaleX(linkX-relX-dir);
				towline[i].SetScaleY(1);
				//2nd rope
				if(i+1<towlineLinks) {
					towline[i+1].SetPos(linkX, relY+1);
					towline[i+1].SetScaleX(1);
					towline[i+1].SetScaleY(linkY-relY-1);
				}
				relX = linkX;
				relY = linkY;
			}
		}else {
			//egy kotel
			for(int i = 0; i<towlineLinks; i++) {
				angle = (i+1f)/towlineLinks;
				linkX = (int)Mathf.Lerp(startX, endX, angle);
				linkY = Mathf.RoundToInt(Mathf.Lerp(startY, endY, angle));
				towline[i].SetPos(relX, relY);
				towline[i].SetScaleX(linkX-relX);
				towline[i].SetScaleY(1);
				relX = linkX;
				relY = linkY;
			}
		}
	}

	protected void DoPhysics () {
		// Gravity applies only while the parent is lower. Otherwise, or on touching ground while
		// falling, y snaps to the tile row and vertical speed stops.
		if (parent.y > y && (speedY <= 0 || !os.IsLocGround((int)x, (int)y))) {
			speedY += 0.1f;
		}else {
			y = Mathf.FloorToInt(y/os.tileSize)*os.tileSize;
			speedY = 0;
		}
		y += speedY;
		SetPos(x, y);
	}

	protected void DoTurn () {
		// The target is the parent's other side from where DoRun places the rider.
		float relEndX = parent.x+dir*followDist;
		int dif = (int)(x-relEndX);
		// When far away, the rider closes at least 2 units per frame, or faster at the given
		// speedX. Within 20 units it moves an eleventh of the gap each frame, so a gap of 11
		// shrinks by 1. Within 1 unit the facing flips and running resumes.
		if (Mathf.Abs(dif) > 20) {
			x -= Mathf.Sign(dif)*Mathf.Max(Mathf.Abs(speedX), 2);
		}else {
			x = (relEndX+x*10f)/11;
		}
		if (Mathf.Abs(relEndX-x) < 1) {
			SetDir(dir*-1);
			SetAnimPlayStatus("wakeboardRun");
		}
		DoTowline();
	}

	protected void DoRun () {
		x = parent.x-dir*followDist;
		if (speedY > 0.3f) {
			if (os.IsLocGround((int)x, (int)(y+speedY)) && speedY > 0.5f) {
				SetAnim("wakeboardLand", false);
			}else {
				SetAnim("wakeboardFall", false);
			}
		}else if (animVer == "wakeboardFall" || animVer == "wakeboardLand") {
			SetAnim("wakeboardRun", false);
		}
		DoTowline();
	}

	protected override void ActionFromAnimationFrame (int inFrame) {
		// Marker 901 returns to running. Marker 902 starts or repeats the attack, which loops
		// because the attack sequence itself ends with 902.
		if (inFrame == 901) {
			SetAnim("wakeboardRun", false);
		}
		if (inFrame == 902) {
			SetAnim("wakeboardAttack", false);
		}
	}

	protected override void StartDying (string inVer = "", int inVal = 0, int inDir = 0) {
		// Scoring and detaching happen at the start of dying so the parent drops this passenger at
		// once. The towline sprites are only blanked here and are killed later in Kill.
		CheckScore();
		base.StartDying(inVer, inVal, inDir);
		snd.PlayDeath(gender, x-os.GetPlayerCenterX());
		if (parent != null) {
			parent.RemovePassenger();
			parent = null;
		}
		if (towline != null) {
			for (int i = 0; i<towlineLinks; i++) {
				towline[i].SetSprite(null);
			}
		}
		if (chainsawSource != null) {
			snd.StopEnemyLoopInstant(chainsawSource, "EnemySawStop", x-os.GetPlayerCenterX(), 1f);
			chainsawSource = null;
		}
	}

	protected override void DoDying () {
		// Debris uses frames 21 to 23, thrown with the rider's current horizontal speed in its
		// facing direction.
		os.flyingObjects.StartLargeDebris(new Sprite[]{frames[towlineLinks], frames[22], frames[23]},
		x, y, Mathf.Abs(speedX)*dir, -2, dir, 1000, 24, -8, 0.3f).SetAnimation(25, false, false, true);
		Kill();
	}

	public override void Kill () {
		if (chainsawSource != null) {
			snd.ReturnEnemyLoop(chainsawSource);
			chainsawSource = null;
		}
		if (parent != null) {
			parent.RemovePassenger();
			parent = null;
		}
		if (towline != null) {
			for (int i = 0; i<towlineLinks; i++) {
				towline[i].Kill();
			}
			towline = null;
		}
		base.Kill();
	}

	public void Toss(float inSpeed) {
		// Only when isOK is the speed set before dying, so the debris in DoDying flies with it.
		if (isOK) {
			speedX = inSpeed;
			StartDying();
			parent = null;
		}
	}

}
