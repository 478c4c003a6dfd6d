/*
 * Animates the arena audience: a back crowd sprite cycling three frames, a row of six front crowd
 * sprites sharing one timed animation, and an optional looping chant. FrameEvent runs both
 * animations and the cheer sequence that Cheer starts. Kill returns the chant source and kills
 * every sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnholyCrowd
{
	private Main main;
	private Gfx gfx;
	private Game game;
	private SpriteObject crowd;
	private SpriteObject[] frontCrowd;
	private Sprite[] frames;
	private AudioSource chantLoop;
	private int crowd1time;

	/// <summary>
	/// Each array holds frame and duration pairs; a duration of 1000 means the frame is held
	/// indefinitely.
	/// </summary>
	private Dictionary<string, int[]> anims;
	private string animVer;
	protected int[] animArray;
	protected int animLength;
	protected int animTime;
	protected int animFrame;
	protected bool animate;
	private int frontCrowdYOffset;
	private int cheerTime;
	private int backCrowdCheerTime;


	public UnholyCrowd(Main inMain)
	{
		main = inMain;
		game = main.game;
		gfx = main.gfx;
		frames = Resources.LoadAll<Sprite>("LevelObjects/Anims/Level_Arena");
		main.snd.AddLevelClip("UnholyCrowd2", "Audio/Enemies/UnholyGoalie/UnholyCrowd2");

		crowd = new SpriteObject(main, "crowd", frames[0], 16, 231, gfx.midSprite.transform, "MidGround", 1000);

		anims = new Dictionary<string, int[]>();
		anims.Add("CrowdIdle", new[] {7, 9, 8, 9, 9, 9} );
		anims.Add("CrowdCheer", new[] {12, 8, 13, 8, 14, 8, 13, 8} );
		anims.Add("CrowdUpHalf", new[] {10, 1000} );
		anims.Add("CrowdUpFull", new[] {11, 1000} );

		frontCrowd = new SpriteObject[6];

		for (int i = 0; i < 6; i++) {
			frontCrowd[i] = new SpriteObject(main, "frontcrowd", frames[7], i * 95, 322, null, "Enemies3", 100);
		}

		SetCrowd2Anim("CrowdIdle");
		backCrowdCheerTime = 0;
		cheerTime = -1;
	}
	

	public void SetCrowd2Anim(string inVer, int inYOffset = 0)
	{
		// Asking again for the running animation with the same offset is ignored, so the animation
		// does not restart.
		if (animVer == inVer && frontCrowdYOffset == inYOffset) return;
		
		// The back crowd is hidden for 15 frames; AnimCrowd1 counts this down and then shows it
		// again.
		if (inVer == "CrowdUpFull") {
			crowd.SetVisible(false);
			backCrowdCheerTime = 15;
		}

		animVer = inVer;
		animArray = anims[inVer];
		animLength = animArray.Length / 2;
		// This is set from the array without the 1000 check. A one-entry animation therefore first
		// holds for 1000 frames, then wraps to itself and holds for good.
		animTime = animArray[1];
		animFrame = 0;
		frontCrowdYOffset = inYOffset;

		for (int i = 0; i < 6; i++) {
			frontCrowd[i].SetSprite( frames[ animArray[ animFrame * 2] ] );
		}
	}


	public void StartChant()
	{
		chantLoop = main.snd.GetEnemyAudioSource();
		chantLoop.clip = main.snd.levelClips["UnholyCrowd2"];
		chantLoop.loop = true;
		chantLoop.Play();
	}


	public void SetChantVolume(float inVol)
	{
		if (chantLoop == null) return;
		chantLoop.volume = inVol;
	}


	public void StopChant()
	{
		if (chantLoop) {
			main.snd.ReturnEnemyLoop(chantLoop);
			chantLoop = null;
		}
	}


	public void Cheer()
	{
		cheerTime = 0;
	}
	
	
	public void Kill()
	{
		StopChant();
		
		for (int i = 0; i < 6; i++) {
			frontCrowd[i].Kill();
		}
		frontCrowd = null;
		
		crowd.Kill();
		crowd = null;

		frames = null;
		main = null;
		game = null;
		gfx = null;
	}


	public void FrameEvent()
	{
		SetFrontCrowdPos();
		AnimCrowd1();
		AnimCrowd2();

		if (cheerTime >=0 ) {
			cheerTime++;
			// The crowd goes half up at frame 1, cheers at 9 and returns to idle at 73. That is 64
			// frames of cheering, or two full 32-frame cheer cycles.
			if (cheerTime == 1) {
				SetCrowd2Anim("CrowdUpHalf");
			}
			else if (cheerTime == 9) {
				SetCrowd2Anim("CrowdCheer");
			}
			else if (cheerTime == 73) {
				SetCrowd2Anim("CrowdIdle");
				cheerTime = -1;
			}
		}
	}


	public Transform GetFrontCrowdTransform()
	{
		return frontCrowd[0].sprite.transform;
	}


	private void SetFrontCrowdPos()
	{
	}


	private void AnimCrowd1()
	{
		if (backCrowdCheerTime > 0) {
			backCrowdCheerTime--;
		}
		else {
			crowd.SetVisible(true);
		}

		crowd1time++;
		if (crowd1time == 36) crowd1time = 0;
		// crowd1time runs from 0 to 35, so frames 0, 1 and 2 each show for 12 frames.
		if (crowd1time % 12 == 0) {
			crowd.SetSprite(frames[crowd1time / 12]);
		}
	}


	private void AnimCrowd2()
	{
		animTime--;

		if (animTime <= 0) {
			animFrame++;

			if (animFrame >= animLength) {
				animFrame = 0;
			}
			
			animTime = animArray[animFrame * 2 + 1];
			// Replacing 1000 with int.MaxValue keeps the countdown from reaching zero in practice.
			if (animTime == 1000) animTime = int.MaxValue;

			for (int i = 0; i < 6; i++) {
				frontCrowd[i].SetSprite( frames[ animArray[ animFrame * 2] ] );
			}
		}
	}
}
