/*
 * Handles a proximity mine. In "on" it blinks and beeps until a player stands on its row within 35
 * px. Then "beep" flashes for 32 frames, and "explosion" starts a big explosion with a Hurt.Bomb
 * and removes the mine at frame 60. Bombs nearby reach it through CheckHurtBomb and shorten its
 * fuse, so mines chain. The beHurt flag keeps AddCanBeHurt and RemoveCanBeHurt paired.
 */
using UnityEngine;

public class Mine : Hurtable
{
	private Sprite[] frames;
	private int time = 20;
	private SpriteObject sprite;
	private int version;
	private string status;
	private bool beHurt;

	public Mine(Main inMain, int inX, int inY, int inVersion)
	{
		SetGeneralVars(inMain, inX, inY);
		version = inVersion;
		SetHitSize(6, 6, 10, 0, true);
		snd.AddLevelClip("Explosion_Mine", "Audio/Effects/Effects/Explosion_Mine");
		snd.AddLevelClip("MineBeep", "Audio/Effects/Effects/MineBeep");
		status = "on";
		if (inVersion == 1) frames = gfx.GetLevelGfxFrames("LevelObjects/Obstacles/Mine", new int[] { 0, 1, 2, 3});
		sprite = new SpriteObject(main, "mine", frames[0], (int)x, (int)y, null, null, 0, 1f, 1f, false);
		sprite.SetLayer("Enemies1");
		sprite.SetSortingOrder(200);
	}

	public void SetPos(int inX, int inY)
	{
		x = inX;
		y = inY;
		sprite.SetPos(inX, inY);
	}

	public override void Kill()
	{
		frames = null;
		if (sprite != null){
			sprite.Kill();
			sprite = null;
		}

		if (beHurt){
			os.RemoveCanBeHurt(this);
			beHurt = false;
		}
	}

	public override void ActivateObject()
	{
		if (status == "on" || status == "beep"){
			sprite.SetActive(true);
			if (!beHurt){
				os.AddCanBeHurt(this);
				beHurt = true;
			}
		}
	}

	public override void InactivateObject()
	{
		if (status == "on" || status == "beep") sprite.SetActive(false);
		if (beHurt){
			os.RemoveCanBeHurt(this);
			beHurt = false;
		}
	}

	public override void DoFrameEvent()
	{
		time++;
		if (status == "on"){
			Player player = os.GetClosestPlayer(x, y, true);
			// The blink follows levelTime mod 64: ticks 1, 5, 9 and 13 show frames 0 to 3, with a
			// beep on frame 1 if the closest player is within 98 px vertically. Later ticks clamp
			// to frame 0, giving one blink per 64 frames.
			time = (os.levelTime) % 64;
			if (time % 4 == 1){
				int sprNr = time / 4;
				if (sprNr > 3) sprNr = 0; else if (sprNr == 1 && Mathf.Abs(player.locY - y) < 98){
					snd.StartTrapSound("MineBeep", x);
				}
				sprite.SetSprite(frames[sprNr]);
			}

			// Needs locY exactly equal to the mine's y.
			if (player.locY == y && Mathf.Abs(player.locX - x) < 35) StartBeep();
		}else if (status == "explosion"){
			if (time == 1){
				os.StartBigExplosion(new Hurt.Bomb(x, y, 150, Hurt.Source.undefined, Hurt.Target.everyone, 60), 3);
				os.BounceCam(2, 5);
				snd.PlayLevelGameSound("Explosion_Mine", (x - os.GetPlayerCenterX()) / 2, 1);
			}else if (time == 60){
				Kill();
				status = "killed";
				isOK = false;
			}
		}else if (status == "beep"){
			if (time % 8 == 1){
				snd.PlayGameSound("Grenade_Beep", x - os.GetPlayerCenterX());
				gfx.SetRedColor(sprite.renderer);
			}else if (time % 8 == 5){
				gfx.SetNormalColor(sprite.renderer);
			}
			if (time >= 32) StartExplode();
		}
	}

	void StartBeep(int inTime = 0)
	{
		status = "beep";
		time = inTime;
	}

	protected override bool CheckHurtBomb(Hurt.Bomb inHurt)
	{
		if (Mathf.Abs(inHurt.y - y) > 32) return false;

		float dx = Mathf.Abs(inHurt.x - x);

		if (dx > 80) return false;

		// Closer bombs start the beep further along. dx 0 gives 32 and explodes next frame, dx 40
		// leaves 16 frames, and dx 80 gives a full 32-frame beep. A running beep is only ever
		// advanced.
		int newTime = (int)(32 - (dx) / 80 * 32);

		if (status == "on" ||(status == "beep" && time < newTime)){
			StartBeep(newTime);
			return true;
		}

		return false;
	}

	private void StartExplode()
	{
		status = "explosion";
		time = 0;
		sprite.SetActive(false);
		if (beHurt){
			os.RemoveCanBeHurt(this);
			beHurt = false;
		}
	}
}
