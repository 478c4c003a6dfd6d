using UnityEngine;

/// <summary>
/// One burning fire on the ground, pooled by Effects.GetFire. It waits its delay while moving to
/// its end x, burns for its length (1000 and more: until killed) and every few ticks sends a
/// "fire" hurt at its foot, which sets objects burning and hurts players standing in it.
/// </summary>
public class Fire {
	private Main main;
	private Game os;
	private Effects effects;
	private SpriteObject sprite;
	private Sprite[] frames;

	private float x;
	private float y;
	private float startX;
	private float toX;
	private Hurt.Source source;
	private int delay;
	private int length;
	private int time;
	private int frameNr;
	private bool isOn;

	private const int HURT_INTERVAL = 4;
	private const int ENDLESS = 1000;

	public Fire(Main inMain, Effects inEffects) {
		main = inMain;
		os = main.game;
		effects = inEffects;
		sprite = new SpriteObject(main, "fire");
		sprite.SetActive(false);
	}

	/// <summary>
	/// inWall: the fire burns against a wall; inWallDir 1 and 2 are the left and right end pieces.
	/// inBehind draws it behind the enemies instead of over them.
	/// </summary>
	public void Start(float inX, float inY, Hurt.Source inSource, int inDelay, float inToX, bool inWall, int inLength, int inWallDir, bool inBehind) {
		x = inX;
		y = inY;
		startX = inX;
		toX = inToX != 0 ? inToX : inX;
		source = inSource;
		delay = inDelay;
		length = inLength;
		time = 0;
		frameNr = 0;
		isOn = true;
		string name = inWall ? "firewall" : "fire";
		if (inWallDir == 1) name += "left";
		else if (inWallDir == 2) name += "right";
		frames = effects.GetEffectFrames(name);
		sprite.SetLayer(inBehind ? "Enemies1" : "Effects");
		sprite.SetSprite(frames[0]);
		if (delay <= 0) {
			x = toX;
		}
		sprite.SetPos(x, y);
		sprite.SetActive(delay <= 0);
	}

	/// <summary>
	/// False once the fire has gone out.
	/// </summary>
	public bool FrameEvent() {
		if (!isOn) return false;
		time++;
		if (time <= delay) {
			// Spreads from its start to its end x during the delay.
			x = startX + (toX - startX) * time / delay;
			sprite.SetPos(x, y);
			if (time == delay) sprite.SetActive(true);
			return true;
		}
		int burnTime = time - delay;
		if (burnTime % 4 == 0) {
			frameNr = (frameNr + 1) % frames.Length;
			sprite.SetSprite(frames[frameNr]);
		}
		if (burnTime % HURT_INTERVAL == 1) {
			os.DoBeHurt(new Hurt.Standard("fire", x, y, Hurt.Target.everyone, source));
		}
		if (length < ENDLESS) {
			// The last 30 ticks fade it out.
			if (burnTime > length - 30) sprite.SetAlpha(Mathf.Clamp01((length - burnTime) / 30f));
			if (burnTime >= length) {
				Kill();
				return false;
			}
		}
		return true;
	}

	public void Kill() {
		if (!isOn) return;
		isOn = false;
		sprite.SetAlpha(1f);
		sprite.SetActive(false);
	}
}
