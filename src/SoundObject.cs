/*
 * Plays a level or global clip at a world position, either immediately or after a condition: a
 * countdown, a player entering a rect, a bomb inside that rect, or a bounty threshold. The
 * constructor sets the waiting status, and later checks override earlier ones: waitAnim beats
 * waitBounty, which beats waitPlayer or waitExplosion, which beats waitTime. When a condition is
 * met, CheckStartSound either starts the countdown or calls StartSound. One-shot sounds keep the
 * object active and kill it when the clip ends. Looping sounds recompute volume and pan from the
 * closest player every frame.
 */
using UnityEngine;

public class SoundObject : GeneralObject {
	
	private int appearTime;
	private Rect appearRect;
	private bool isActive;
	private string status;
	private float areaSize = 200;
	private string soundAddress;
	private bool soundLoop;
	private int musicDuck;
	private string bountyId;
	private int bountyHurt;
	private bool globalSound;
	private int time;
	private bool loop;
	private float volume;
	private AudioSource audioSource;
	
	public SoundObject(Main inMain, string inSoundAddress, int inX = 0, int inY = 0, int inAppear = 0, int inAppearX = 0, int inAppearY = 0, int inAppearWidth = 0, 
					   int inAppearHeight = 0, int inAppearTime = 0, string inBountyId = null, int inBountyHurt = 0, int inLoop = 0, int inDuck = 0, 
					   bool inWaitAnim = false, float inAreaSize = 200) {
		// inAppear = 0 start with main
		// inAppear = 1 start with player
		// inAppear = 2 start with explosion
		SetGeneralVars(inMain, inX, inY);
		appearTime = inAppearTime;
		// An address with a slash is loaded as a level clip under "Audio/"; otherwise the clip is
		// looked up in the global clip table.
		if (inSoundAddress.Contains("/")) {
			soundAddress = inSoundAddress;
			snd.AddLevelClip(soundAddress, "Audio/" + soundAddress);
		} else {
			soundAddress = inSoundAddress;
			globalSound = true;
		}
		status = "play";
		if (inAreaSize > 0) {
			areaSize = inAreaSize;
		}
		SetMargins((int)areaSize + 10, (int)areaSize + 10);
		loop = (inLoop == 1);
		musicDuck = inDuck;
		if (appearTime > 0) {
			status = "waitTime";
		}
		if (inAppear > 0) {
			// The trigger rect is padded by 2 on each side: (100, 50, 30, 20) becomes (98, 48, 34,
			// 24).
			appearRect = new Rect(inAppearX - 2, inAppearY - 2, inAppearWidth + 4, inAppearHeight + 4);
			int tx = (int)appearRect.x;
			int ty = (int)appearRect.y;
			// On each axis, the trigger point is the rect's far edge while the object lies before
			// that edge, and otherwise its near edge.
			if (x < tx + (int)appearRect.width) {
				tx = (int)(appearRect.x + appearRect.width);
			}
			if (y < ty + (int)appearRect.height) {
				ty = (int)(appearRect.y + appearRect.height);
			}
			SetTrigger(tx, ty);
			if (inAppear == 1) {
				status = "waitPlayer";
			} else if (inAppear == 2) {
				status = "waitExplosion";
			}
		}
		// Only values from 1 to 99 arm the bounty wait; a missing id falls back to "bounty".
		if (inBountyHurt > 0 && inBountyHurt < 100) {
			bountyId = inBountyId;
			bountyHurt = inBountyHurt;
			if (bountyId == null) {
				bountyId = "bounty";
			}
			status = "waitBounty";
		}
		if (inWaitAnim == true) {
			status = "waitAnim";
		}
		// With no wait condition, the loop flag decides between looping and playing once.
		if (status == "play") {
			if (loop) {
				status = "looping";
			} else {
				status = "playonce";
			}
		}
	}
	
	public void SetWaitForAnim() {
		status = "waitForAnim";
	}
	
	public override void ActivateObject() {
		if (status == "waitExplosion") {
			os.AddCanBeHurt(this);
		}
		// Sounds without a wait start when the object becomes active; StartSound ignores repeat
		// calls while a source is held.
		if (status == "looping" || status == "playonce") {
			StartSound();
		}
		isActive = true;
	}
	
	public override void InactivateObject() {
		if (status == "waitExplosion") {
			os.RemoveCanBeHurt(this);	
		}
		if (status == "looping") {
			EndSound();
		}
		isActive = false;
	}
	
	public override void Kill() {
		EndSound();
		keepInactive = false;
		isOK = false;
		if (status == "waitExplosion") {
			os.RemoveCanBeHurt(this);
		}
		// Status changes before InactivateObject, so hurt registration is not removed a second
		// time.
		status = "killed";
		if (isActive == true) {
			InactivateObject();
		}
	}
	
	public override void DoFrameEvent() {
		if (status == "waitPlayer") {
			DoWaitPlayer();
		} else if (status == "waitBounty") {
			DoWaitBounty();
		} else if (status == "waitTime") {
			DoWaitTime();
		} else if (status == "playing") {
			DoPlaying();
		} else if (status == "looping") {
			DoLooping();
		} else if (status == "fadeOut") {
			DoFadeOut();
		} else if (status == "pause") {
			DoPause();
		}
	}
	
	public void StartSound() {
		if (audioSource != null) {
			return;
		}
		audioSource = snd.GetEnemyAudioSource();
		if (globalSound) {
			audioSource.clip = snd.audioClips[soundAddress];
		} else {
			audioSource.clip = snd.levelClips[soundAddress];	
		}
		// Both branches start at volume 0 and rely on DoPlaying or DoLooping to set the real level
		// on later frames.
		if (loop) {
			audioSource.loop = true;
			status = "looping";
			audioSource.volume = 0;
		} else {
			// keepActive holds a one-shot sound active until the clip finishes.
			keepActive = true;
			status = "playing";
			audioSource.volume = 0;
			if (musicDuck > 0) {
				snd.DuckMusic(musicDuck);
			}
		}
		audioSource.Play();
	}
	
	private void EndSound() {
		if (audioSource != null) {
			snd.ReturnEnemyLoop(audioSource);
			audioSource = null;
		}
	}
	
	private void CheckStartSound() {
		if (appearTime > 0) {
			status = "waitTime";
		} else {
			StartSound();
		}
	}
	
	private void DoWaitPlayer() {
		if (os.CheckPlayersHitRect(appearRect)) {
			CheckStartSound();
		}
	}
	
	private void DoWaitBounty() {
		// Fires once the reported value drops to the fraction: bountyHurt 40 starts the sound when
		// GetBountyHurt returns 0.4 or less.
		if (bountyHurt / 100f >= os.GetBountyHurt(bountyId)) {
			CheckStartSound();
		}
	}
	
	private void DoWaitTime() {
		appearTime--;
		if (appearTime <= 0) {
			CheckStartSound();
		}
	}
	
	private void DoPlaying() {
		if (audioSource.isPlaying == false) {
			keepActive = false;
			Kill();
		} else {
			// Volume and pan are frozen while the closest player's gameStatus is "pause".
			if (os.GetClosestPlayer(x, y).gameStatus != "pause") {
				float dist = x - os.GetPlayerCenterX();
				volume = snd.GetDistanceVolume(dist, 500, 1.3f);
				audioSource.volume = volume;
				audioSource.panStereo = Mathf.Clamp(dist / 500f, -0.6f, 0.6f);
			}
		}
	}
	
	public override bool InteractOff() {
		// A looping sound goes silent for 5 frames, then DoLooping restores the volume.
		if (status == "looping") {
			status = "pause";
			audioSource.volume = 0;
			time = 0;
		}
		return false;
	}
	
	private void DoPause() {
		time++;
		if (time >= 5) {
			status = "looping";	
		}
	}
	
	private void DoLooping() {
		Player player = os.GetClosestPlayer(x, y);
		float diff = (player.locX - x) * (player.locX - x) + (player.locY - y) * (player.locY - y);
		// Volume falls with squared distance: with areaSize 200 and the player 100 away, 1.2 −
		// 0.25 × 1.2 = 0.9. It stays full within about 82 units and is silent at 200.
		volume = Mathf.Clamp(1.2f - (Mathf.Abs(diff) / (areaSize * areaSize)) * 1.2f, 0, 1);
		audioSource.volume = volume;
		audioSource.panStereo = Mathf.Clamp((float)(x - player.locX) / areaSize, -0.6f, 0.6f);
	}
	
	public override void PlayersDead() {
		if (status == "looping" || status == "playing") {
			status = "fadeOut";
			time = 0;
		}
	}
	
	public override bool EventCall(string inVer, params float[] inVal) {
		if (inVer == "leveldone") {
			if (audioSource != null) {
				audioSource.volume = 0;
			}
			return true;
		}
		return false;
	}
	
	private void DoFadeOut() {
		if (audioSource == null) {
			return;
		}
		if (audioSource.volume > 0) {
			time++;
			// The volume drops by 5% of its starting level each frame, so it reaches 0 on frame
			// 20.
			audioSource.volume = Mathf.Clamp(volume - 0.05f * volume * time, 0, 1);
		}
	}
	
	public override bool CheckBeHurt(Hurt.Standard inHurt) {
		// Only a bomb centered inside the padded trigger rect starts the sound.
		if (status == "waitExplosion") {
			if (inHurt.type != "bomb") {
				return false;
			}
			if (inHurt.x < appearRect.x) {
				return false;
			}
			if (inHurt.y < appearRect.y) {
				return false;
			}
			if (inHurt.x > appearRect.xMax) {
				return false;
			}
			if (inHurt.y > appearRect.yMax) {
				return false;
			}
			CheckStartSound();
			return true;
		}
		return false;
	}
	
}
