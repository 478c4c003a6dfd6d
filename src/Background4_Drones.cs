/*
 * Runs a flock of up to eight blinking drone sprites that fly across the screen when the player
 * enters trigger rectangles. In the wait state, FrameEvent tests the player's center against each
 * start rectangle for the current level. A hit sets how many drones fly, and StartDrones places
 * them left of the camera. In the run state, GoDrones moves each drone from a base position plus
 * Easing and Boing wobble. Once no active drone remains left of the kill line, the drones are
 * hidden and the object either waits again or kills itself after the last rectangle.
 */
using UnityEngine;

public class Background4_Drones : PlayObject
{
	Gfx gfx;
	Game game;
	Snd snd;

	int screenWidth;
	int screenHeight;
	int time;

	float midX;
	float midY;
	float myRes;

	Vector2 playerPoint;

	SpriteObject[] drones;
	Easing[] easeX;
	Easing[] easeY;
	Boing[] boingX;
	Boing[] boingY;
	int droneLength;

	Sprite[] frames;
	
	static string RUN = "run";
	static string WAIT = "wait";
	string status;

	Rect[] startRects;
	/// <summary>
	/// Drone count per start rectangle, matched to startRects by index; no count may exceed 8, the
	/// array size.
	/// </summary>
	int[] startLength;
	int startRectLength;
	/// <summary>
	/// Index of the rectangle that last launched, so staying inside it does not relaunch the
	/// flight.
	/// </summary>
	int lastStartRectNr = -1;

	public Background4_Drones(Main inMain)
	{
		main = inMain;

		gfx = main.gfx;
		game = main.game;
		snd = main.snd;

		myRes = gfx.myRes;
		screenWidth = (int)(gfx.screenWidth / myRes);
		screenHeight = (int)(gfx.screenHeight / myRes);

		frames = gfx.GetLevelGfxFrames("LevelObjects/Anims/area4anim", new int[]{116, 117, 118});

		droneLength = 8;

		drones = new SpriteObject[droneLength];
		easeX = new Easing[droneLength];
		easeY = new Easing[droneLength];
		boingX = new Boing[droneLength];
		boingY = new Boing[droneLength];
		
		SpriteObject tempS;
		for (int i = 0; i < droneLength; i ++)
		{
			tempS = new SpriteObject(main, "dronebg", frames[0], 0, 0, null, "MidGround", 50 + i, 1f, 1f, false);
			drones[i] = tempS;
			easeY[i] = new Easing(0);
			easeX[i] = new Easing(0);
			boingX[i] = new Boing(0.001f, 1f);
			boingY[i] = new Boing(Random.Range(0.001f, 0.002f), 1);
		}

		playerPoint = new Vector2(0, 0);

		// Only levels 1 and 4 get start rectangles here.
		int levelNr = main.gameData.GetLevelNr() + 1;
		if(levelNr == 1)
		{
			startRects = new Rect[]{	new Rect(240, 120, 100, 200), 
									new Rect(2320, 200, 100, 200), 
									new Rect(4545, 300, 200, 200),
									new Rect(7110, 300, 200, 200) };
			startLength = new int[] { 8, 4, 6, 2 };
		}
		else if(levelNr == 4)
		{
			startRects = new Rect[]{	new Rect(340, 760, 200, 200),
									new Rect(600, 180, 200, 200) };
			startLength = new int[] { 3, 8 };
		}
		startRectLength = startRects.Length;

		status = WAIT;
	}

	public override bool FrameEvent()
	{
		if(status == WAIT)
		{
			playerPoint.x = game.GetPlayerCenterX();
			playerPoint.y = game.GetPlayerCenterY();
			for(int i = 0; i < startRectLength; i++)
			{
				if(lastStartRectNr != i)
				{
					if(startRects[i].Contains(playerPoint))
					{
						droneLength = startLength[i];
						StartDrones();
						lastStartRectNr = i;

						// After the last rectangle fires, only rectangle 0 stays checkable.
						// startRectLength below 2 also makes GoDrones kill the object once this
						// flight ends.
						if(i == startRectLength - 1)
						{
							startRectLength = 1;
						}
					}
				}
			}
		}
		else if(status == RUN)
		{
			GoDrones();
		}
		return isOK;
	}

	void StartDrones()
	{
		// Drones start 30 units left of the camera, each next one another 30 further left, at camY
		// plus half the screen height.
		float startX = game.camX / myRes - 30;
		float startY = game.camY + screenHeight * 0.5f;

		Vector3 tempPos = gfx.levelSprite.transform.localPosition;
		midX = -tempPos.x / myRes;
		midY = tempPos.y / myRes;

		// Sign per drone for its vertical drift, which puts speedY between -0.4 and 0.2. speedX
		// falls from 2.4 for drone 0 to 1.98 for drone 7.
		float[] tempDir = new float[]{-1, 1, 1, -1, -1, 1, 1, -1, 1, -1, -1, 1, -1, -1, 1, 1};

		for(int i = 0; i < droneLength; i++)
		{
			StartDrone(inNr: i, inX: (startX - i * 30), inY: startY, 
						inSpeedX: (2.4f - i * 0.06f),
						inSpeedY: -0.1f + tempDir[i] * Random.Range(0.1f, 0.3f),
						inAnimTime: Random.Range(0, 60));
		}

		time = 0;
		status = RUN;
	}

	void StartDrone(int inNr, float inX, float inY, float inSpeedX, float inSpeedY, int inAnimTime = 0)
	{
		SpriteObject tempS = drones[inNr];
		tempS.SetActive(true);
		tempS.speedX = inSpeedX;
		tempS.speedY = inSpeedY;
		tempS.animTime = inAnimTime;
		tempS.SetPos(inX, inY + inSpeedY * 100);
		// gravity and bounce hold the drone's base y and x; GoDrones adds the wobble on top and
		// writes the sum with SetPos.
		tempS.gravity = tempS.y;
		tempS.bounce = tempS.x;

		easeY[inNr].Start(0, Random.Range(-10f, 10f), Random.Range(60, 180), false, false, false);
		easeX[inNr].Start(0, Random.Range(-10f, 10f), Random.Range(60, 180), false, false, false);
		boingX[inNr].Start(Random.Range(-200f, 200));
		boingY[inNr].Start(((inNr % 2 == 0) ? -1 : 1) * Random.Range(100f, 200));
	}

	void InactivateDrones()
	{
		for(int i = 0; i < droneLength; i++)
		{
			drones[i].SetActive(false);
		}
	}

	void GoDrones()
	{
		time ++;
		Vector3 tempPos = gfx.levelSprite.transform.localPosition;
		// A tenth of the level's scroll since the last frame, applied against the drones so they
		// lag behind the level layer.
		float moveX = (-tempPos.x / myRes - midX) / 10;
		float moveY = (tempPos.y / myRes - midY) / 10;
		midX = -tempPos.x / myRes;
		midY = tempPos.y / myRes;

		float killX = game.camX / myRes + screenWidth + 30;
		bool allOut = false;
		for(int i = 0; i < droneLength; i++)
		{
			if(drones[i].isActive)
			{
				// Drift grows with time: at time 400 the full speedY is added per frame, and at
				// time 600 x gains an extra unit per frame.
				drones[i].gravity += moveY + drones[i].speedY * (time / 400f);
				drones[i].bounce += drones[i].speedX - moveX + time / 600f;

				drones[i].SetPos(drones[i].bounce + boingX[i].FrameEvent() * 0.02f + easeX[i].FrameEvent(), 
							drones[i].gravity + easeY[i].FrameEvent() + boingY[i].FrameEvent() * 0.02f);
				if(easeY[i].IsDone())
				{
					// A finished ease restarts from its current value toward a new random offset,
					// so the wobble keeps going.
					easeY[i].Start(easeY[i].FrameEvent(), Random.Range(-12f, 12f), Random.Range(80, 180), false, false, false);
				}
				if(easeX[i].IsDone())
				{
					easeX[i].Start(easeX[i].FrameEvent(), Random.Range(-20f, 20f), Random.Range(80, 180), false, false, false);
				}
				// allOut ends up true while any active drone is still left of killX, which is 30
				// units past the camera's right edge.
				if(drones[i].x < killX)
				{
					allOut = true;
				}

				Blink(i);
			}
		}
		if(!allOut)
		{
			InactivateDrones();
			if(startRectLength < 2)
			{
				Kill();
				isOK = false;
			}
			else
			{
				// Returning to wait lets the next rectangle launch another flight.
				status = WAIT;
			}
		}
	}

	void Blink(int i)
	{
		drones[i].animTime ++;
		// animTime runs from 1 to 62, and drones start at random values, so they blink out of
		// step. Frame 0 shows at 1, 29 and 48, frame 1 at 25, and frame 2 at 44 and 58.
		switch(drones[i].animTime)
		{
			case 1:
				Anim(i, 0);
				break;
			case 25:
				Anim(i, 1);
				break;
			case 29:
				Anim(i, 0);
				break;
			case 44:
				Anim(i, 2);
				break;
			case 48:
				Anim(i, 0);
				break;
			case 58:
				Anim(i, 2);
				break;
			case 62:
				drones[i].animTime = 0;
				break;
		}
	}

	void Anim(int i, int inNr)
	{
		drones[i].SetSprite(frames[inNr]);
	}


	public override void Kill()
	{
		if(drones != null)
		{
			for(int i = 0; i < drones.Length; i++)
			{
				drones[i].Kill();
				drones[i] = null;
			}
			drones = null;
		}
		frames = null;
		// A status other than wait or run makes FrameEvent skip both branches.
		status = "killed";
	}

}
