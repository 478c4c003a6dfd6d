/*
 * Decides when a bullet flying past the players strikes the scenery behind them, and spawns the
 * matching debris, sounds and effects. Update rebuilds one or two vertical hit bands from the
 * player positions each frame. CheckBullet tests a bullet against the band edge on the side it
 * travels toward and passes a match to HitMaterial, which picks effects by material number. Each
 * hit that produces effects calls SetTimeAndRandomX, which starts a short cooldown and draws a new
 * horizontal margin used by all later checks.
 */
using UnityEngine;

public class BulletEffects
{
	Main main;
	Gfx gfx;
	Game game;
	Snd snd;
	Effects effects;
	float leftX;
	float leftY;
	float leftTopY;
	float rightX;
	float rightY;
	float rightTopY;
	float leftX2;
	float leftY2;
	float leftTopY2;
	float rightX2;
	float rightY2;
	float rightTopY2;
	/// <summary>
	/// Set when the players are vertically apart, so the *2 band around the second player is
	/// checked as well.
	/// </summary>
	bool useSecondPos = false;
	/// <summary>
	/// Extra distance, ten times a random number, that a bullet must travel past a band edge before
	/// it counts. It is redrawn on each hit.
	/// </summary>
	float randomX;
	/// <summary>
	/// Time of the last hit in seconds, taken as gameTime / 60.
	/// </summary>
	float lastHit;

	/// <summary>
	/// Time.time of the last heavy ricochet, which DoRicochet uses to throttle heavy ones.
	/// </summary>
	float lastHeavyHit;

	public BulletEffects(Main inMain, Game inGame, Effects inEffects)
	{
		main = inMain;
		game = inGame;
		gfx = main.gfx;
		snd = main.snd;
		effects = inEffects;
		SetTimeAndRandomX();
	}

	void SetTimeAndRandomX(float inTimeDiff = 0)
	{
		randomX = game.GetRandomNumber() * 10;
		lastHit = game.gameTime / 60f + inTimeDiff;
	}

	public void Update()
	{
		if (!game.playerOnB)
		{
			SetSingle(game.player);
			return;
		}
		if (!game.playerOnA)
		{
			SetSingle(game.playerB);
			return;
		}
		Player topPlayer = game.player;
		Player bottomPlayer = game.playerB;
		// Players within 48 units vertically share one band. The left edge follows the leftmost
		// player and the right edge the rightmost, each spanning from 72 above to 48 below that
		// player's locY.
		if (Mathf.Abs(topPlayer.locY - bottomPlayer.locY) < 48)
		{
			if (useSecondPos) { useSecondPos = false; }
			if (topPlayer.locX > bottomPlayer.locX)
			{
				leftX = bottomPlayer.locX;
				leftY = bottomPlayer.locY +48;
				leftTopY = bottomPlayer.locY - 72;
				rightX = topPlayer.locX;
				rightY = topPlayer.locY + 48;
				rightTopY = topPlayer.locY - 72;
			}
			else
			{
				leftX = topPlayer.locX;
				leftY = topPlayer.locY + 48;
				leftTopY = topPlayer.locY - 72;
				rightX = bottomPlayer.locX;
				rightY = bottomPlayer.locY +48;
				rightTopY = bottomPlayer.locY - 72;
			}
		}
		else
		{
			if (!useSecondPos)
			{
				useSecondPos = true;
			}

			// When further apart, each player gets a band of its own, from 64 above to 24 below
			// locY. The first set follows game.player and the *2 set follows game.playerB.
			leftX = rightX = topPlayer.locX; leftY = rightY = topPlayer.locY + 24; leftTopY = rightTopY = topPlayer.locY - 64;
			leftX2 = rightX2 = bottomPlayer.locX; leftY2 = rightY2 = bottomPlayer.locY + 24; leftTopY2 = rightTopY2 = bottomPlayer.locY - 64;
		}
	}

	void SetSingle(Player p)
	{
		leftX = rightX = p.locX; leftY = rightY = p.locY + 48; leftTopY = rightTopY = p.locY - 72;
		if (useSecondPos) { useSecondPos = false; }
	}

	public bool CheckBullet(Bullet inBullet, int inMaterial)
	{
		// Cooldown: with lastHit at 10.0 s, no bullet can hit before a game time of 10.06 s.
		if ((game.gameTime / 60f) < lastHit + 0.06f) return false;
		if (inBullet.bulletVer == 12) return false;

		// A bullet moving left (direction -1) is tested only against the left edge, and any other
		// direction only against the right edge.
		if (inBullet.direction == -1)
		{
			if (CheckLeft(inBullet))
			{
				return HitMaterial(inBullet, inMaterial);
			}
		}
		else
		{
			if (CheckRight(inBullet))
			{
				return HitMaterial(inBullet, inMaterial);
			}
		}
		if (useSecondPos)
		{
			if (inBullet.direction == -1)
			{
				if (CheckLeft2(inBullet))
				{
					return HitMaterial(inBullet, inMaterial);
				}
			}
			else
			{
				if (CheckRight2(inBullet))
				{
					return HitMaterial(inBullet, inMaterial);
				}
			}
		}
		return false;
	}

	bool CheckLeft(Bullet inBullet)
	{
		// A left-moving bullet hits only once it is past the edge by the margin. With leftX 200,
		// waitHit 0 and randomX 5, x must drop below 195 while y is strictly inside the band.
		float waitX = leftX - (inBullet.waitHit + randomX);
		if (inBullet.y > leftTopY && inBullet.y < leftY && inBullet.x < waitX) return true;
		return false;
	}

	bool CheckRight(Bullet inBullet)
	{
		float waitX = rightX + (inBullet.waitHit + randomX);
		if (inBullet.y > rightTopY && inBullet.y < rightY && inBullet.x > waitX) return true;
		return false;
	}

	bool CheckLeft2(Bullet inBullet)
	{
		float waitX = leftX2 - (inBullet.waitHit + randomX);
		if (inBullet.y > leftTopY2 && inBullet.y < leftY2 && inBullet.x < waitX) return true;
		return false;
	}

	bool CheckRight2(Bullet inBullet)
	{
		float waitX = rightX2 + (inBullet.waitHit + randomX);
		if (inBullet.y > rightTopY2 && inBullet.y < rightY2 && inBullet.x > waitX) return true;
		return false;
	}

	public bool HitMaterial(Bullet inBullet, int inMaterial)
	{
		if (inBullet.bulletVer == 18 || inBullet.bulletVer == 19 || inBullet.weaponId == 19 || inBullet.weaponId == 1011) return false;	//This means shuriken or fly
		// For materials 8 to 29, a bullet with waitHit 0 has a 0.3 chance to get a waitHit of 20
		// plus 250 times a random number and pass on with no hit. The larger waitHit moves its hit
		// point farther past the band edge in the Check methods, and the roll is skipped while
		// waitHit is nonzero.
		if (inMaterial > 7 && inMaterial < 30 && inBullet.waitHit == 0&& game.GetRandomNumber() <= 0.3f)
		{
			inBullet.waitHit = (int)(20 + game.GetRandomNumber() * 250);
			return false;
		}

		if (inMaterial == 8)
		{
			// Material 8 restarts the cooldown first and throws three debris pieces. It then
			// ricochets or leaves smoke, a hole and an impact, depending on whether a random
			// number reaches 0.5.
			SetTimeAndRandomX();
			float pX = inBullet.x;
			float pY = inBullet.y;

			int dir = inBullet.direction;
			game.flyingObjects.StartDebris(6, pX, pY, dir * (0.2f + Random.value * 3), -3 + Random.value * 3, 0, 0, 480);
			game.flyingObjects.StartDebris(5, pX, pY, dir * (0.2f + Random.value * 3), -3 + Random.value * 3, 0, 0, 480);
			game.flyingObjects.StartDebris(6, pX, pY, dir * (0.2f + Random.value * 3), -3 + Random.value * 3, 0, 0, 480);
			if (game.GetRandomNumber() >= 0.5f)
			{
				DoRicochet(inBullet);
			}
			else
			{
				effects.AddEffect("smoke2", 4, -8 + pX, -10 + pY, -1, 0, 1);


				if (inBullet.bulletVer == 18)
				{
					game.flyingObjects.AddBulletHole(6, pX + Random.Range(0, 4), pY + Random.Range(-2, 2));
				}
				else
				{
					effects.AddRichochet((int)pX, (int)pY, dir);
					game.flyingObjects.AddBulletHole(2, pX + Random.Range(0, 4), pY + Random.Range(-2, 2));
					effects.AddEffect("hitconcrete", 4, pX + Random.Range(0, 4), pY + Random.Range(-2, 2), 0, 0, 1);
				}
				// Sound calls take the hit's horizontal offset from GetPlayerCenterX.
				snd.PlayHitConcrete(pX - game.GetPlayerCenterX());
			}
			return true;
		}

		if (inMaterial == 9)
		{
			main.snd.PlayHitGlass(inBullet.x - game.GetPlayerCenterX());
			game.flyingObjects.AddBulletHole(inBullet.bulletVer==18 ? 6 : 2, inBullet.x + Random.Range(0, 4), inBullet.y + Random.Range(-2, 2));
			for (int i = 0; i < 5; i++)
			{
				game.flyingObjects.StartDebris(3, inBullet.x, inBullet.y, inBullet.direction *(3 - Random.value * 2), - 2 + Random.value * 2, 0, 0, 480);
			}
			game.flyingObjects.StartDebris(2, inBullet.x, inBullet.y, inBullet.direction * (3 - Random.value * 2), - 2 + Random.value * 2, 0, 0, 480);
			SetTimeAndRandomX();
			return true;
		}

		if (inMaterial == 10)
		{
			// Material 10 spawns feathers, named feather01 to feather07 because the int
			// Random.Range excludes its maximum. It returns false like an unmatched material,
			// although the cooldown still restarts.
			effects.AddAnim("feather08", (int)inBullet.x + Random.Range(-4, 5), (int)inBullet.y - Random.Range(10, 17), inBullet.direction, 5);
			effects.AddAnim("feather0" + Random.Range(1, 8).ToString(), (int)inBullet.x, (int)inBullet.y, inBullet.direction, 0);
			SetTimeAndRandomX();
			return false;
		}

		if (inMaterial == 11 && inBullet.bulletVer!=18)
		{
			DoRicochet(inBullet);
			SetTimeAndRandomX();
			return true;
		}

		if (inMaterial == 12)
		{
			main.snd.PlayHitWood(inBullet.x - game.GetPlayerCenterX());
			effects.AddEffect("smoke2", 4, -8 + inBullet.x, -10 + inBullet.y, -1, 0, 1);
			for (int i = 0; i < 5; i++)
			{
				game.flyingObjects.StartDebris(8, inBullet.x, inBullet.y, inBullet.direction * (3 - Random.value * 2), -2 + Random.value * 2, 0, 0, 480);
			}
			game.flyingObjects.StartDebris(8, inBullet.x, inBullet.y, -inBullet.direction * (3 - Random.value * 2), -2 + Random.value * 2, 0, 0, 480);
			game.flyingObjects.StartDebris(7, inBullet.x, inBullet.y, inBullet.direction * (3 - Random.value * 2), -2 + Random.value * 2, 0, 0, 480);
			SetTimeAndRandomX();
			return true;
		}

		if (inMaterial == 13)
		{
			// The int Random.Range excludes its maximum, so sparki is 2 or 3 and sparkj is always
			// 1.
			int sparki = Random.Range(2, 4);
			int sparkj = Random.Range(1, 2);
			snd.PlaySpark(inBullet.x - game.GetPlayerCenterX());
			float angy, jmpy;
			for (int i = 0; i < sparki; i++)
			{
				for (int j = 0; j < sparkj; j++)
				{
					angy = Random.Range(-3f, 3f);
					jmpy = Random.Range(4f, 8f);
					game.flyingObjects.StartDebris(12, inBullet.x + angy * 4, inBullet.y + jmpy + 6, angy / 2, Random.Range(1f, 2.5f), 10, i * 2, 120);
				}
			}

			// Then one or two slow sparks follow, and four to seven more are thrown along the
			// bullet's direction.
			sparki = Random.Range(1, 3);
			for (int j = 0; j < sparki; j++)
			{
				game.flyingObjects.StartDebris(12, inBullet.x, inBullet.y, Random.Range(-0.4f, 0.4f), Random.Range(-1f, -0.5f), 10, 0, 40);
			}

			sparki = Random.Range(4, 8);
			for (int i = 0; i < sparki; i++)
			{
				game.flyingObjects.StartDebris(12, inBullet.x, inBullet.y, Random.Range(0.6f, 2f) * inBullet.direction, Random.Range(-1f, 1f), 10, 0, 120);
			}
			effects.AddRichochet((int)inBullet.x, (int)inBullet.y, inBullet.direction);
			SetTimeAndRandomX();
			return true;
		}
		return false;
	}

	void DoRicochet(Bullet inBullet)
	{
		// A light ricochet happens for hitMaterialVersion 1, or for version 2 within 0.4 s of the
		// last heavy one. Otherwise it is heavy and records the time, so version 2 gets at most
		// one heavy ricochet per 0.4 s.
		if (inBullet.hitMaterialVersion == 1 || (inBullet.hitMaterialVersion == 2 && Time.time <= lastHeavyHit + 0.4f))
		{
			effects.AddRichochet((int)inBullet.x, (int)inBullet.y, inBullet.direction);
			snd.PlayRicochet(inBullet.x - game.GetPlayerCenterX());
		}
		else
		{
			lastHeavyHit = Time.time;
			effects.AddRichochetH((int)inBullet.x, (int)inBullet.y, inBullet.direction);
			snd.PlayRicochetH(inBullet.x - game.GetPlayerCenterX());
		}
	}
}
