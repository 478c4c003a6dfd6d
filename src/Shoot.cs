/*
 * Turns a player's fire press into an action: it works out the muzzle position, uses
 * CheckAimAtObject to decide whether the press becomes a kick, jump kick or door kick instead of a
 * shot, and otherwise spawns bullets, flames, muzzle effects and shells according to weapon id.
 * Ammo is then taken through RemoveAmmo, which also updates the HUD and forces a long reload when
 * the weapon runs empty. GetWeaponHurtPower and GetWeaponKnockBack turn an owner, weapon id and
 * elapsed time into damage and knockback through gameValues. InitLevel must run before the first
 * GoShoot of a level, because flyingObjects and gamepad are set only there.
 */
using UnityEngine;
using System;

public class Shoot
{
	Main main;
	Game game;
	GameValues gameValues;
	Gfx gfx;
	Snd snd;
	FlyingObjects flyingObjects;
	GamePad gamepad;

	/// <summary>
	/// Caches shared services from main, so main.game must already exist when this runs.
	/// </summary>
	public Shoot(Main inMain)
	{
		main = inMain;
		game = main.game;
		gfx = main.gfx;
		snd = main.snd;
		gameValues = game.gameValues;
	}

	public void InitLevel()
	{
		flyingObjects = game.flyingObjects;
		gamepad = main.gamepad;
	}

	/// <summary>
	/// Handles one fire press; called with the shooting player and reads and writes that player's
	/// weapon, kick and aim state.
	/// </summary>
	public void GoShoot(Player player)
	{
		int weapon = player.weaponId;
		int dir = player.playerDir;
		// The muzzle x is offset by how far the weapon width exceeds 32; for example, weaponWidth
		// 40 and dir -1 give locX - 8.
		int x = (int)player.locX + (player.weaponWidth - 32) * dir;
		int y = (int)player.avatar.GetPlayerTopY() + 17;
		int xSpeed = 10 * dir;
		float addSpeed = 0f;
		float rumbleLow = 0;
		float rumbleHigh = 0;
		bool cover = false;
		// Only a left-facing player with a wall 32 units to the left counts as in cover; cover
		// suppresses the muzzle-flash effects below.
		if (player.playerDir == -1 && game.IsLocWall(player.locX - 32, player.locY - 34, true, false, false)) {
			cover = true;
		}
		// Aim codes as used here: 3 leads to a kick, 5 to a door kick, and 2 adds 0.6 to the
		// bullets' vertical speed but survives only when shootFromCover is set.
		int typeOfAim = game.CheckAimAtObject(dir, player.locX, player.locY, true);
		if (!player.shootFromCover && typeOfAim == 2) {
			typeOfAim = 0;
		}
		// Melee weapons keep only code 5, and a kick is cancelled while the player is ducking or
		// jump-ducking with nonzero horizontal speed.
		if (player.meleeWeapon && typeOfAim != 5) {
			typeOfAim = 0;
		} else if (typeOfAim == 3) {
			if ((player.jumpDuckKey == 1 || player.duck) && player.speedX != 0) {
				typeOfAim = 0;
			}
		}
		// A kick request in the air becomes a jump kick and returns before any shot; weapon 0 also
		// has its fire time reset.
		if (typeOfAim == 3 && player.status == "air" && !player.kickDown) {
			if (weapon == 0) {
				player.weaponFireTime = 0;
			}
			player.StartJumpKick();
			return;
		}
		// From here on, only a grounded player can kick or use the cover bonus.
		if (player.status != "ground") {
			typeOfAim = 0;
		}
		if (typeOfAim == 2) {
			addSpeed += 0.6f;
		}
		// Shoot
		if (typeOfAim == 3 && !player.kickDown) {
			// Cancel charge weapons
			if (weapon == 0 || weapon == 18) {
				player.CancelSpecialWeaponFire();
			}
			// Kick
			player.StartKick(false);
		} else if (typeOfAim == 5 && !player.duck && !player.kickDown && !CheckOtherPlayerKickDoor()) {
			// Cancel charge weapons
			if (weapon == 0 || weapon == 18) {
				player.CancelSpecialWeaponFire();
			}
			// Kick
			player.StartKick(true);
		} else { // Shoot weapon
			// kickOnly is consumed here without firing, and this return also skips the rumble and
			// the weaponManualShot reset at the end.
			if (player.kickOnly) {
				player.kickOnly = false;
				return;
			}
			// Fake random
			player.randomAimNr++;
			// The index is advanced before it is read, so the precomputed randomAimArray is walked
			// in a repeating cycle of length randomAimLength.
			if (player.randomAimNr == game.randomAimLength) {
				player.randomAimNr = 0;
			}
			float randomAim = game.randomAimArray[player.randomAimNr];
			float angle;
			Bullet bullet;
			switch (weapon) {
				case 0:
					y -= 5;
					bullet = gfx.GetBullet();
					game.bulletArray.Add(bullet);
					game.bulletLength++;
					// Weapon 0's bullet type, offset, effect and sound depend on the character;
					// Mamba plays its sound and rumbles only when weaponFireTime is 1, then sets
					// it to 8.
					if (player.character == Character.SawJaw) {
						x += dir;
						bullet.Start(20, x, y, xSpeed, (addSpeed + randomAim), dir, 0, player.weaponDamage, player, player.weaponId, 100, 1);
						if (!cover) {
							game.effects.AddEffect("gunfire4", 2, player.weaponWidth * dir, 12, 0, 0, dir, player.avatar.playerTop);
						}
						snd.PlayShoot(player);
						rumbleLow = 0.4f; rumbleHigh = 0.2f;
					} else if (player.character == Character.Mamba) {
						x += 8 * dir;
						bullet.Start(0, x, y, xSpeed, (addSpeed + randomAim), dir, 0, player.weaponDamage, player, player.weaponId);
						if (!cover) {
							game.effects.AddEffect("gunfire1b", 2, (player.weaponWidth + 1) * dir, 12, 0, 0, dir, player.avatar.playerTop);
						}
						if (player.weaponFireTime == 1) {
							player.weaponFireTime = 8;
							snd.PlayShoot(player);
							rumbleLow = 0.3f; rumbleHigh = 0.35f;
						}
					} else if (player.character == Character.MowMan) {
						bullet.Start(0, x, y, xSpeed, (addSpeed + randomAim), dir, 0, player.weaponDamage, player, player.weaponId);
						if (!cover) {
							game.effects.AddEffect("gunfire1", 2, (player.weaponWidth - 1) * dir, 12, 0, 0, dir, player.avatar.playerTop);
						}
						snd.PlayShoot(player);
						rumbleLow = 0.2f; rumbleHigh = 0.2f;
					}
					flyingObjects.StartShell(0, player.locX + 12 * dir, y + 2, 
						- (1.5f + UnityEngine.Random.value * 1) * dir + player.speedX * 0.4f, 
						- 2 + player.speedY * 0.5f - UnityEngine.Random.value * 1.5f);
					break;
				case 1:
					randomAim += 0.2f;
					// Five pellets, with i running from -2 to 2: vertical speeds run from addSpeed
					// + 0.6 down to addSpeed - 0.6, and outer pellets lose up to 0.02 horizontal
					// speed.
					for (int i = -2; i <= 2; i++) {
						angle = Mathf.Abs(i) * 0.01f;
						bullet = gfx.GetBullet();
						bullet.Start(0, x - 20 * dir, y + (i * 0.3f), xSpeed - angle, addSpeed - (i * 0.3f), dir, 0, player.weaponDamage, player, player.weaponId, 100, 1, 0, 0, false);
						game.bulletArray.Add(bullet);
						game.bulletLength++;
					}
					if (!cover) {
						game.effects.AddEffect("shotgunfire", 2, player.locX + 17 * dir, player.avatar.GetPlayerTopY() + 18, player.speedX, 0, dir);
					}
					snd.PlayShoot(player);
					// Empty bullet
					bullet = gfx.GetBullet();
					// This extra bullet deals zero damage and carries weapon id 10000, 50 units
					// ahead of the muzzle.
					bullet.Start(24, x + (50 * dir), y + 2, xSpeed, addSpeed, dir, 0, 0, player, 10000, 100);
					game.bulletArray.Add(bullet);
					game.bulletLength++;
					rumbleLow = 0.5f; rumbleHigh = 0.3f;
					player.SetReloading(28);
					break;

				case 2:
				case 26:
					bullet = gfx.GetBullet();
					// Weapons 2 and 26 aim with 1.5 times the shared random offset shifted by
					// -0.3, and also jitter the start x.
					randomAim *= 1.5f;
					bullet.Start(0, x + (-8 + game.GetRandomNumber() * 16), y, xSpeed, (addSpeed + (randomAim - 0.3f)),
						dir, 0, player.weaponDamage, player, player.weaponId);
					game.bulletArray.Add(bullet);
					game.bulletLength++;
					if (!cover) {
						game.effects.AddEffect("gunfire1", 2, player.weaponWidth * dir, 17, 0, 0, dir, player.avatar.playerTop);
					}
					snd.PlayShoot(player);
					flyingObjects.StartShell(0, player.locX + 4 * dir, y, - (1.0f + UnityEngine.Random.value * 1.5f) * dir + player.speedX * 0.4f, - 1.5f + player.speedY * 0.5f - UnityEngine.Random.value * 2);
					rumbleLow = 0.3f; rumbleHigh = 0.2f;
					break;

				case 3:
					x += 5 * dir; y -= 1;
					bullet = gfx.GetBullet();
					bullet.Start(1, x, y, xSpeed, (addSpeed + randomAim), dir, 0, player.weaponDamage, player, player.weaponId, 100, 2);
					game.bulletArray.Add(bullet);
					game.bulletLength++;
					if (!cover) {
						game.effects.AddEffect("gunfire2", 3, player.weaponWidth * dir, 15, 0, 0, dir, player.avatar.playerTop);
					}
					snd.PlayShoot(player);
					flyingObjects.StartShell(2, player.locX + 4 * dir, y, - (1.0f + UnityEngine.Random.value * 2) * dir + player.speedX * 0.4f, - 0.5f + player.speedY * 0.8f - UnityEngine.Random.value * 2);
					rumbleLow = 0.4f; rumbleHigh = 0.2f;
					break;
				case 4:
					x += 2 * dir; y -= 1;
					randomAim *= 1.5f;
					bullet = gfx.GetBullet();
					bullet.Start(20, x, y, xSpeed, (addSpeed + randomAim), dir, 0, player.weaponDamage, player, player.weaponId, 100, 1, 15, 22);
					game.bulletArray.Add(bullet);
					game.bulletLength++;
					if (!cover) {
						game.effects.AddEffect("gunfire2", 3, player.weaponWidth * dir, 17, 0, 0, dir, player.avatar.playerTop);
					}
					snd.PlayShoot(player);
					flyingObjects.StartShell(2, player.locX + 4 * dir, y, - (1.0f + UnityEngine.Random.value * 2) * dir + player.speedX * 0.4f, - 0.5f + player.speedY * 0.8f - UnityEngine.Random.value * 2);
					rumbleLow = 0.4f; rumbleHigh = 0.15f;
					break;
				
				case 5:
					x += 5 * dir; y += 4;
					bullet = gfx.GetBullet();
					bullet.Start(1, x, y, xSpeed, (addSpeed + randomAim), dir, 0, player.weaponDamage, player, player.weaponId, 100);
					game.bulletArray.Add(bullet);
					game.bulletLength++;
					if (!cover) {
						game.effects.AddEffect("gunfire3", 3, player.weaponWidth * dir, 21, 0, 0, dir, player.avatar.playerTop);
					}
					snd.PlayShoot(player);
					flyingObjects.StartShell(2, player.locX + 4 * dir, y, - (1.0f + UnityEngine.Random.value * 2) * dir + player.speedX * 0.4f, - 0.5f + player.speedY * 0.8f - UnityEngine.Random.value * 2);
					rumbleLow = 0.4f; rumbleHigh = 0.2f;
					break;
				
				// The same five-pellet spread as weapon 1 but slower (0.9 speed) and wider
				// vertically (0.7 per step), with a longer reload of 38.
				case 6:
					for (int i = -2; i <= 2; i++) {
						angle = Mathf.Abs(i) * 0.01f;
						bullet = gfx.GetBullet();
						bullet.Start(0, x, y + (i * 0.3f), (xSpeed * 0.9f) - angle, addSpeed - (i * 0.7f), dir, 0, player.weaponDamage, player, player.weaponId, 140, 1, 0, 0, false);
						game.bulletArray.Add(bullet);
						game.bulletLength++;
					}
					snd.PlayShoot(player);
					// Empty bullet
					bullet = gfx.GetBullet();
					bullet.Start(25, x + (40 * dir), y, xSpeed * 0.9f, addSpeed, dir, 0, 0, player, 10001, 140);
					game.bulletArray.Add(bullet);
					game.bulletLength++;
					if (!cover) {
						game.effects.AddEffect("sawedofffire", 2, player.locX + 17 * dir, player.avatar.GetPlayerTopY() + 18, player.speedX, 0, dir);
					}
					snd.PlayShoot(player);
					rumbleLow = 0.5f; rumbleHigh = 0.3f;
					player.SetReloading(38);
					break;
				case 7:
					x += 15 * dir;
					bullet = gfx.GetBullet();
					bullet.Start(2, x, y - 6, xSpeed * 0.8f, (addSpeed + randomAim), dir, 0, player.weaponDamage, player, player.weaponId, 400, 0);
					game.bulletArray.Add(bullet);
					game.bulletLength++;
					if (!cover) {
						game.effects.AddEffect("gunfire1", 2, player.weaponWidth * dir, 13, 0, 0, dir, player.avatar.playerTop);
					}
					// A second effect and a flame are fired backwards (-dir) behind the player,
					// and they hurt only non-players.
					game.effects.AddEffect("gunfire3", 4, 10 * dir, 13, 0, 0, -dir, player.avatar.playerTop);
					game.flames.AddFlame(player.locX - dir * 7, y - 5, -dir, -2 * dir, 0, (Hurt.Source)player.playerNr, Hurt.Target.nonPlayers, 10);
					snd.PlayShoot(player);
					rumbleLow = 0.6f; rumbleHigh = 0.4f;
					player.SetReloading(60);
					break;

				case 8:
					// Each flame flips shootDirY, so consecutive flames alternate between rising
					// and falling angles of 0.05 to 0.4.
					player.kickDown = true;
					player.shootDirY = -player.shootDirY;
					angle = UnityEngine.Random.Range(0.05f, 0.4f) * player.shootDirY;
					game.flames.AddFlame(player.locX + dir * 25, y + 1, dir, (1.5f) * dir, angle, (Hurt.Source)player.playerNr, Hurt.Target.nonPlayers);
					snd.PlayShoot(player);
					// A manual shot adds a burst of four staggered flames 12 units apart with
					// delays of 0, 10, 20 and 30, at most once per 400 ms of Time.time.
					if (player.weaponManualShot) {
						int sinceTime = (int)(UnityEngine.Time.time * 1000);
						if (sinceTime - player.lastBlast > 400) {
							player.lastBlast = sinceTime;
							for (int i = 0; i < 4; i++) {
								player.shootDirY = -player.shootDirY;
								angle = UnityEngine.Random.Range(0.05f, 0.4f) * player.shootDirY;
								game.flames.AddFlame(player.locX + dir * (25 + i * 12), y + 1, dir, (1.5f) * dir, angle, (Hurt.Source)player.playerNr, Hurt.Target.nonPlayers, i * 10);
							}
						}
					}
					rumbleLow = 0.04f; rumbleHigh = 0.4f;
					break;
				case 9:
					x += 3 * dir; y += 1;
					bullet = gfx.GetBullet();
					// The vertical start speed comes from the player's frame speed: frameSpeedY 0
					// gives -1.6, so the projectile starts upward and arcs.
					bullet.Start(3, x, y, xSpeed / 2f, player.frameSpeedY / 5f - 1.6f, dir, 0, player.weaponDamage, player, player.weaponId, 400, 0);
					game.bulletArray.Add(bullet);
					game.bulletLength++;
					if (!cover) {
						game.effects.AddEffect("gunfire1", 2, player.weaponWidth * dir, 17, 0, 0, dir, player.avatar.playerTop);
					}
					snd.PlayShoot(player);
					rumbleLow = 0.2f; rumbleHigh = 0.3f;
					player.SetReloading(60);
					break;
				case 13:
					snd.PlayShootMinigun(player, player.weaponFireTime);
					// Nothing fires until weaponFireTime passes 41; after that, levelTime picks
					// the outputs, so levelTime 9 gives a heavy bullet (9 % 8 == 1), a light
					// bullet (9 % 3 == 0) and a shell with camera bounce (9 % 4 == 1).
					if (player.weaponFireTime > 41) {
						x -= 7 * dir;
						if (game.levelTime % 8 == 1) {
							float randomShakePos = -1 + game.GetRandomNumber() * 2;
							bullet = gfx.GetBullet();
							bullet.Start(12, x, y - 18 + (randomShakePos * 4 + 23), 32 * dir, randomShakePos, dir, 0, player.weaponDamage, player, player.weaponId);
							game.bulletArray.Add(bullet);
							game.bulletLength++;
							if (!cover) {
								game.effects.AddEffect("gunfire2", 3, player.weaponWidth * dir, 22, 0, 0, dir, player.avatar.playerTop);
							}
							RemoveAmmo(player);
						}
						if (game.levelTime % 3 == 0) {
							randomAim += game.GetRandomNumber() * 0.6f - 1;
							bullet = gfx.GetBullet();
							// Light bullets cycle their type through 7 to 10 by ammo count, and
							// only odd ammo counts carry full weapon damage; even counts deal 10.
							bullet.Start(7 + (player.weaponAmmo % 4), x + 10 * dir, y - 18 + 23, 16 * dir, 
								(randomAim + addSpeed), dir, 0, player.weaponAmmo % 2 == 1 ? player.weaponDamage : 10, player, 
								player.weaponId);
							game.bulletArray.Add(bullet);
							game.bulletLength++;
							RemoveAmmo(player);
						}
						if (game.levelTime % 4 == 1) {
							game.BounceCam(0, 2);
							game.flyingObjects.StartShell(2, player.locX + 6 * dir, y - 10 + 23, 
								(1.0f + UnityEngine.Random.value * 2) * dir + player.speedX * 0.4f, UnityEngine.Random.value * 2);
							rumbleLow = 0.4f; rumbleHigh = 0.2f;
						}
					}
					break;
				case 14:
					x += dir;
					y -= 3;
					randomAim *= 0.5f;
					bullet = gfx.GetBullet();
					bullet.Start(22, x, y, xSpeed, (addSpeed + randomAim), dir, 0, player.weaponDamage, player, player.weaponId, 100, 1, 15, 21);
					game.bulletArray.Add(bullet);
					game.bulletLength++;
					if (!cover) {
						game.effects.AddEffect("gunfire2", 3, player.weaponWidth * dir, 14, 0, 0, dir, player.avatar.playerTop);
					}
					snd.PlayShoot(player);
					flyingObjects.StartShell(2, player.locX + 1 * dir, y, - (1.0f + UnityEngine.Random.value * 2) * dir + player.speedX * 0.4f, -0.5f + player.speedY * 0.8f - UnityEngine.Random.value * 2);
					rumbleLow = 0.4f; rumbleHigh = 0.15f;
					break;
				case 15:
				case 25:
					y += 2;
					bullet = gfx.GetBullet();
					bullet.Start(12, x, y, 20 * dir, addSpeed, dir, 0, player.weaponDamage, player, player.weaponId, 100, 3);
					game.bulletArray.Add(bullet);
					game.bulletLength++;
					if (!cover) {
						game.effects.AddEffect("gunfire3", 3, player.weaponWidth * dir, 18, 0, 0, dir, player.avatar.playerTop);
					}
					snd.PlayShoot(player);
					rumbleLow = 0.4f; rumbleHigh = 0.2f;
					player.SetReloading(38);
					break;
				case 16:
					x += 24 * dir; y -= 6;
					bullet = gfx.GetBullet();
					bullet.Start(13, x, y, xSpeed * 0.8f, (addSpeed + randomAim), dir, 0, player.weaponDamage, player, player.weaponId, 400, 0);
					game.bulletArray.Add(bullet);
					game.bulletLength++;
					if (!cover) {
						// Instead of a muzzle flash this weapon shows a big explosion, rotated 0
						// or 180 by facing.
						game.StartBigExplosion(player.locX + player.weaponWidth * dir, y, 2, dir * 2, 0, "Effects", false, ((player.playerDir == 1 ? 0 : 180)), 0);
					}
					flyingObjects.StartShell(7, player.locX + 1 * dir, y, - (1.0f + UnityEngine.Random.value * 2) * dir + player.speedX * 0.4f, - 0.5f + player.speedY * 0.8f - UnityEngine.Random.value * 2);
					snd.PlayShoot(player);
					player.StartVoiceDelayed("special", "Howitzer" + UnityEngine.Random.Range(1, 3), 50);
					rumbleLow = 0.8f; rumbleHigh = 0.5f;
					break;
				case 17:
					x += 3 * dir; y += 1;
					bullet = gfx.GetBullet();
					bullet.Start(3, x, y, xSpeed / 2f, player.frameSpeedY / 5f - 1.6f, dir, 0, player.weaponDamage, player, player.weaponId, 400, 0);
					game.bulletArray.Add(bullet);
					game.bulletLength++;
					if (!cover) {
						game.effects.AddEffect("gunfire1", 2, player.weaponWidth * dir, 16, 0, 0, dir, player.avatar.playerTop);
					}
					snd.PlayShoot(player);
					rumbleLow = 0.3f; rumbleHigh = 0.3f;
					break;
				case 19:
					snd.PlayShootGatlingLaser(player, player.weaponFireTime);
					// Firing starts after weaponFireTime 21, with phase (weaponFireTime - 2) % 4;
					// for example, 26 gives phase 0, so the bullet carries damage and costs ammo,
					// and 24 % 8 < 4 makes its vertical speed +1, whereas 30 gives -1.
					if (player.weaponFireTime > 21) {
						x += 9 * dir;
						int randomBullet = 1;
						int power = 0;
						if (((player.weaponFireTime - 2) % 8) >= 4) {
							randomBullet = -1;
						}
						if (((player.weaponFireTime - 2) % 4) == 0) {
							power = (int)player.weaponDamage;
							RemoveAmmo(player);
							if (!cover) {
								game.effects.AddEffect("blasterfire1", 2, player.weaponWidth * dir, 20, 0, 0, dir, player.avatar.playerTop);
							}
							game.BounceCam(0, 1);
							gamepad.Vibrate(player.playerNr, 0.4f, 0.01f);
						}
						bullet = gfx.GetBullet();
						// Bullet type follows the phase (14 to 17); bullets in phases 1 to 3 carry
						// zero power.
						bullet.Start((14 + ((player.weaponFireTime - 2) % 4)), x, y + 4, 7 *dir, randomBullet, dir, 0, power, player, player.weaponId, 100, 0);
						game.bulletArray.Add(bullet);
						game.bulletLength++;
						rumbleLow = 0.3f; rumbleHigh = 0.2f;
					}
					break;
				case 21:
					for (int i = -2; i <= 2; i++) {
						bullet = gfx.GetBullet();
						// Like weapon 1 but without the horizontal spread, and it ejects a shell
						// of type 5.
						bullet.Start(0, x - 20 * dir, y + (i * 0.3f), xSpeed, addSpeed - (i * 0.3f), dir, 0, player.weaponDamage, player, player.weaponId, 100, 1, 0, 0, false);
						game.bulletArray.Add(bullet);
						game.bulletLength++;
					}
					if (!cover) {
						game.effects.AddEffect("shotgunfire", 2, player.locX + 17 * dir, player.avatar.GetPlayerTopY() + 18, player.speedX, 0, dir);
					}
					snd.PlayShoot(player);
					// Empty bullet
					bullet = gfx.GetBullet();
					bullet.Start(24, x + (50 * dir), y + 2, xSpeed, addSpeed, dir, 0, 0, player, 10000, 100);
					game.bulletArray.Add(bullet);
					game.bulletLength++;
					snd.PlayShoot(player);
					game.flyingObjects.StartShell(5, player.locX + 6 * dir, y + 3, 
						-(2.5f + UnityEngine.Random.value * 0.5f) * dir + player.speedX * 0.4f, 
						-(2.5f + UnityEngine.Random.value * 1));
					rumbleLow = 0.5f; rumbleHigh = 0.3f;
					break;
				case 10:
				case 11:
				case 12:
				case 20:
				case 22:
				case 23:
				case 24:
					// Melee weapons start a melee swing instead of spawning a bullet.
					player.StartMelee(6);
					snd.PlayShoot(player);
					rumbleLow = 0.3f; rumbleHigh = 0.15f;
					break;
				case 27:
					x += (1 * dir);
					bullet = gfx.GetBullet();
					bullet.Start(1, x, y, 15 * dir, (addSpeed + randomAim), 
						dir, 0, player.weaponDamage, player, player.weaponId);
					game.bulletArray.Add(bullet);
					game.bulletLength++;
					if (!cover) {
						game.effects.AddEffect("gunfire3", 3, player.weaponWidth * dir, 17, 0, 0, dir, player.avatar.playerTop);
					}
					snd.PlayShoot(player);
					flyingObjects.StartShell(2, player.locX, y - 1, 
						- (2.0f + UnityEngine.Random.value* 3) * dir + player.speedX * 0.4f, 
						-1.2f + player.speedY * 0.8f - UnityEngine.Random.value * 3);
					rumbleLow = 0.4f; rumbleHigh = 0.2f;
					break;
			}
			// Weapons 13 and 19 take ammo per bullet inside their cases, so they and weapons 0 and
			// 18 are left out here; the meleeWeapon flag, not the id, excludes melee.
			if (player.weaponId != 0 && player.weaponId != 13
			   && player.weaponId != 18 && player.weaponId != 19 && !player.meleeWeapon) {
				RemoveAmmo(player);
			}
		}
		// Cases that leave rumbleLow at 0, such as a spinning-up minigun, cause no vibration.
		if (rumbleLow > 0) {
			gamepad.Vibrate(player.playerNr, rumbleLow, rumbleHigh);
		}
		player.weaponManualShot = false;
	}

	/// <summary>
	/// With unlimitedAmmo the count is not lowered but the HUD is still refreshed; at or below
	/// zero, ammo is clamped to 0 and the reload is set to 1000 plus a shell amount of 10, 60 for
	/// weapon 7 or 40 for melee (melee wins).
	/// </summary>
	public void RemoveAmmo(Player player)
	{
		if (!main.gameData.unlimitedAmmo) {
			player.weaponAmmo--;
		}
		if (player.weaponAmmo < 1) {
			player.weaponAmmo = 0;
			int shellAmount = 10;
			if (player.weaponId == 7) {
				shellAmount = 60;
			}
			if (player.meleeWeapon) {
				shellAmount = 40;
			}
			game.hud.ShowAmmo(player.playerNr, player.weaponAmmo);
			snd.PlayLastRound(player);
			player.SetReloading(1000 + shellAmount);
			snd.StopPlayerWeaponLoop(player.playerNr);
		} else {
			game.hud.ShowAmmo(player.playerNr, player.weaponAmmo);
		}
	}

	/// <summary>
	/// Owner 3 is treated as an enemy; for other owners weapons 0 and 19 keep the passed tHurt, and
	/// a weapon without a name also keeps it.
	/// </summary>
	public int GetWeaponHurtPower(int inOwner, int tHurt, int tWeaponId, int tTime)
	{
		if (inOwner != 3) {
			if (tWeaponId != 0 && tWeaponId != 19) {
				string weaponName = gameValues.GetWeaponName(tWeaponId);
				if (weaponName != null) {
					tHurt = gameValues.GetPlayerWeaponPower(weaponName, tTime);
				}
			}
		} else { // Enemies
			// Enemy shotgun damage steps down with tTime: below 10 gives stage 1, 10 to 16 stage
			// 2, 17 to 23 stage 3, and from 24 on a flat 10; tTime 15 uses "shotgun_2".
			if (tWeaponId == 1001) {
				if (tTime < 10) {
					tHurt = gameValues.GetEnemyWeaponPower("shotgun_1");
				} else if (tTime < 17) {
					tHurt = gameValues.GetEnemyWeaponPower("shotgun_2");
				} else if (tTime < 24) {
					tHurt = gameValues.GetEnemyWeaponPower("shotgun_3");
				} else {
					tHurt = 10;
				}
			} else if (tWeaponId == 1006) {
				if (tTime < 10) {
					tHurt = gameValues.GetEnemyWeaponPower("sawedoff_1");
				} else if (tTime < 17) {
					tHurt = gameValues.GetEnemyWeaponPower("sawedoff_2");
				} else if (tTime < 24) {
					tHurt = gameValues.GetEnemyWeaponPower("sawedoff_3");
				} else {
					tHurt = 10;
				}
			}
		}
		return tHurt;
	}

	/// <summary>
	/// Enemies (owner 3) always get 0 knockback; weapon 0 uses the owner's main-weapon knockback,
	/// and an unnamed weapon returns 10.
	/// </summary>
	public int GetWeaponKnockBack(int inOwner, int tWeaponId, int tTime)
	{
		int knockBack = 0;
		if (inOwner != 3) {
			if (tWeaponId == 0) {
				knockBack = gameValues.GetPlayerWeaponMainKnockBack(inOwner, tTime);
			} else {
				if (gameValues.GetWeaponName(tWeaponId) == null) {
					return 10;
				}
				knockBack = gameValues.GetPlayerWeaponKnockBack(gameValues.GetWeaponName(tWeaponId), tTime);
			}
		}
		return knockBack;
	}

	/// <summary>
	/// Checks both players, so the shooter's own long kick also counts; with only one active player
	/// it is always false.
	/// </summary>
	bool CheckOtherPlayerKickDoor()
	{
		if (!game.TwoActivePlayers()) {
			return false;
		}
		if (game.player.animCurrent == "longkick") {
			return true;
		}
		if (game.playerB.animCurrent == "longkick") {
			return true;
		}
		return false;
	}
}
