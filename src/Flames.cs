using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Flamethrower particles. AddFlame starts a flame that flies, stops at walls, burns out and
/// hurts what it touches (a Hurt.Flame every few ticks, each target once). Game ticks it while
/// flamesOn, which AddFlame sets and FrameEvent clears when the last flame is out.
/// </summary>
public class Flames {
	private Main main;

	private class Flame {
		public SpriteObject sprite;
		public float x;
		public float y;
		public float speedX;
		public float speedY;
		public int dir;
		public int delay;
		public int time;
		public int damage;
		public Sprite[] frames;
		public Hurt.Source source;
		public Hurt.Target target;
		public List<GeneralObject> hitTargets = new List<GeneralObject>();
	}

	private List<Flame> activeFlames;
	private List<Flame> idleFlames;
	private Sprite[] frames;
	private Sprite[] enemyFrames;

	private const int LIFE_TIME = 48;
	private const int HURT_INTERVAL = 3;
	private const int ENEMY_DAMAGE = 10;

	public Flames(Main inMain) {
		main = inMain;
		activeFlames = new List<Flame>();
		idleFlames = new List<Flame>();
	}

	/// <summary>
	/// inDelay hides the flame for that many ticks first. inDirection turns the speed by that many
	/// degrees (fire traps point up and down). inEnemyFlame uses the enemy flamers' flame, and
	/// inOwner is never hurt by it.
	/// </summary>
	public void AddFlame(float inX, float inY, int inDir, float inSpeedX, float inSpeedY, Hurt.Source inSource, Hurt.Target inTarget, int inDelay = 0, int inDirection = 0, bool inEnemyFlame = false, GeneralObject inOwner = null) {
		Game os = main.game;
		if (frames == null) {
			frames = os.effects.GetEffectFrames("flamethrower");
			enemyFrames = os.effects.GetEffectFrames("enemyflame");
		}
		Flame flame;
		if (idleFlames.Count > 0) {
			flame = idleFlames[idleFlames.Count - 1];
			idleFlames.RemoveAt(idleFlames.Count - 1);
		} else {
			flame = new Flame();
			flame.sprite = new SpriteObject(main, "flame");
			flame.sprite.SetLayer("Effects");
		}
		flame.x = inX;
		flame.y = inY;
		float angle = -inDirection * Mathf.Deg2Rad;
		flame.speedX = inSpeedX * Mathf.Cos(angle) - inSpeedY * Mathf.Sin(angle);
		flame.speedY = inSpeedX * Mathf.Sin(angle) + inSpeedY * Mathf.Cos(angle);
		flame.dir = inDir;
		flame.delay = inDelay;
		flame.time = 0;
		flame.source = inSource;
		flame.target = inTarget;
		// Players' flames hurt with the flamer's power, other flames with the enemy value.
		if (inSource == Hurt.Source.player1 || inSource == Hurt.Source.player2) {
			flame.damage = main.gameValues.GetPlayerWeaponPower("flamer");
		} else {
			flame.damage = ENEMY_DAMAGE;
		}
		flame.hitTargets.Clear();
		if (inOwner != null) flame.hitTargets.Add(inOwner);
		flame.frames = inEnemyFlame ? enemyFrames : frames;
		flame.sprite.SetSprite(flame.frames[0]);
		flame.sprite.SetDir(inDir);
		flame.sprite.SetPos(inX, inY);
		flame.sprite.SetActive(inDelay <= 0);
		activeFlames.Add(flame);
		os.flamesOn = true;
	}

	/// <summary>
	/// inMove false (game paused) keeps the flames where they are.
	/// </summary>
	public void FrameEvent(bool inMove) {
		if (!inMove) return;
		Game os = main.game;
		for (int i = activeFlames.Count - 1; i >= 0; i--) {
			Flame flame = activeFlames[i];
			if (flame.delay > 0) {
				flame.delay--;
				if (flame.delay == 0) flame.sprite.SetActive(true);
				continue;
			}
			flame.time++;
			if (flame.time >= LIFE_TIME) {
				EndFlame(i);
				continue;
			}
			// A wall stops the flame, which then burns out where it is.
			if (!os.IsLocWall(flame.x + flame.speedX, flame.y + flame.speedY, false)) {
				flame.x += flame.speedX;
				flame.y += flame.speedY;
			} else {
				flame.speedX = 0;
				flame.speedY = 0;
			}
			// Flames rise and slow down as they burn out.
			flame.speedX *= 0.98f;
			flame.speedY -= 0.01f;
			flame.sprite.SetPos(flame.x, flame.y);
			int frameNr = flame.time * flame.frames.Length / LIFE_TIME;
			flame.sprite.SetSprite(flame.frames[Mathf.Min(frameNr, flame.frames.Length - 1)]);
			if (flame.time % HURT_INTERVAL == 1) {
				Hurt.Flame hurt = new Hurt.Flame(flame.damage, flame.x, flame.y, flame.target, flame.source);
				hurt.ignoreTargets = flame.hitTargets;
				os.DoBeHurt(hurt);
			}
		}
		if (activeFlames.Count == 0) os.flamesOn = false;
	}

	private void EndFlame(int inNr) {
		Flame flame = activeFlames[inNr];
		flame.sprite.SetActive(false);
		activeFlames.RemoveAt(inNr);
		idleFlames.Add(flame);
	}

	public void Reset() {
		for (int i = activeFlames.Count - 1; i >= 0; i--) EndFlame(i);
	}
}
