/// <summary>
/// Bullet hit box of a Hurtable, set by SetHitSize/SetBulletHitSize: distances left, right and up
/// from the object's point, and down below it. A hit calls reactionAction with the hurt array.
/// </summary>
public class BulletCollider {
	/// <summary>
	/// Which bullets count for a non-hostile owner (Game.CheckGotShot inVer): -1 all, 1 players', 3 ownerless.
	/// </summary>
	public int targetVer = -1;
	public float hitLeft;
	public float hitRight;
	public float hitTop;
	public float hitBottom;
	public int minDistance;
	public bool crate;
	public Hurtable.ReactShotAction reactionAction;

	public BulletCollider(Hurtable.ReactShotAction inReaction) {
		reactionAction = inReaction;
	}

	public void SetSize(float inLeft, float inRight, float inTop, float inBottom) {
		hitLeft = inLeft;
		hitRight = inRight;
		hitTop = inTop;
		hitBottom = inBottom;
	}
}
