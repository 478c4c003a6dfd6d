using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Short-lived visual effects of a level: a pool of Effect sprites (AddEffect, ShowSpriteFrame),
/// named anims from AnimValues (AddAnim, ricochets), and the burning fires (GetFire). Game ticks
/// it with FrameEvent and clears it with Reset.
/// </summary>
public class Effects {
	/// <summary>
	/// Frames of the named effects, loaded from "Effects/(name)" the first time a name is used.
	/// </summary>
	public Dictionary<string, Sprite[]> effectFrames;

	private Main main;
	private Game os;
	private Gfx gfx;

	private const int POOL_SIZE = 200;
	private List<Effect> idleEffects;
	private List<Effect> activeEffects;
	private List<SubAnimLoop> activeAnims;
	private List<Fire> idleFires;
	private List<Fire> activeFires;

	// Frame counts of the named effects: DEFAULT_FRAMES, except those read by index elsewhere
	// (Game.GoBullets).
	private const int DEFAULT_FRAMES = 6;
	private static readonly Dictionary<string, int> frameCounts = new Dictionary<string, int>() {
		{"shotgun", 9},
		{"sawedoff", 8}
	};

	public Effects(Main inMain, Game inGame) {
		main = inMain;
		os = inGame;
		gfx = main.gfx;
		effectFrames = new Dictionary<string, Sprite[]>();
		idleEffects = new List<Effect>();
		activeEffects = new List<Effect>();
		for (int i = 0; i < POOL_SIZE; i++) idleEffects.Add(new Effect(gfx));
		activeAnims = new List<SubAnimLoop>();
		idleFires = new List<Fire>();
		activeFires = new List<Fire>();
		GetEffectFrames("shotgun");
		GetEffectFrames("sawedoff");
	}

	/// <summary>
	/// Frames of a named effect: its frame count from the sheet "Effects/(name)", repeated when the
	/// sheet is shorter.
	/// </summary>
	public Sprite[] GetEffectFrames(string inName) {
		Sprite[] frames;
		if (effectFrames.TryGetValue(inName, out frames)) return frames;
		Sprite[] sheet = Resources.LoadAll<Sprite>("Effects/" + inName);
		int count;
		if (!frameCounts.TryGetValue(inName, out count)) count = DEFAULT_FRAMES;
		frames = new Sprite[count];
		if (sheet != null && sheet.Length > 0) {
			for (int i = 0; i < count; i++) frames[i] = sheet[i % sheet.Length];
		}
		effectFrames[inName] = frames;
		return frames;
	}

	private Effect GetEffect() {
		Effect effect;
		if (idleEffects.Count > 0) {
			effect = idleEffects[idleEffects.Count - 1];
			idleEffects.RemoveAt(idleEffects.Count - 1);
		} else {
			// All in use: the oldest effect is ended and reused.
			effect = activeEffects[0];
			activeEffects.RemoveAt(0);
			effect.End();
		}
		activeEffects.Add(effect);
		return effect;
	}

	/// <summary>
	/// Plays a named effect at (inX, inY), or at that offset from inParent when given. inAnimSpeed
	/// is the ticks per frame; inTimeFlipXY (duration, x scale, y scale per frame) overrides it.
	/// </summary>
	public void AddEffect(string inVer, int inAnimSpeed, float inX, float inY, float inSpeedX = 0, float inSpeedY = 0, float inDir = 1, GameObject inParent = null, string inLayer = "Effects", int inSortingOrder = 0, int inRotation = 0, int[] inTimeFlipXY = null, int inStartTime = 0, float inScaleX = 1, float inScaleY = 1, string inSound = null, float? inAlpha = null) {
		AddEffect(GetEffectFrames(inVer), inAnimSpeed, inX, inY, inSpeedX, inSpeedY, inDir, inParent, inLayer, inSortingOrder, inRotation, inTimeFlipXY, inStartTime, inScaleX, inScaleY, inSound, inAlpha);
	}

	/// <summary>
	/// Plays the given frames once. inSound is played at the effect's place, inAlpha fades it.
	/// </summary>
	public void AddEffect(Sprite[] inFrames, int inAnimSpeed, float inX, float inY, float inSpeedX = 0, float inSpeedY = 0, float inDir = 1, GameObject inParent = null, string inLayer = "Effects", int inSortingOrder = 0, int inRotation = 0, int[] inTimeFlipXY = null, int inStartTime = 0, float inScaleX = 1, float inScaleY = 1, string inSound = null, float? inAlpha = null) {
		if (inFrames == null || inFrames.Length == 0) return;
		Effect effect = GetEffect();
		int dir = inDir < 0 ? -1 : 1;
		effect.Start(inFrames, inFrames.Length, Mathf.Max(1, inAnimSpeed), inX, inY, inSpeedX, inSpeedY, dir, inParent, inLayer, inSortingOrder, inRotation, inTimeFlipXY, inStartTime, inScaleX, inScaleY);
		effect.SetAlpha(inAlpha != null ? inAlpha.Value : 1f);
		if (inSound != null) main.snd.PlayGameSound(inSound, inX - os.GetPlayerCenterX());
	}

	/// <summary>
	/// Shows one sprite for inTime ticks, moving by (inSpeedX, inSpeedY) a tick.
	/// </summary>
	public void ShowSpriteFrame(Sprite inFrame, int inTime, float inX, float inY, float inSpeedX, float inSpeedY, int inDir, string inLayer = null) {
		Effect effect = GetEffect();
		effect.StartOneFrame(inFrame, inTime, inX, inY, inDir, inLayer != null ? inLayer : "Effects");
		effect.SetAlpha(1f);
		effect.speedX = inSpeedX;
		effect.speedY = inSpeedY;
		effect.move = inSpeedX != 0 || inSpeedY != 0;
	}

	/// <summary>
	/// Plays a named anim from AnimValues at (inX, inGroundY); inWait delays it, and a non-zero
	/// inSortingOrder replaces the anim's own order.
	/// </summary>
	public void AddAnim(string inName, int inX, int inGroundY, int inDir, int inWait = 0, int inSortingOrder = 0) {
		AnimValues.AnimData animData = gfx.GetAnimData(inName);
		if (animData == null) return;
		Sprite[] frames;
		if (animData.gfxName == "fx") {
			frames = gfx.effectSheet;
		} else {
			frames = gfx.GetLevelGfx("LevelObjects/Anims/" + animData.gfxName);
		}
		int sorting = inSortingOrder != 0 ? inSortingOrder : animData.sorting;
		activeAnims.Add(gfx.GetSubAnim(animData.anim, frames, inX, inGroundY, animData.layer, sorting, animData.move, inDir, inWait, sorting));
	}

	/// <summary>
	/// Bullet ricochet spark off a wall or the ground: one of the twelve ricochet anims.
	/// </summary>
	public void AddRichochet(int inX, int inY, int inDir) {
		int nr = Random.Range(1, 13);
		AddAnim("ricochet" + (nr < 10 ? "0" : "") + nr, inX, inY, inDir);
	}

	/// <summary>
	/// Big ricochet off a horizontal surface.
	/// </summary>
	public void AddRichochetH(int inX, int inY, int inDirection) {
		AddAnim("ricochetbig1", inX, inY, inDirection);
	}

	/// <summary>
	/// Spark of a bullet glancing off metal.
	/// </summary>
	public void ShowMetalRicochet(int inX, int inY, int inDir) {
		AddAnim("sparkhit", inX, inY, inDir);
	}

	/// <summary>
	/// The level's water sheet supplies the splash and trail effects ("watersplash1", ...); frame 0
	/// is the surface itself.
	/// </summary>
	public void AddWaterEffects(Sprite[] inFrames) {
		if (inFrames == null || inFrames.Length < 2) return;
		Sprite[] water = new Sprite[inFrames.Length - 1];
		for (int i = 1; i < inFrames.Length; i++) water[i - 1] = inFrames[i];
		effectFrames["watersplash1"] = water;
		effectFrames["watersplash1b"] = water;
		effectFrames["watersplash2"] = water;
		effectFrames["watertrail1"] = water;
		effectFrames["watertrail2"] = water;
	}

	/// <summary>
	/// Starts a fire at (inX, inY) on the ground. It waits inDelay ticks while moving to inToX
	/// (when not 0), then burns for inLength ticks (1000 and more: until killed) and hurts what
	/// stands in it. inWallDir picks the end pieces: 1 left end, 2 right end.
	/// </summary>
	public Fire GetFire(float inX, float inY, Hurt.Source inSource, int inDelay, float inToX, bool critical, int inLength, int inWallDir = 0, bool inBehind = false) {
		Fire fire;
		if (idleFires.Count > 0) {
			fire = idleFires[idleFires.Count - 1];
			idleFires.RemoveAt(idleFires.Count - 1);
		} else {
			fire = new Fire(main, this);
		}
		fire.Start(inX, inY, inSource, inDelay, inToX, critical, inLength, inWallDir, inBehind);
		activeFires.Add(fire);
		return fire;
	}

	public void FrameEvent() {
		for (int i = activeEffects.Count - 1; i >= 0; i--) {
			Effect effect = activeEffects[i];
			if (!effect.FrameEvent()) {
				activeEffects.RemoveAt(i);
				idleEffects.Add(effect);
			}
		}
		for (int i = activeAnims.Count - 1; i >= 0; i--) {
			SubAnimLoop anim = activeAnims[i];
			if (!anim.FrameEvent()) {
				activeAnims.RemoveAt(i);
				gfx.ReturnSubAnim(anim);
			}
		}
		for (int i = activeFires.Count - 1; i >= 0; i--) {
			Fire fire = activeFires[i];
			if (!fire.FrameEvent()) {
				activeFires.RemoveAt(i);
				idleFires.Add(fire);
			}
		}
	}

	/// <summary>
	/// Ends every effect, anim and fire (new level or restart).
	/// </summary>
	public void Reset() {
		for (int i = 0; i < activeEffects.Count; i++) {
			activeEffects[i].End();
			idleEffects.Add(activeEffects[i]);
		}
		activeEffects.Clear();
		for (int i = 0; i < activeAnims.Count; i++) gfx.ReturnSubAnim(activeAnims[i]);
		activeAnims.Clear();
		for (int i = 0; i < activeFires.Count; i++) {
			activeFires[i].Kill();
			idleFires.Add(activeFires[i]);
		}
		activeFires.Clear();
	}
}
