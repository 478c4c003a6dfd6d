using UnityEngine;

/// <summary>
/// Strip of lava, inLength pieces of 64 px from (x, y): it glows and sets burning whatever
/// stands in it. Players in it are thrown up and set on fire.
/// </summary>
public class Lava : GeneralObject {
	private const int PIECE_WIDTH = 64;
	private const int HURT_INTERVAL = 4;

	private SpriteObject[] sprites;
	private Sprite[] frames;
	private Rect hurtRect;
	private int length;
	private int time;
	private int frameNr;

	public Lava(Main inMain, int inX, int inY, int inLength) {
		SetGeneralVars(inMain, inX, inY);
		length = inLength;
		frames = gfx.GetLevelGfx("LevelObjects/Lava/Lava");
		sprites = new SpriteObject[length];
		for (int i = 0; i < length; i++) {
			sprites[i] = new SpriteObject(main, "lava", frames[0], inX + i * PIECE_WIDTH, inY, null, "Walls", -1000, 1f, 1f, false);
		}
		hurtRect = new Rect(inX, inY - 8, length * PIECE_WIDTH, 16);
		SetMargins(length * PIECE_WIDTH, 40);
	}

	public override void ActivateObject() {
		for (int i = 0; i < length; i++) sprites[i].SetActive(true);
	}

	public override void InactivateObject() {
		for (int i = 0; i < length; i++) sprites[i].SetActive(false);
	}

	/// <summary>
	/// One tick of the lava (the boss fight runs FrameEvent directly while the game is paused).
	/// </summary>
	public override void DoFrameEvent() {
		time++;
		if (time % 8 == 0) {
			frameNr = (frameNr + 1) % frames.Length;
			for (int i = 0; i < length; i++) sprites[i].SetSprite(frames[frameNr]);
		}
		if (time % HURT_INTERVAL != 0) return;
		// Objects standing in it start burning, every 16 px along the strip.
		for (int i = 0; i < length * PIECE_WIDTH / 16; i++) {
			os.DoBeHurt(new Hurt.Standard("fire", x + i * 16 + 8, y, Hurt.Target.nonPlayers, Hurt.Source.hostile));
		}
		HurtPlayer(os.playerOnA, os.player);
		HurtPlayer(os.playerOnB, os.playerB);
	}

	private void HurtPlayer(bool inOn, Player inPlayer) {
		if (inOn && inPlayer.noHurt == 0 && inPlayer.health > 0 && os.CheckRectCollidePlayer(inPlayer, hurtRect)) {
			inPlayer.SetHit(inPlayer.locX > x + length * PIECE_WIDTH / 2f ? 1 : -1, 1, -4, 20);
			inPlayer.ApplyEffectFlame(60);
		}
	}

	public override void Kill() {
		if (sprites != null) {
			for (int i = 0; i < length; i++) sprites[i].Kill();
			sprites = null;
		}
		frames = null;
		keepInactive = false;
		isOK = false;
	}
}
