using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The Psychonaut, the bounty of level 1-4, by play.</summary>
public partial class BossTests
{
	/// <summary>The player's height over the ground in the frames after jump is pressed (held 22 frames), to landing.</summary>
	static readonly float[] JumpRise = { 3.38f, 6.84f, 10.38f, 14f, 17.7f, 21.48f, 25.34f, 29.28f, 33.3f, 37.4f, 41.58f, 45.46f, 49.04f, 52.32f,
		55.3f, 57.98f, 60.36f, 62.44f, 64.22f, 65.7f, 66.88f, 67.76f, 68.34f, 68.62f, 68.6f, 68.28f, 67.66f, 66.74f, 65.52f, 64f, 62.18f,
		60.06f, 57.64f, 54.92f, 51.9f, 48.58f, 44.96f, 41.04f, 36.82f, 32.3f, 27.48f, 22.48f, 17.48f, 12.48f, 7.48f, 2.48f, 0 };

	/// <summary>How many of the flames in play (x, y, speedX, speedY, time, delay; Flames: 48 frames' life, speed x 0.98
	/// and rising 0.01 a frame, a hurt check every third frame within 12 px across and 20 px of the player's middle)
	/// would burn a player at inX(k), inY(k) k frames from now.</summary>
	static int FlameHits(List<float[]> inFlames, Func<int, float> inX, Func<int, float> inY)
	{
		int hits = 0;
		foreach (float[] fl in inFlames)
		{
			float x = fl[0], y = fl[1], sx = fl[2], sy = fl[3];
			int time = (int)fl[4], delay = (int)fl[5];
			for (int k = 1; k < 60; k++)
			{
				if (delay > 0) { delay--; continue; }
				if (++time >= 48) break;
				x += sx; y += sy; sx *= 0.98f; sy -= 0.01f;
				if (time % 3 == 1 && Math.Abs(x - inX(k)) < 13.5f && Math.Abs(y - (inY(k) - 24)) < 21.5f) { hits++; break; }
			}
		}
		return hits;
	}

	/// <summary>
	/// Good play against the Psychonaut (EnemyPsychonaut) on his arena floor (y 432, platforms at 384, 320 and 256 over
	/// x 3680-3888). The hunter keeps to the arena's left end, faces him and fires as soon as the gun is ready.
	/// Stages 1-3: he comes down to the player's floor and walks it from x 3640 to 3918 and back, his flamer's flames
	/// reaching about 80 px ahead of him; at x 3566 only his last flames before he turns at x 3640 reach the player,
	/// and those are jumped at the last moment that clears them (FlameHits). Near 30% health, fire only while he walks
	/// right away from the left end, so that his fire stage does not start there. Stage 4 (on fire, climbing and
	/// dropping through all levels between x 3700 and 3870, his rocks now falling on a player left of x 3694): stand
	/// at x 3560 or 3645, whichever the falling rocks and the fire they start are farther from, waiting for burning
	/// ground between to go out unless the rocks are near; a flame coming is dodged by the step and jump that the
	/// fewest flames reach; burning ground on the way is jumped, and while he walks the platform at 384 away from
	/// the left end the player jumps to fire up at him.
	/// </summary>
	static bool FightPsychonaut(GameRun g, Func<bool> inUntil, int inMaxFrames)
	{
		Game game = g.main.game;
		int jump = 0, cHeld = 0;
		float spotX = 0;
		for (int f = 0; f < inMaxFrames && !inUntil(); f++)
		{
			Player p = game.player;
			EnemyPsychonaut boss = game.objectArray.OfType<EnemyPsychonaut>().FirstOrDefault();
			if (boss == null || p.gameStatus != "play" || Field<string>(boss, "status") != "play") { Hold(); jump = 0; cHeld = 0; Host.Frame(); continue; }
			int stage = Field<int>(boss, "stageNr");
			List<float[]> flames = Field<IList>(game.flames, "activeFlames").Cast<object>().Select(fl => new float[] { Field<float>(fl, "x"),
				Field<float>(fl, "y"), Field<float>(fl, "speedX"), Field<float>(fl, "speedY"), Field<int>(fl, "time"), Field<int>(fl, "delay") }).ToList();
			List<float> fires = Field<List<Fire>>(game.effects, "activeFires").Select(fi => Field<float>(fi, "x")).ToList();
			List<EnemyPsychonautRock> rocks = Field<EnemyPsychonautRock[]>(boss, "rocks")
				.Where(r => r.y > -100 && r.y < 432 && r.speedY > 0 && Field<string>(r, "status") == "play").ToList();
			// Where to stand: left of his floor walk's turn; in his fire stage the spot farther from rocks and fire.
			if (stage < 4 || spotX == 0) spotX = 3566;
			else
			{
				float[] spots = { 3560, 3645 };
				Func<float, float> room = x => Math.Min(rocks.Select(r => Math.Abs(r.x - x) / 45).DefaultIfEmpty(9).Min(),
					fires.Select(fx => Math.Abs(fx - x) / 30).DefaultIfEmpty(9).Min());
				if (room(spotX) < 1) spotX = spots.OrderByDescending(room).First();
			}
			// Burning ground between the player and the spot: wait for it to go out, unless falling rocks are near.
			KeyCode move = KeyCode.None;
			if (fires.Any(fx => Math.Abs(fx - p.locX) > 14 && (fx - p.locX) * (spotX - p.locX) > 0 && Math.Abs(fx - p.locX) < Math.Abs(spotX - p.locX) + 12)
				&& !rocks.Any(r => r.y > 150 && Math.Abs(r.x - p.locX) < 45)) move = KeyCode.None;
			else if (p.locX > spotX + 6) move = KeyCode.LeftArrow;
			else if (p.locX < spotX - 6 || p.playerDir != 1) move = KeyCode.RightArrow;
			float px = p.locX, py = p.locY;
			Func<float, Func<int, float>> walkTo = tx => k => tx < px ? Math.Max(px - 1.7f * k, tx) : Math.Min(px + 1.7f * k, tx);
			Func<int, Func<int, float>> yJump = s => k => k <= s || k - s - 1 >= JumpRise.Length ? py : py - JumpRise[k - s - 1];
			Func<int, float> onFloor = k => py;
			float goal = move == KeyCode.LeftArrow ? spotX : move == KeyCode.RightArrow ? Math.Max(spotX, px) : px;
			if (jump > 0) jump--;
			if (jump == 0 && p.status == "ground")
			{
				// A flame would burn the player: the step (fire stage only) and jump (now, a frame later or none) that the
				// fewest flames reach, jumping at the last moment.
				int standHits = FlameHits(flames, walkTo(goal), onFloor);
				if (standHits > 0)
				{
					var best = (stage < 4 ? new[] { 0f } : new[] { 0f, -12, 12, -24, 24, -36, 36 }).Select(d => goal + d)
						.Where(tx => tx == goal || tx >= 3556 && tx <= 3655 && !fires.Any(fx => Math.Abs(fx - tx) < 16 || (fx - px) * (fx - tx) < 0))
						.SelectMany(tx => new[] { -1, 1, 0 }.Select(s => (tx, s, hits: FlameHits(flames, walkTo(tx), s < 0 ? onFloor : yJump(s)))))
						.OrderBy(o => o.hits).ThenBy(o => o.s == 0 ? 1 : 0).ThenBy(o => Math.Abs(o.tx - goal)).First();
					if (best.hits < standHits || best.tx != goal)
					{
						goal = best.tx;
						move = Math.Abs(goal - px) < 2 ? KeyCode.None : goal < px ? KeyCode.LeftArrow : KeyCode.RightArrow;
						if (best.s == 0) jump = 24;
					}
				}
				// Burning ground on the way is jumped; in his fire stage, when he walks the platform above (y 384) away from
				// the left end (where he turns and his flames come this way), the player jumps to fire up at him. Either
				// only where no flame reaches the jump.
				bool fireAhead = fires.Any(fx => Math.Abs(fx - px) < 12 || (fx - px) * (goal - px) > 0 && Math.Abs(fx - px) < 22);
				bool shootUp = stage >= 4 && Math.Abs(boss.y - 384) < 4 && boss.x > (Field<int>(boss, "dir") == 1 ? 3730 : 3820) && !rocks.Any();
				if (jump == 0 && (fireAhead || shootUp) && FlameHits(flames, walkTo(goal), yJump(0)) == 0) jump = 24;
			}
			// Near 30% health, fire only while he walks right away from the left end, on the floor.
			bool hold = stage < 4 && boss.health < 470 && !(stage == 3 && boss.x > 3740 && Field<int>(boss, "dir") == 1 && boss.y > 420);
			cHeld = FireHeld(p.playerDir == 1 && !hold, cHeld, p);
			Hold(move, jump > 2 ? KeyCode.V : KeyCode.None, cHeld > 0 ? KeyCode.C : KeyCode.None);
			Host.Frame();
		}
		Hold();
		return inUntil();
	}

	/// <summary>
	/// Level 1-4 from its start: run right to x 3400 on the ground floor (y 880), climb the platforms there by jumps to
	/// the arena's floor height (y 432) and run on into the arena, where the Psychonaut's bounty starts (x 3536) and
	/// the player is set down at x 3658 on its floor. He is fought by play (FightPsychonaut) through his four stages;
	/// his death (Enemy2.DoDying) calls Game.StartLevelDone, and the level completes.
	/// </summary>
	[Fact]
	public void PsychonautBountyFightEndsLevel1_4()
	{
		GameRun g = AtLevel(0, 3);
		Game game = g.main.game;
		Player p = game.player;
		Assert.Equal("1-4_hoodlum", g.main.devLevelName);
		Assert.True(g.Advance(() => p.locX >= 3400, 4000), "at " + p.locX);
		int jump = 0;
		for (int f = 0; f < 2000 && !(p.locY <= 432 && p.status == "ground"); f++)
		{
			if (jump > 0) jump--; else if (p.status == "ground" && p.gameStatus == "play") jump = 30;
			Hold(jump > 2 ? KeyCode.V : KeyCode.None);
			Host.Frame();
		}
		Hold();
		Assert.True(g.Advance(() => game.atBounty, 1000), "at " + p.locX + "," + p.locY);
		Assert.True(g.RunUntil(() => game.atBounty && p.gameStatus == "play", 1500));
		Assert.Equal(0, game.deaths);
		EnemyPsychonaut boss = Assert.Single(game.objectArray.OfType<EnemyPsychonaut>());
		Assert.Equal(1400, boss.health);
		Assert.Equal(432, p.locY);
		int start = Time.frameCount;
		// In fire mode, a walk he starts on the ground floor (y 432) is the ground walk, which turns him toward the player.
		int groundWalks = 0, platformWalksOnGround = 0;
		Assert.True(FightPsychonaut(g, () =>
		{
			if (Field<int>(boss, "stageNr") == 4 && boss.y > 420 && Field<int>(boss, typeof(Enemy2), "time") == 1)
			{
				if (PlayA2(boss) == "firewalkground") groundWalks++;
				if (PlayA2(boss) == "firewalk") platformWalksOnGround++;
			}
			return game.gameStatus == "levelDone";
		}, 12000),
			$"Psychonaut health {boss.health}, stage {Field<int>(boss, "stageNr")}, deaths {game.deaths}, frames {Time.frameCount - start}");
		Assert.Equal(0, game.deaths);
		Assert.Equal(4, Field<int>(boss, "stageNr"));
		Assert.True(groundWalks > 0, $"{platformWalksOnGround} platform walks on the ground");
		Assert.Equal(0, boss.health);
		Assert.Equal("victory", p.gameStatus);
		Assert.True(g.RunUntil(() => g.MenuId == "LevelCompleteStory", 600));
	}
}
