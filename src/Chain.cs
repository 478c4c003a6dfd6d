/*
 * A hanging chain of stacked link sprites that swings when a fast player brushes past, sometimes
 * when shot, and after a delay when a bomb goes off. Each trigger gives a Boing spring an initial
 * velocity. While the spring runs, DoFrameEvent turns its value into a horizontal offset for each
 * link down the chain and plays a clink at each change of swing direction.
 */
using UnityEngine;

public class Chain : Hurtable {
	
	private SpriteObject[] sprite;
	
	private int length;
	private string status;
	
	private int time;
	
	private Boing boing;
    private Easing easeX;

	private int chainHeight;
	
	private float part;
	
	private string playerStatus = "wait";
	private int playerTime;

	private int waitExplodeTime;
	private float explodeVal;
	
	private float hitTime;

	private int dir;
	private float lastX;

	private int version;

	public Chain(Main inMain, int inVersion, int inX, int inY, int inLength = 10){
		SetGeneralVars(inMain, inX, inY);
		
		version = inVersion;
		length = inLength;
		part = 1f / (length * 1f);
		chainHeight = 5;
		playerTime = 0;
		
		boing = new Boing(0.008f, 0.96f);
        easeX = new Easing(0);
		
		sprite = new SpriteObject[length];
		Sprite[] frames = new Sprite[]{gfx.GetEffectFrame(749), gfx.GetEffectFrame(772), gfx.GetEffectFrame(773)};
		// Links start half a link height below the given y and are spaced chainHeight (5 px)
		// apart.
		y += (int)(chainHeight / 2f);
		for (int i = 0; i < length; i++){
			sprite[i] = new SpriteObject(main, "chain", frames[Random.Range(0, 3)], (int)x, (int)y + i * chainHeight, null, "Level", 1);
		}

		for (int i = 1; i <= 6; i++){
			snd.AddLevelClip("Chain" + i, "Audio/Effects/Chains/Chain" + i);
		}
		
		SetMargins(10, length * chainHeight);
	}

    public override void ActivateObject ()
    {
		for (int i = 0; i < length; i++){
			sprite[i].SetActive(true);	
		}
		SetCanBeHurt(true);
    }

    public override void InactivateObject ()
    {
		for (int i = 0; i < length; i++){
			sprite[i].SetActive(false);	
		}
		
		SetCanBeHurt(false);

    }
	
	public override void DoFrameEvent(){
		if (playerStatus == "wait"){
			Player closestPlayer = os.GetClosestPlayer(x, sprite[length - 1].y);
			// Triggers when the nearest player moves faster than 1, is within 10 px horizontally,
			// and overlaps the chain vertically. Swing strength scales with speed/2.4, and faster
			// players pick louder clips.
			if (Mathf.Abs(closestPlayer.speedX) > 1 && Mathf.Abs(closestPlayer.locX - x) < 10 && closestPlayer.locY > y && (closestPlayer.locY - 40) < sprite[length - 1].y){
				float ratio = Mathf.Abs(closestPlayer.speedX) / 2.4f;
				
				dir = closestPlayer.playerDir;
				boing.StartVeloc(30 * dir * ratio, boing.FrameEvent());
				playerStatus = "move";
				playerTime = 0;
				int nr = 1;
				if (Mathf.Abs(closestPlayer.speedX) > 2){
					nr = Random.Range(3, 7);
				} else if (Mathf.Abs(closestPlayer.speedX) > 1.4f){
					nr = 2;
				}
				
				snd.PlayLevelGameSound("Chain" + nr, x - os.GetPlayerCenterX());
				lastX = 0;
			} else {
				int[] shotArray = os.CheckGotShot(-1, x - 5, x + 5, y, sprite[length - 1].y, false);
				// A shot in the ±5 px column swings the chain at most once every 2 seconds, with a
				// 40% chance.
				if (shotArray != null && Time.time > (hitTime + 2) && (Random.value < 0.4f)) {	
					hitTime = Time.time;
					float ratio = Random.Range(0.3f, 1);
				
					dir = shotArray[1];
					boing.StartVeloc(30 * dir * ratio, boing.FrameEvent());
					os.effects.AddRichochet((int)x, shotArray[3], dir);
					playerStatus = "move";
					playerTime = 0;
					lastX = 0;
					
				}
			}
		} else if (playerStatus == "move"){
			playerTime++;
			// The "move" state blocks retriggering until the player is more than 30 px away or 50
			// frames have passed.
			if (Mathf.Abs(os.GetClosestPlayer(x, sprite[length - 1].y).locX - x) > 30 || playerTime > 50){
				playerStatus = "wait";
			}
		}
		
		if (waitExplodeTime > 0){
			waitExplodeTime--;
			if (waitExplodeTime == 0){
				boing.StartVeloc(explodeVal, boing.FrameEvent());
			}
		}
		
		if (!boing.IsDone()){
			float val = boing.FrameEvent();
			float tempX = x;
			float tempY = y;
			float bx = 0;
			float cy = 0;
			// Spring values below 10 are treated as rest. Link 0 never moves. Each lower link adds
			// 0.01×val×GetPartX(i/length) to x, and its spacing shrinks by a quarter of that. For
			// example, with val 30 and i/length 0.5: 0.01×30×0.75 = 0.225 px.
			if (Mathf.Abs(val) < 10){
				val = 0;
			}
			for (int i = 1; i < length; i++){
				bx = .01f * (val * GetPartX(i / (length * 1f)));
				cy = chainHeight - (Mathf.Abs(bx / 4));
				tempX += bx;
				tempY += cy;
				
				MoveChain(i, (int)tempX, tempY);
			}
			// lastX is reset to 0 when a swing starts, so the first frame reads as no velocity. A
			// reversal of the bottom link's motion plays Chain1, or Chain2 when the offset is
			// above 1.
			if (lastX == 0){
				lastX = bx;
			}
			float velX = bx - lastX;
			if (velX > 0 && dir == -1 || velX < 0 && dir == 1){
				dir = -dir;
				if (Mathf.Abs(bx) > 0.4f){
					int nr = 1;
					if (Mathf.Abs(bx) > 1){
						nr = 2;
					}
					snd.PlayLevelGameSound("Chain" + nr, x - os.GetPlayerCenterX());
				}
			}
			lastX = bx;
		}
	}
	
	protected virtual void MoveChain(int inNr, float inX, float inY){
		sprite[inNr].SetPos(inX, inY);
	}
	
	private float GetPartX(float inPart){
		// Computes 2p−p²: 0 at the top, easing out to 1 at p = 1.
		float y = inPart / 1;
		return (-1 * y * (y - 2));
	}
    protected override bool CheckHurtBomb(Hurt.Bomb inHurt){
		// Only bombs within 100 px of the chain's middle count. The push is delayed by 1+dist/20
		// frames and has strength 60×(1−dist/400), directed away from the bomb. At 100 px that is
		// 6 frames and 45. It returns false, so this is not treated as a hit.
		if (Mathf.Abs(inHurt.y - sprite[length / 2].y) > 100){
			return false;
		}
		float dist = Mathf.Abs(inHurt.x  - x);
		float ratio = 1 - (dist / 400);
		int dir = inHurt.x < x ? 1 : -1;
		waitExplodeTime = 1 + (int)(dist / 20);
    	explodeVal = 60 * dir * ratio;
		lastX = 0;
		
		return false;

    }

    public override void Kill ()
    {
		if (sprite != null){
			for (int i = 0; i < length; i++){
				sprite[i].Kill();
				sprite[i] = null;
			}
			sprite = null;
		}
		boing = null;
		easeX = null;
    }
	
	
	
	
}
