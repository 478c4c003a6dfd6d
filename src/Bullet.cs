/*
 * A reusable projectile whose constructor builds a hidden sprite object once, whose Start resets
 * every flight field and shows it again, and whose End hides it. Game coordinates keep y growing
 * downward, so SetPos and UpdatePos negate y whenever they write the transform. The public fields
 * carry the state that callers read and advance between these calls.
 */
using UnityEngine;

public class Bullet {
	public int time;
	public Player	owner;
	public float	speedX;
	public float	speedY;
	public float	x;
	public float	y;
	public float	startY;
	public int	direction;
	public int		weaponId;
	public Vector3	pos;
	public int damage;
	int myRes;

	/// <summary>
	/// Starts at -1 so the first Start always sees a different version, loads a sprite and parents
	/// the object to the level.
	/// </summary>
	public int bulletVer = -1;

	Gfx gfx;

	GameObject	bullet;
	SpriteRenderer	renderer;

	public int maxTime;
	public bool hitWall;
	public bool liveOffScreen;

	public float alpha = 1.0f;
	public bool duckShoot;

	public int waitHit;

	public bool skipWall;

	public int hitMaterialVersion;

	public int changeTime;
	public int changeTo;

	public int overCrate;

	public bool bulletAlt;


	public Bullet( Gfx inGfx ) {
		gfx = inGfx;

		bullet = new GameObject( "Bullet" );
		renderer = bullet.AddComponent<SpriteRenderer>();
		renderer.sortingLayerName = "Enemies1";
		bullet.SetActive( false );
	}

	public void End() {
		bulletVer = 0;
		renderer.sprite = gfx.GetBulletSprite( 0 );
		bullet.SetActive( false );
	}

	public void Start( int inBulletVer, float inLocX, float inLocY, float inSpeedX, float inSpeedY, int inDir, int inTime, int inDamage, Player inOwner, int inWeaponId, int inMaxTime = 300, 
			int inHitMaterialVersion = 1, int inChangeTime = 0, int inChangeTo = 0, bool inShow = true ) {

		// Random.value lies in 0 to 1, so version 0 becomes version 4 about half the time.
		if ( inBulletVer == 0 && Random.value > 0.5f ) {
			inBulletVer = 4;
		}

		// The sprite and the parent are reassigned only when the version changes, so reusing a
		// bullet of the same kind skips the lookup.
		if ( inBulletVer != bulletVer ) {
			bulletVer = inBulletVer;
			renderer.sprite = gfx.GetBulletSprite( bulletVer );
			bullet.transform.parent = gfx.levelSprite.transform;
		}


		// Version 12 starts with no sprite and schedules a change to sprite 12 once it has moved
		// about 62 units. For example, speedX -5 gives 62/5 = 12.4, rounded up to 13 ticks.
		if ( inBulletVer == 12 ) {
			renderer.sprite = null;
			inChangeTime = Mathf.CeilToInt( 62f / Mathf.Abs( inSpeedX ) );
			inChangeTo = 12;
		}

		hitMaterialVersion = inHitMaterialVersion;

		skipWall = false;

		liveOffScreen = false;
		maxTime = inMaxTime;
		if ( hitWall ) hitWall = false;
		bullet.SetActive( inShow );
		speedX = inSpeedX; speedY = inSpeedY;
		direction = inDir;
		time = inTime;
		weaponId = inWeaponId;
		damage = inDamage;
		owner = inOwner;

		// A direction of -1 mirrors the sprite horizontally.
		bullet.transform.localScale = new Vector3( direction * 1f, 1f, 1f );
		// Copying the current position keeps its z, so SetPos only replaces x and y.
		pos = bullet.transform.localPosition;
		startY = inLocY;
		SetPos( inLocX, inLocY );

		overCrate = 0;

		changeTime = inChangeTime;
		changeTo = inChangeTo;

		duckShoot = false;

		bulletAlt = gfx.HasBulletAlt( bulletVer );

		if ( inOwner != null ) {
			if ( inOwner.IsDucking() || inOwner.IsSliding() ) {
				duckShoot = true;
			}
		}

		// A bullet faded during an earlier use starts fully opaque again.
		if ( alpha < 1f ) {
			SetAlpha( 1f );
		}
	}

	public void SetLiveOffScreen() {
		liveOffScreen = true;
	}

	public void ChangeToSprite() {
		renderer.sprite = gfx.GetBulletSprite( changeTo );
		changeTime = 0;
	}

	public void SetAlpha( float inVal ) {
		alpha = inVal;
		if ( alpha < 0f ) alpha = 0f;
		renderer.color = new Color( 1f, 1f, 1f, inVal );
	}

	public void UpdatePos() {
		pos.x = x;
		pos.y = -y;
		bullet.transform.localPosition = pos;
	}

	public void SetPos( float inX, float inY ) {
		x = inX;
		y = inY;

		pos.x = inX;
		pos.y = -inY;
		bullet.transform.localPosition = pos;
	}

	public void SetBullet( int inNr ) {
		renderer.sprite = gfx.GetBulletSprite( inNr );
	}

	public void SetBulletAlt( int inNr ) {
		renderer.sprite = gfx.GetBulletSpriteAlt( inNr );
	}


	public void SetSprite( Sprite inSprite ) {
		renderer.sprite = inSprite ;
	}
}
