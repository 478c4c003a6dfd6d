using UnityEngine;

/// <summary>
/// Friendly police officer of the tutorial and intro scenes. status picks what he does: "idle"
/// and "firstguard" stand and watch the players, "exitCarN" gets out of a police car (officer N
/// a little later than the one before), "run" runs ahead, and "none" leaves him to the scene
/// that owns him. Enemy bullets can kill him ("dying", then "dead"); he talks through voice.
/// </summary>
public class PoliceNpc : Hurtable {
	public SpriteObject body;
	public Voice voice;
	public string status;
	public string aiStatus;
	public int time;
	public int startHealth;

	private Sprite[] frames;
	private int dir;
	private bool runVersion;
	private float runSpeed = 1f;
	private float speedX;
	private float speedY;
	private int exitDelay;
	private int frameNr;

	// Frames of the officer's sheet: standing, the run cycle and lying dead.
	private const int STAND_FRAME = 0;
	private const int RUN_FIRST = 1;
	private const int RUN_FRAMES = 6;
	private const int DEAD_FRAME = 30;

	public PoliceNpc(Main inMain, string inVersion, int inX, int inY, int inDir, string inAnim, string inStatus, int inSortingOrder) {
		SetGeneralVars(inMain, inX, inY);
		dir = inDir;
		frames = gfx.GetLevelGfx("Enemies/Enemy" + inVersion);
		body = new SpriteObject(main, "police" + inVersion, frames[STAND_FRAME], inX, inY, null, "Enemies1", inSortingOrder);
		body.SetDir(dir);
		voice = new Voice(main, body.sprite, 0f, -40f, "!", null, 2);
		health = 60;
		startHealth = health;
		SetHitSize(9, 9, 40);
		// Only enemy (ownerless) bullets hit him.
		bulletCollider.targetVer = 3;
		status = inStatus;
		aiStatus = "none";
		// "none" as anim: he is not shown until his scene starts him (inside a car).
		if (inAnim == "none") body.SetSprite(null);
		if (status.StartsWith("exitCar")) {
			int nr;
			int.TryParse(status.Substring(7), out nr);
			exitDelay = nr * 20;
			status = "exitCar";
		} else if (status == "idle" || status == "firstguard") {
			aiStatus = "idle";
		}
		SetMargins(40, 60);
	}

	/// <summary>
	/// Runs at inSpeed instead of walking when he moves (getting out of the car).
	/// </summary>
	public void SetRunVersion(bool enable, float inSpeed) {
		runVersion = enable;
		runSpeed = inSpeed;
	}

	public void SetFrame(int inFrame) {
		body.SetSprite(frames[inFrame]);
	}

	/// <summary>
	/// Says the level clip inClip; with checkTime only when no comment was heard lately.
	/// </summary>
	public bool PlayVoice(string inClip, bool checkTime = false) {
		if (checkTime && !snd.CheckAnyCommentTime(0.5f)) return false;
		return snd.PlayVoice(inClip, voice);
	}

	public override void ActivateObject() {
		body.SetActive(true);
		if (status == "exitCar") time = 0;
	}

	public override void InactivateObject() {
		body.SetActive(false);
		if (canBeHurt) SetCanBeHurt(false);
	}

	public override void DoFrameEvent() {
		time++;
		if (status == "exitCar") {
			DoExitCar();
		} else if (status == "idle" || status == "firstguard") {
			DoIdle();
		} else if (status == "run") {
			DoRun();
		} else if (status == "dying") {
			DoDying();
		}
	}

	private void DoExitCar() {
		if (time < exitDelay) return;
		int walkTime = time - exitDelay;
		if (walkTime == 0) body.SetSprite(frames[STAND_FRAME]);
		// Steps 40 frames away from the car, then stands by.
		if (walkTime < 40) {
			x += (runVersion ? runSpeed : 0.6f) * dir;
			Animate();
			body.SetPos(x, y);
		} else {
			status = "idle";
			aiStatus = "idle";
			body.SetSprite(frames[STAND_FRAME]);
		}
	}

	private void DoIdle() {
		// Turns to the closest player now and then.
		if (time % 30 == 0) {
			Player player = os.GetClosestPlayer(x, y);
			int newDir = player.locX < x ? -1 : 1;
			if (newDir != dir) {
				dir = newDir;
				body.SetDir(dir);
			}
		}
	}

	private void DoRun() {
		CheckShot();
		if (status != "run") return;
		if (!os.IsLocWall(x + 10 * dir, y - 10)) x += runSpeed * 1.5f * dir;
		Animate();
		body.SetPos(x, y);
	}

	private void Animate() {
		if (time % 5 == 0) {
			frameNr = (frameNr + 1) % RUN_FRAMES;
			body.SetSprite(frames[RUN_FIRST + frameNr]);
		}
	}

	protected override bool DoGetHurt(string inVer, int inVal = 0, int inDir = 0) {
		if (status == "dying" || status == "dead") return false;
		health -= inVal;
		os.StartBlood(x, y - 25, inDir != 0 ? inDir : -dir, inVal);
		if (health <= 0) {
			health = 0;
			SetCanBeHurt(false);
			status = "dying";
			aiStatus = "dead";
			time = 0;
			speedX = (inDir != 0 ? inDir : -dir) * 1.5f;
			speedY = -3f;
		} else {
			gfx.SetHitColor(body.renderer);
		}
		return true;
	}

	private void DoDying() {
		if (time == 4) gfx.SetNormalColor(body.renderer);
		speedY += 0.25f;
		if (!os.IsLocWall(x + speedX, y - 10)) x += speedX;
		y += speedY;
		if (speedY > 0 && os.IsLocGround((int)x, (int)y)) {
			// Lands on the tile top and lies there.
			y = (int)(y / os.tileSize) * os.tileSize;
			status = "dead";
			time = 0;
			body.SetSprite(frames[DEAD_FRAME]);
		}
		body.SetPos(x, y);
	}

	public override void Kill() {
		if (canBeHurt) SetCanBeHurt(false);
		if (body != null) { body.Kill(); body = null; }
		if (voice != null) { voice.Kill(); voice = null; }
		frames = null;
		keepInactive = false;
		isOK = false;
	}
}
