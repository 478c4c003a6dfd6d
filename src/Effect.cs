/*
 * Drives a reusable sprite effect that is either a single still frame or a frame animation. Start
 * or StartOneFrame configures the effect and activates it. FrameEvent is then called once per
 * tick: it counts down the current frame, steps to the next frame or ends, moves the sprite, and
 * keeps it offset from an optional followed object. It returns false once End has hidden the
 * effect.
 */
using UnityEngine;

public class Effect {
	public int animNr;
	public int animMax;
	public int animTime;
	public int animFrameTime;
	public float x;
	public float y;
	public float speedX;
	public float speedY;
	public bool move;
	public GameObject follow;
	public Vector3 followScale;

	public float bitmapScale;

	Gfx gfx;

	Vector3 pos;

	GameObject	effect;
	SpriteRenderer	renderer;

	Sprite[] frames;
	int time;
	bool doFollow;
	/// <summary>
	/// Holds one triple per frame, read at index animNr*3: the frame duration, the x scale and the
	/// y scale.
	/// </summary>
	int[] timeFlipXY;

	int dir;
	int rot;


	public Effect( Gfx inGfx ) {
		gfx = inGfx;

		effect = new GameObject();
		effect.name = "Effect";
		renderer = effect.AddComponent<SpriteRenderer>();

		effect.SetActive( false );
		effect.transform.parent = gfx.levelSprite.transform;

		renderer.sortingLayerName = "Effects";
		pos = effect.transform.localPosition;
	}

	/// <summary>
	/// With animMax 1, FrameEvent ends the effect when the countdown reaches zero, before SetFrame
	/// could run. This matters because frames is not set here.
	/// </summary>
	public void StartOneFrame( Sprite inFrame, int inTime, float inX, float inY, int inDir, string inLayer = "Effects", int inSortNr = 0,
		GameObject inFollow = null ) {

		animMax = 1;
		animFrameTime = inTime;
		animTime = inTime;
		animNr = 0;
		time = 0;
		x = inX; y = inY;
		dir = inDir;
		speedX = 0; speedY = 0; move = false;

		renderer.sprite = inFrame;

		if ( inFollow != null ) {
			follow = inFollow;
			followScale = follow.transform.localScale;

			// The offset is relative to the followed object: x is added, and y is subtracted
			// because game y points down.
			pos.x = follow.transform.localPosition.x + x;
			pos.y = follow.transform.localPosition.y - y;

			doFollow = true;
		}
		else {
			pos.x = x;
			pos.y = -y;
			doFollow = false;
		}

		effect.transform.localScale = new Vector3( dir * 1f, 1f, 1f );
		renderer.sortingLayerName = inLayer;
		renderer.sortingOrder = inSortNr;
		effect.transform.localPosition = pos;
		effect.SetActive( true );
	}

	public void Start( Sprite[] inFrames, int inAnimMax, int inFrameTime, float inX, float inY, 
		float inSpeedX = 0, float inSpeedY = 0, int inDir = 1, GameObject inFollow = null, string inLayer = "Effects", int inSortNr = 0, int inRotation = 0,
		int[] inTimeFlipXY = null, int inStartTime = 0, float inScaleX = 1f, float inScaleY = 1f ) {

		frames = inFrames;
		animMax = inAnimMax;
		animNr = 0;
		time = 0;
		x = inX; y = inY;
		dir = inDir;
		rot = inRotation;
		speedX = inSpeedX;
		speedY = inSpeedY;
		// Indexes frames[0], so inFrames must hold at least one sprite.
		SetFrame( 0 );

		timeFlipXY = inTimeFlipXY;

		if ( timeFlipXY == null ) {
			animFrameTime = inFrameTime;
			effect.transform.localScale = new Vector3( dir * inScaleX, inScaleY, 1f );
		}
		else {
			animFrameTime = timeFlipXY[0];
			effect.transform.localScale = new Vector3( dir * timeFlipXY[1], timeFlipXY[2], 1f );
		}

		animTime = animFrameTime;

		if ( rot != 0 ) {
			effect.transform.localEulerAngles = new Vector3( 0, 0, inRotation );
		}

		move = false;
		if ( speedX != 0 || speedY != 0 ) {
			move = true;
		}

		if ( inFollow != null ) {
			follow = inFollow;
			followScale = follow.transform.localScale;

			pos.x = follow.transform.localPosition.x + x;
			pos.y = follow.transform.localPosition.y - y;
			doFollow = true;
		}
		else {
			pos.x = x;
			pos.y = -y;
			doFollow = false;
		}


		effect.transform.localPosition = pos;
		renderer.sortingLayerName = inLayer;
		renderer.sortingOrder = inSortNr;
		effect.SetActive( true );

		// A start delay hides the sprite and sets animNr to -1. When the countdown reaches zero,
		// animNr becomes 0 and frame 0 appears. For example, inStartTime 10 shows frame 0 on the
		// tenth FrameEvent call.
		if ( inStartTime > 0 ) {
			animNr = -1;
			animTime = inStartTime;
			renderer.sprite = null;
		}
	}


	public void SetFrame( int inNr ) {
		renderer.sprite = frames[inNr];
	}

	public void End() {
		frames = null;
		renderer.sprite = null;
		effect.SetActive( false );

		follow = null;

		// The rotation is cleared only if Start set one, so the next use begins upright.
		if ( rot != 0 ) {
			effect.transform.localEulerAngles = new Vector3( 0, 0, 0 );
			rot = 0;
		}
	}

	public void SetAlpha( float inAlpha ) {
		Color c = renderer.color;
		c.a = inAlpha;
		renderer.color = c;
	}


	public void updatePos() {
		pos.x = x;
		pos.y = -y;
		effect.transform.localPosition = pos;
	}

	public void SetPos( float inX, float inY ) {
		x = inX;
		y = inY;
		updatePos();
	}

	public bool FrameEvent() {
		animTime--;
		// A frame time of 1000 marks a fade-out over the last 60 ticks, where alpha is
		// animTime/60; for example, animTime 30 gives 0.5. At zero, alpha is restored so the
		// reused object is opaque again.
		if ( animFrameTime == 1000 && animTime < 60 ) {
			if ( animTime == 0 ) {
				SetAlpha( 1f );
			}
			else {
				SetAlpha( animTime / 60f );
			}
		}

		if ( animTime == 0 ) {
			animNr++;
			if ( animNr == animMax ) {
				End();
				// animNr has run past the last frame, so the effect hides itself and the caller
				// should stop calling FrameEvent.
				return false; // during this frame I ended, I will not draw more
			}
			SetFrame( animNr );

			if ( timeFlipXY == null ) {
				animTime = animFrameTime;
			}
			else {
				animTime = timeFlipXY[animNr * 3];
				effect.transform.localScale = new Vector3( dir * timeFlipXY[animNr * 3 + 1], timeFlipXY[animNr * 3 + 2], 1f );
			}
		}

		time++;
		// time is 1 on the first call, so movement begins on the second tick and the first frame
		// stays at the start point.
		if ( move && time > 1 ) {
			x += speedX;
			y += speedY;
			pos.x = x;
			pos.y = -y;
			effect.transform.localPosition = pos;
		}

		if ( doFollow && follow != null ) {
			// If the followed object's scale changes, such as when it flips direction, the effect
			// ends at full alpha instead of staying wrongly placed.
			if ( followScale != follow.transform.localScale ) {
				SetAlpha( 1f );
				End();
				return false;
			}

			pos.x = follow.transform.localPosition.x + x;
			pos.y = follow.transform.localPosition.y - y;
			effect.transform.localPosition = pos;
		}

		return true; // jsem stále živý, tak pokračuj v kreslení
	}
}
