/*
 * Runs a fixed pool of nine ice-peak sprites that erupt at ground height. StartPeak takes the next
 * pool slot in rotation and arms it with an x position and an optional delay. Once any peak has
 * been started, FrameEvent counts each active peak down, bursts debris on its first live frame,
 * then steps it through five sprite frames before hiding it. Kill tears down the pool's sprite
 * objects.
 */
using System;
using UnityEngine;

public class UnholyIce {
	
	private Main main;
	private Gfx gfx;
	private Game game;
	private UnholySystem unholySystem;
	private UnholyGoalie unholyGoalie;
	private Sprite[] frames;
	/// <summary>
	/// Indexes into the goalie's shared frames array for the five peak animation frames, in play
	/// order.
	/// </summary>
	private int[] peakFrames = new int[] {96,97,98,99,100};
	
	private bool iceOn;
	private IcePeak[] peaks;
	private int peakLength;
	/// <summary>
	/// Slot used by the last StartPeak call. It is advanced before use, so the first peak goes into
	/// slot 1.
	/// </summary>
	private int peakNr;
	
	private Player player;
	
	
	public UnholyIce(Main inMain, UnholySystem inUnholySystem) {
		main = inMain;
		game = main.game;
		gfx = main.gfx;
		unholySystem = inUnholySystem;
		unholyGoalie = unholySystem.unholyGoalie;
		frames = unholyGoalie.frames;
		
		
		peakNr = 0;
		peakLength = 9;
		peaks = new IcePeak[peakLength];
		for (int i=0;i<peakLength;i++) {
			peaks[i] = AddPeak();
		}
	}
	
	public void Kill() {
		frames = null;
		unholySystem = null;
		unholyGoalie = null;
		game = null;
		gfx = null;
		main = null;
		
		for (int i=0;i<peakLength;i++) {
			peaks[i].spriteObject.Kill();
			peaks[i].spriteObject = null;
			peaks[i] = null;
		}
		peaks = null;
	}
	
	public void FrameEvent() {
		if (!iceOn) {
			return;
		}
		
		for (int i=0;i<peakLength;i++) {
			IcePeak peak = peaks[i];
			if (!peak.active) {
				continue;
			}
			
			if (peak.delay > 0) {
				peak.delay--;
				continue;
			}
			// Time counts only after the delay has run out, so a peak started with delay 10 erupts
			// on the eleventh frame.
			peak.time++;
			if (peak.time == 1) {
				float X = peak.x;
				// Five rounds of six calls give 30 debris pieces. The int overload of Random.Range
				// excludes its maximum, so vertical speeds are -2 to -5 for type 2 and -2 to -7
				// for type 3.
				for (int j=0;j<5;j++) {
					game.flyingObjects.StartDebris(2, X, 394f, UnityEngine.Random.Range(-2f,2f), -UnityEngine.Random.Range(2,6), 0, 0, 480);
					game.flyingObjects.StartDebris(2, X, 394f, UnityEngine.Random.Range(-2f,2f), -UnityEngine.Random.Range(2,6), 0, 0, 480);
					game.flyingObjects.StartDebris(3, X, 394f, UnityEngine.Random.Range(-2f,2f), -UnityEngine.Random.Range(2,8), 0, 0, 480);
					game.flyingObjects.StartDebris(3, X, 394f, UnityEngine.Random.Range(-2f,2f), -UnityEngine.Random.Range(2,8), 0, 0, 480);
					game.flyingObjects.StartDebris(3, X, 394f, UnityEngine.Random.Range(-2f,2f), -UnityEngine.Random.Range(2,8), 0, 0, 480);
					game.flyingObjects.StartDebris(3, X, 394f, UnityEngine.Random.Range(-2f,2f), -UnityEngine.Random.Range(2,8), 0, 0, 480);
				}
				peak.spriteObject.SetSprite(frames[peakFrames[0]]);
				
				player = game.GetClosestPlayer(peak.x, 400f, true);
				continue;
			}
			
			// Frames advance every four ticks: time 5, 9, 13 and 17 show frames 1 to 4. At time 21
			// the frame number reaches 5, and the peak is hidden and freed.
			if (peak.time % 4 == 1) {
				int frameNr = peak.time / 4;
				if (frameNr < 5) {
					peak.spriteObject.SetSprite(frames[peakFrames[frameNr]]);
				} else {
					peak.spriteObject.SetActive(false);
					peak.active = false;
				}
			}
		}
	}
	
	private IcePeak AddPeak() {
		return new IcePeak() {
			spriteObject = new SpriteObject(main, "peak", null, 0, 0, gfx.levelSprite.transform, "Enemies1", 1000, 1f, 1f, false),
			active = false
		};
	}
	
	public void StartPeak(float inX, int inDelay=0, bool inHurt=false) {
		// Round robin over the pool: a tenth peak reuses the first one's slot, even if that peak
		// is still animating.
		peakNr++;
		if (peakNr >= peakLength) {
			peakNr = 0;
		}
		
		IcePeak peak = peaks[peakNr];
		SpriteObject so = peak.spriteObject;
		// Sprite cleared so nothing shows during the delay; the first frame is set when the peak
		// erupts.
		so.SetSprite(null);
		so.SetPos(inX, 400f);
		so.SetActive(true);
		
		peak.active = true;
		peak.delay = inDelay;
		peak.time = 0;
		peak.x = inX;
		peak.doHurt = inHurt;
		
		if (!iceOn) {
			iceOn = true;
		}
	}
	
	[Serializable]
	public class IcePeak {
		public bool active;
		public SpriteObject spriteObject;
		public int delay;
		public int time;
		public float x;
		public bool doHurt;
	}
}
