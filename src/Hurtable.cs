using UnityEngine;

/// <summary>
/// Level object that can take damage. Game hands every Hurt.* record to CheckBeHurt; the record's
/// type picks the check (bomb, laser, flame, fire, throwable, bullet, melee, checkhit), and a hit
/// ends in DoGetHurt(type, damage, dir). Bullets are picked up each frame by CheckShot through
/// the bullet collider. Burning (flameLength) runs through DoBurning.
/// </summary>
public class Hurtable : GeneralObject {

	/// <summary>
	/// Victim kind, for gore, disintegration and voice lines. None for objects and machines.
	/// </summary>
	public enum Type { None, Human, Dog }

	/// <summary>
	/// Called with the hurt array from Game.CheckGotShot when the bullet collider is hit.
	/// </summary>
	public delegate void ReactShotAction(int[] inHurtArray);

	protected const int DirL = -1;
	protected const int DirR = 1;

	public Type type = Type.None;

	public bool canBeHurt;
	private bool inCover;

	// Hit box, measured from (x - xOffset, y - yOffset): left, right and up are distances,
	// bottom reaches below.
	public float xOffset;
	public float hitLeft;
	public float hitRight;
	public float hitTop;
	public float hitBottom;

	public BulletCollider bulletCollider;
	private bool bulletSizeSet;

	// Who dealt the last hurt, with what kind and weapon.
	public Hurt.Source killSource = Hurt.Source.undefined;
	public string killType = "";
	public int killWeapon;

	// Burning: flameLength counts down, every fireMaxTime/6 frames the object takes fireDamage.
	public int flameLength;
	public int flameTime;
	public int fireDamage = 5;
	public int fireMaxTime = 120;
	public bool fireImmune;

	/// <summary>
	/// Setting it calls CoverChange when the value changes.
	/// </summary>
	public bool InCover {
		get { return inCover; }
		set {
			if (inCover == value) return;
			inCover = value;
			CoverChange();
		}
	}

	public Hurtable() {
		bulletCollider = new BulletCollider(DoHurtShot);
	}

	/// <summary>
	/// Sets the hit box. inCanHurtPlayer is passed by bosses, doors, mines and birds; nothing in the
	/// hurt checks depends on it.
	/// </summary>
	public void SetHitSize(int inLeft, int inRight, int inTop, int inBottom = 0, bool inCanHurtPlayer = false) {
		hitLeft = inLeft;
		hitRight = inRight;
		hitTop = inTop;
		hitBottom = inBottom;
		// The bullet box follows the hit box until SetBulletHitSize gives it its own size.
		if (!bulletSizeSet) {
			bulletCollider.SetSize(inLeft, inRight, inTop, inBottom);
		}
	}

	public void SetBulletHitSize(int inLeft, int inRight, int inTop, int inBottom = 0, ReactShotAction inReaction = null, int inMinDistance = 0, bool inCrate = false) {
		bulletSizeSet = true;
		bulletCollider.SetSize(inLeft, inRight, inTop, inBottom);
		bulletCollider.minDistance = inMinDistance;
		bulletCollider.crate = inCrate;
		bulletCollider.reactionAction = inReaction != null ? inReaction : DoHurtShot;
	}

	/// <summary>
	/// Puts the object on (or takes it off) Game's lists of objects that hurts are checked against and that
	/// shots aim at (GetAim).
	/// </summary>
	public virtual void SetCanBeHurt(bool inCanBeHurt) {
		canBeHurt = inCanBeHurt;
		if (canBeHurt) {
			os.AddCanBeHurt(this);
			os.AddAimObject(this);
		} else {
			os.RemoveCanBeHurt(this);
			os.RemoveAimObject(this);
		}
	}

	public virtual bool CheckIfHurtable() {
		return true;
	}

	public virtual bool CheckIfShootable() {
		return canBeHurt && !InCover;
	}

	protected virtual void CoverChange() {}

	public override bool CheckBeHurt(Hurt.Standard inHurt) {
		return CheckHurt(inHurt);
	}

	protected virtual bool CheckHurt(Hurt.Standard inHurt) {
		if (!CheckIfHurtable() && !inHurt.alwaysHurt) return false;
		return CheckHurtStandard(inHurt);
	}

	/// <summary>
	/// Sends each kind of hurt to its own check.
	/// </summary>
	protected virtual bool CheckHurtStandard(Hurt.Standard inHurt) {
		switch (inHurt.type) {
			case "checkhit":
				return CheckHit(inHurt);
			case "meleeCheckHit":
				return inHurt is Hurt.Melee && CheckHitMelee((Hurt.Melee)inHurt) != 0;
			case "bomb":
				return CheckHurtBomb((Hurt.Bomb)inHurt);
			case "laser":
				return CheckHurtLaser((Hurt.Laser)inHurt);
			case "flame":
				return CheckHurtFlame((Hurt.Flame)inHurt);
			case "fire":
				return CheckHurtFire(inHurt);
			case "throwable":
				return CheckHurtThrowableAsBullet((Hurt.Throwable)inHurt);
			case "bullet":
				return CheckHurtBullet((Hurt.Bullet)inHurt);
		}
		if (inHurt is Hurt.Melee) {
			return CheckHurtMelee((Hurt.Melee)inHurt);
		}
		return false;
	}

	protected virtual bool CheckHit(Hurt.Standard inHurt) {
		return CheckStandardHit(inHurt.x, inHurt.y);
	}

	protected virtual bool CheckStandardHit(float inX, float inY) {
		float midX = x - xOffset;
		float baseY = y - yOffset;
		return inX >= midX - hitLeft && inX <= midX + hitRight && inY >= baseY - hitTop && inY <= baseY + hitBottom;
	}

	/// <summary>
	/// Direction of a melee strike that reaches the hit box (1 or -1), 0 for a miss.
	/// </summary>
	protected virtual int CheckHitMelee(Hurt.Melee inHurt) {
		float midX = x - xOffset + (hitRight - hitLeft) / 2f;
		float midY = y - yOffset - (hitTop - hitBottom) / 2f;
		if (inHurt.player != null) {
			return os.GetHitEnemyDir(midX, midY, inHurt.x, inHurt.y, inHurt.player, 46 + (hitLeft + hitRight) / 2f, 34 + (hitTop + hitBottom) / 2f);
		}
		if (Mathf.Abs(inHurt.x - midX) < 40 && Mathf.Abs(inHurt.y - midY) < 40) {
			return inHurt.x < midX ? 1 : -1;
		}
		return 0;
	}

	protected virtual bool CheckHurtMelee(Hurt.Melee inHurt) {
		int dir = CheckHitMelee(inHurt);
		if (dir == 0) return false;
		return DoHurtMelee(inHurt, dir);
	}

	protected virtual bool DoHurtMelee(Hurt.Melee inHurt, int inDir) {
		killSource = inHurt.source;
		killType = inHurt.type;
		int damage = 20;
		if (inHurt.player != null) {
			killWeapon = inHurt.player.weaponId;
			if (inHurt.type == "melee") {
				damage = inHurt.player.GetMeleeHitEnemy(health <= inHurt.player.weaponDamage);
			} else {
				snd.PlayKick();
			}
		}
		os.AddHitFlash(x - xOffset, y - yOffset - hitTop / 2f);
		return DoGetHurt(inHurt.type, damage, inDir);
	}

	protected virtual bool CheckHurtBomb(Hurt.Bomb inHurt) {
		// Distance from the blast to the middle of the hit box, minus the box's half size.
		float midX = x - xOffset + (hitRight - hitLeft) / 2f;
		float midY = y - yOffset - (hitTop - hitBottom) / 2f;
		float dist = Mathf.Sqrt(Mathf.Pow(inHurt.x - midX, 2) + Mathf.Pow(inHurt.y - midY, 2));
		dist = Mathf.Max(0, dist - Mathf.Min(hitLeft + hitRight, hitTop + hitBottom) / 2f);
		if (dist >= inHurt.range) return false;
		// Full power within a third of the range, falling to 1% at the edge (as for players).
		float power = os.LimitVal(1.5f - dist / inHurt.range * 1.5f, 0.01f, 1);
		return DoHurtBomb(inHurt, power, inHurt.range);
	}

	protected virtual bool DoHurtBomb(Hurt.Bomb inHurt, float inPower, float inRange = 0) {
		killSource = inHurt.source;
		killType = "bomb";
		killWeapon = 0;
		int dir = inHurt.x < x ? 1 : -1;
		return DoGetHurt("bomb", Mathf.CeilToInt(inHurt.damage * inPower), dir);
	}

	protected virtual bool CheckHurtLaser(Hurt.Laser inHurt) {
		float midX = x - xOffset;
		float baseY = y - yOffset;
		if (midX + hitRight < inHurt.minX || midX - hitLeft > inHurt.maxX) return false;
		if (inHurt.y < baseY - hitTop || inHurt.y > baseY + hitBottom) return false;
		return DoHurtLaser(inHurt);
	}

	protected virtual bool DoHurtLaser(Hurt.Laser inHurt) {
		killSource = inHurt.source;
		killType = "laser";
		int dir = inHurt.x - x > 0 ? -1 : 1;
		return DoGetHurt("laser", inHurt.damage, dir);
	}

	protected virtual bool CheckHurtFlame(Hurt.Flame inHurt) {
		if (!CheckStandardHit(inHurt.x, inHurt.y)) return false;
		return DoHurtFlame(inHurt);
	}

	/// <summary>
	/// A flame sets the object burning for a while and deals its damage once.
	/// </summary>
	protected virtual bool DoHurtFlame(Hurt.Flame inHurt) {
		if (fireImmune) return false;
		// A flame hurts each object once: it keeps its targets in ignoreTargets.
		if (inHurt.ignoreTargets != null) inHurt.ignoreTargets.Add(this);
		killSource = inHurt.source;
		killType = "flame";
		if (flameLength < fireMaxTime) flameLength = fireMaxTime;
		return DoGetHurt("flame", inHurt.damage, inHurt.x < x ? 1 : -1);
	}

	protected virtual bool CheckHurtFire(Hurt.Standard inHurt) {
		if (!CheckStandardHit(inHurt.x, inHurt.y)) return false;
		DoHurtFire(inHurt);
		return true;
	}

	/// <summary>
	/// Fire on the ground sets the object burning; the damage comes from DoBurning.
	/// </summary>
	protected void DoHurtFire(Hurt.Standard inHurt) {
		if (fireImmune) return;
		killSource = inHurt.source;
		killType = "fire";
		if (flameLength < fireMaxTime) flameLength = fireMaxTime;
	}

	protected virtual bool CheckHurtThrowableAsBullet(Hurt.Throwable inHurt) {
		if (!CheckIfShootable()) return false;
		int[] hurtArray = inHurt.throwable.GetBulletHurtArray(isHostile ? 1 : -1, x - xOffset - bulletCollider.hitLeft, x - xOffset + bulletCollider.hitRight, y - yOffset - bulletCollider.hitTop, y - yOffset + bulletCollider.hitBottom, true, bulletCollider.minDistance);
		if (hurtArray == null) return false;
		if (inHurt.throwable.targetsHit != null) inHurt.throwable.targetsHit.Add(this);
		killSource = inHurt.source;
		killType = "throwable";
		killWeapon = hurtArray[6];
		bulletCollider.reactionAction(hurtArray);
		return true;
	}

	private bool CheckHurtBullet(Hurt.Bullet inHurt) {
		if (!CheckIfShootable()) return false;
		if (!CheckStandardHit(inHurt.x, inHurt.y)) return false;
		killSource = inHurt.source;
		killType = "bullet";
		killWeapon = inHurt.hurtArray[6];
		bulletCollider.reactionAction(inHurt.hurtArray);
		return true;
	}

	/// <summary>
	/// Takes every bullet that overlaps the bullet box this frame; true when any hit.
	/// </summary>
	protected virtual bool CheckShot() {
		if (!CheckIfShootable()) return false;
		bool hit = false;
		int[] hurtArray;
		do {
			hurtArray = os.CheckGotShot(isHostile ? 1 : bulletCollider.targetVer, x - xOffset - bulletCollider.hitLeft, x - xOffset + bulletCollider.hitRight, y - yOffset - bulletCollider.hitTop, y - yOffset + bulletCollider.hitBottom, true, bulletCollider.minDistance, bulletCollider.crate);
			if (hurtArray != null) {
				hit = true;
				killSource = (Hurt.Source)hurtArray[8];
				killType = "bullet";
				killWeapon = hurtArray[6];
				bulletCollider.reactionAction(hurtArray);
				// Bullet type 19 stays in flight after a hit, so it is taken once a frame.
				if (hurtArray[7] == 19) break;
			}
		} while (hurtArray != null && CheckIfShootable());
		return hit;
	}

	protected virtual void DoHurtShot(int[] inHurtArray) {
		DoGetHurt("bullet", inHurtArray[0], inHurtArray[1]);
	}

	/// <summary>
	/// Takes the damage; true when the hurt counted. What dying means is up to each object.
	/// </summary>
	protected virtual bool DoGetHurt(string inVer, int inVal = 0, int inDir = 0) {
		if (!CheckIfHurtable()) return false;
		health -= inVal;
		if (health < 0) health = 0;
		return true;
	}

	protected virtual void StartBzz(int inVer = 0) {}

	/// <summary>
	/// Runs the burning: a flame effect every 6 frames and fireDamage every fireMaxTime/6 frames.
	/// </summary>
	protected void DoBurning() {
		if (flameLength <= 0) return;
		flameLength--;
		flameTime++;
		if (flameTime % 6 == 1) FlameEffect();
		if (flameTime % Mathf.Max(1, fireMaxTime / 6) == 0 && CheckIfHurtable()) {
			DoGetHurt("fire", fireDamage, 0);
		}
		if (flameLength == 0) {
			flameTime = 0;
			StopBurning();
		}
	}

	protected virtual void FlameEffect() {
		os.effects.AddEffect("flame", 3, x - xOffset - hitLeft + Random.Range(0f, hitLeft + hitRight), y - yOffset - Random.Range(0f, hitTop));
	}

	protected virtual void StopBurning() {}

	/// <summary>
	/// The killing player says a gore line ("Gibbed"), sooner after an explosive weapon.
	/// </summary>
	protected void TriggerGoredVoiceline(bool inExplosive) {
		if (killSource != Hurt.Source.player1 && killSource != Hurt.Source.player2) return;
		Player killer = os.GetPlayerFromNr((int)killSource);
		if (killer == null) return;
		killer.ClearVoiceDelayedIfVoiceline("SuccessfulKill");
		killer.StartVoiceDelayed("Gibbed", inExplosive ? 20 : 30, false, 7f, 0.5f);
	}

	/// <summary>
	/// The killing player says a kill line when not in danger.
	/// </summary>
	protected void TriggerKillVoiceline() {
		if (killSource != Hurt.Source.player1 && killSource != Hurt.Source.player2) return;
		if (os.GetPlayerInDanger((int)killSource)) return;
		Player killer = os.GetPlayerFromNr((int)killSource);
		if (killer == null) return;
		killer.StartVoiceDelayed("SuccessfulKill", 30, false, 7f, 0.5f);
	}
}
