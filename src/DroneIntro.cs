/*
 * Stages an intro in which a drone breaks out of a crate and a second enemy appears. The crate and
 * enemy sprites sit at a fixed spot. While status is "waitPlayer", both sprites loop their idle
 * animations, and a creaking loop's volume and pan follow the player's distance. Once the closest
 * player passes x 1760, status becomes "run". DoRun then plays the crate breaking on crate.time
 * and starts enemy1, and on time it sets a bounty, freezes the enemy sprite and starts enemy2 with
 * its spoken comment. DoFrameEvent increments time before dispatching, so both counters advance
 * once per frame during "run".
 */
using System;
using UnityEngine;

public class DroneIntro : Hurtable
{
	private string status = "waitPlayer";
	private EnemyHide enemy1;
	private EnemyHide enemy2;
	private int time;
	private Player player;
	private SpriteObject crate;
	private SpriteObject enemyAnim;
	private Sprite[] frames;
	private Sprite[] droneFrames;
	private Sprite[] areaFrames;
	private AudioSource loop;
	private Emoticon emoticon1;
	private Emoticon emoticon2;
	private Easing droneEaseX;
	private Easing droneEaseY;

	public DroneIntro(Main inMain)
	{
		SetGeneralVars(inMain, 1988, 368);
		frames = gfx.GetLevelGfx ("LevelObjects/Anims/level_4-1");
		areaFrames = gfx.GetLevelGfx ("LevelObjects/Anims/area4anim");
		droneFrames = gfx.GetLevelGfx ("Enemies/Enemy41");
		// Both enemies are built here but only join the game through StartEnemy during "run".
		enemy1 = new EnemyHide (main, 1993, 368, 8, 4, null, 0, 0, 0, true, true, false, 0, 0, 0, 0, 0, 0, 0, null, false, false);
		enemy2 = new EnemyHide (main, 2046, 368, 24, 0, null, 0, 0, 0, true, true, false, 0, 0, 0, 0, 0, 0, 0, null, false, false, false, 1);
		crate = new SpriteObject (main, "dronecrate", null, (int)x, (int)y, null, "Level", 1000);
		enemyAnim = new SpriteObject (main, "enemyanim", null, 2046, 368);
		snd.AddLevelClip ("WoodCrack", "Audio/Effects/Environment/WoodCrack");
		snd.AddLevelClip ("WoodBend", "Audio/Effects/Environment/WoodBend");
		snd.AddLevelClip ("DroneStart", "Audio/Enemies/Drones/DroneStart");
		snd.AddLevelClip ("DroneComment1", "Audio/Effects/Parts/NumberOnes/DroneComment1");
		snd.AddLevelClip ("DroneComment2", "Audio/Effects/Parts/NumberOnes/DroneComment2");
		emoticon1 = new Emoticon (main, null, 2);
		emoticon2 = new Emoticon (main, null, 2);
		droneEaseX = new Easing (0);
		droneEaseY = new Easing (0);
		if (os.useTint) {
			os.SetTint (crate.renderer, os.GetTint (x, y - 15));
			gfx.SetNormalTintColor (crate.renderer);
			os.SetTint (enemyAnim.renderer, os.GetTint (enemyAnim.x, enemyAnim.y - 15));
			gfx.SetNormalTintColor (enemyAnim.renderer);
		}
	}

	/// <summary>
	/// Hands this object's kill data to the spawned enemy before activating it.
	/// </summary>
	private void StartEnemy(EnemyHide e)
	{
		os.ActivateObject (e);
		e.StartEnemy ();
		e.killSource = killSource;
		e.killType = killType;
		e.killWeapon = killWeapon;
		e.ActivateObject ();
	}


	public override void ActivateObject()
	{
		crate.SetActive (true);
		enemyAnim.SetActive (true);
		// Hurting and the creak loop are enabled only before the intro has started. Reactivating
		// the object later restores the sprites alone.
		if (status == "waitPlayer") {
			SetCanBeHurt (true);
			StartLoop ();
		}
	}

	public override void InactivateObject()
	{
		crate.SetActive (false);
		enemyAnim.SetActive (false);
		if (canBeHurt) {
			SetCanBeHurt (false);
		}
		StopLoop ();
	}

	private void StartLoop()
	{
		// Guards against starting a second loop when the object is activated again.
		if (loop != null) {
			return;
		}
		loop = snd.StartEnemyLoop ("WoodBend", 0, "level", 0);
	}

	private void StopLoop()
	{
		// Uses Unity's object-to-bool check, which is also false for a destroyed AudioSource.
		if (loop) {
			snd.ReturnEnemyLoop (loop);
			loop = null;
		}
	}

	public override void Kill()
	{
		StopLoop ();
		droneFrames = null;
		frames = null;
		areaFrames = null;
		droneEaseX = null;
		droneEaseY = null;
		if (enemyAnim != null) {
			enemyAnim.Kill ();
			enemyAnim = null;
		}
		if (enemy1 != null) {
			enemy1.Kill ();
			enemy1 = null;
		}
		if (enemy2 != null) {
			enemy2.Kill ();
			enemy2 = null;
		}
		if (crate != null) {
			crate.Kill ();
			crate = null;
		}
		if (emoticon1 != null) {
			emoticon1.Kill ();
			emoticon1 = null;
		}
		if (emoticon2 != null) {
			emoticon2.Kill ();
			emoticon2 = null;
		}
	}

	public override void DoFrameEvent()
	{
		time ++;
		if (status == "waitPlayer") {
			DoWaitPlayer ();
		} else if (status == "run") {
			DoRun ();
		}
	}

	private void Anim(SpriteObject s, int f)
	{
		s.SetSprite (frames [f]);
	}

	private void Anim2 (int f)
	{
		enemyAnim.SetSprite (areaFrames [f]);
	}

	private void AnimCrate()
	{
		// Loops the crate over 89 ticks. Tick 89 resets the counter to 0, so the next call shows
		// frame 31 again.
		crate.time ++;
		switch (crate.time) {
		case 1:
			Anim (crate, 31);
			break;
		case 30:
			Anim (crate, 32);
			break;
		case 60:
			Anim (crate, 33);
			break;
		case 80:
			Anim (crate, 32);
			break;
		case 89:
			crate.time = 0;
			break;
		}
		if (loop != null) {
			// dist is positive when the player is left of the crate. Volume is 1 - dist / 500
			// limited to 0..1, so 250 units left gives 0.5, and a player to the right gives 1. Pan
			// is dist / 250 limited to ±0.5.
			float dist = x - os.GetPlayerCenterX ();
			loop.volume = os.LimitVal (1 - dist / 500, 0, 1);
			loop.panStereo = os.LimitVal (dist / 250, -0.5f, 0.5f);
		}
	}	

	private void AnimEnemy()
	{
		// The enemy idle cycle lasts 429 ticks and cycles through frames 70 to 73 and back.
		enemyAnim.time ++;
		switch (enemyAnim.time) {
		case 1:
			Anim2 (70);
			break;
		case 40:
			Anim2 (71);
			break;
		case 50:
			Anim2 (72);
			break;
		case 60:
			Anim2 (73);
			break;
		case 150:
			Anim2 (72);
			break;
		case 158:
			Anim2 (71);
			break;
		case 163:
			Anim2 (70);
			break;
		case 250:
			Anim2 (71);
			break;
		case 255:
			Anim2 (72);
			break;
		case 260:
			Anim2 (73);
			break;
		case 380:
			Anim2 (72);
			break;
		case 420:
			Anim2 (71);
			break;
		case 429:
			enemyAnim.time = 0;
			break;
		}
	}

	private void DoWaitPlayer()
	{
		player = os.GetClosestPlayer (x, y);
		AnimCrate ();
		AnimEnemy ();
		if (player.locX > 1760) {
			emoticon1.Start ("!", x - 2, y - 42, 80);
			snd.PlayLevelGameSound ("DroneComment1", 0.4f);
			StopLoop ();
			status = "run";
			time = 0;
			// crate.time restarts at -30 while time restarts at 0. The first break frame
			// (crate.time 2) therefore comes 32 frames later, and enemy1 starts at crate.time 40,
			// which is time 70.
			crate.time = -30;
		}
	}

	private void DoRun()
	{
		crate.time++;
		switch (crate.time) {
		case 2:
			Anim (crate, 34);
			emoticon1.SetPos (x + 1, y - 42);
			break;
		case 10:
			Anim (crate, 35);
			snd.PlayLevelGameSound ("WoodCrack", 0.2f);
			break;
		case 17:
			Anim (crate, 36);
			emoticon1.SetPos (x + 2, y - 42);
			break;
		case 23:
			Anim (crate, 37);
			snd.PlayLevelGameSound ("DroneStart", 0.3f);
			break;
		case 29:
			Anim (crate, 38);
			break;
		case 35:
			Anim (crate, 39);
			emoticon1.SetPos (x + 5, y - 42);
			break;
		case 40:
			crate.SetSprite (null);
			StartEnemy (enemy1);
			break;
		}
		// At time 40, crate.time is only 10, so the bounty is set partway through the crate
		// breaking.
		if (time == 40) {
			os.SetBountyHurt ("droneintro", 0.4f);
		}
		// The idle enemy animation keeps running until time 110, when it is replaced by frame 74.
		// Ten frames later the sprite is hidden and enemy2 takes its place.
		if (time < 110) {
			AnimEnemy ();
		}
		if (time == 110) {
			enemyAnim.SetSprite (areaFrames [74]);
		}
		if (time == 120) {
			StartEnemy (enemy2);
			enemy2.SetStand (true);
			enemy2.sayComment = true;
			enemy2.comment = "DroneComment2";
			enemy2.commentTime = 0;
			enemy2.StartHideComment ();
			// Lets enemy2 be shot while it is still delivering its comment.
			enemy2.canBeShotDuringComment = true;
			enemyAnim.SetSprite (null);
			enemyAnim.SetActive (false);
			status = "done";
		}
	}

	private void StartEnemy1()
	{
		os.ActivateObject (enemy1);
		enemy1.StartEnemy ();
		enemy1.ActivateObject ();
	}

}
