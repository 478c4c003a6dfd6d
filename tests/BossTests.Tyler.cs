using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Tyler, the bounty of 4-2, by play.</summary>
public partial class BossTests
{
	/// <summary>
	/// 4-2: the way to Tyler's arena climbs its left wall (x 7536-7600) to the y 288 level; past x 7610 up there his
	/// bounty starts and the intro ends with the player at x 7760 on its y 288 floor. His arena has two floors, y 288 and
	/// y 352, over x 7712-8096 (EnemyTyler's platformYArray, leftXArray, rightXArray). Stage 1 (1700): he shoots level over
	/// his own floor only, so the player stands on his floor while his body idles and goes to the other floor while he
	/// shoots or is about to (landing, turning, idling past 95 frames), ducks his high shots and jumps or dashes his low
	/// ones; while his special rains bullets (they land from x 7744 to 8064) the player waits at an end of the y 288
	/// floor. At 200 he runs into his helicopter, which hovers right of the arena (x 8200) at one floor's height or the
	/// other. Stage 2 (2800): the player fires from the floor whose shots reach it, off its minigun's height while it
	/// fires, away from where his crates land and from his mines, facing and axing the dogs from his cages and kicking
	/// off a dog that got hold. His death runs the outro, which ends the level (Enemy2.DoDying calls
	/// Game.StartLevelDone).
	/// </summary>
	[Fact]
	public void TylerBountyFightEndsLevel4_2()
	{
		GameRun g = AtLevel(3, 1);
		Game game = g.main.game;
		Assert.Equal("4-2_no1_suspects", g.main.devLevelName);
		Assert.True(g.Advance(() => game.atBounty, 6000), "at " + game.player.locX + "," + game.player.locY);
		EnemyTyler boss = Assert.Single(game.objectArray.OfType<EnemyTyler>());
		Assert.Equal(1700, boss.health);
		Assert.True(g.RunUntil(() => Field<string>(boss, typeof(Enemy2), "status") == "play", 1200));
		Assert.Equal(288, (int)game.player.locY);
		int frames = FightTyler(g, () => game.gameStatus == "levelDone", 12000);
		boss = game.objectArray.OfType<EnemyTyler>().FirstOrDefault() ?? boss;
		Assert.True(game.gameStatus == "levelDone", $"Tyler stage {Field<int>(boss, "stage")} health {boss.health}, deaths {game.deaths}, after {frames} frames");
		Assert.Equal(2, Field<int>(boss, "stage"));
		Assert.Equal(0, boss.health);
		Assert.Equal("victory", game.player.gameStatus);
		Assert.True(g.RunUntil(() => g.MenuId == "LevelCompleteStory", 600));
	}

	/// <summary>Feet height over the take-off floor in the frames after a full jump's press (frame 1 = first).</summary>
	static readonly int[] jumpRise = { 0, 3, 6, 10, 14, 17, 21, 25, 29, 33, 37, 41, 45, 49, 52, 55, 57, 60, 62, 64, 65, 66, 67, 68, 68, 68, 68, 67, 66, 65, 64, 62, 60, 57, 54, 51, 48, 44, 41, 36, 32, 27, 22, 17, 12, 7, 2, 0 };

	/// <summary>Whether a bullet rel px over the feet's floor hits the player whose feet stand rise px over it
	/// (Player.CheckShot: from 37 px over the feet down to them, 27 ducking).</summary>
	static bool BulletHits(float rel, int rise, bool duck) => rel <= -rise + 1 && rel >= -rise - (duck ? 27 : 37) - 1;

	/// <summary>Tyler by play (see TylerBountyFightEndsLevel4_2), from his fight's start until inUntil; returns the
	/// frames played.</summary>
	static int FightTyler(GameRun g, Func<bool> inUntil, int inMaxFrames)
	{
		Game game = g.main.game;
		EnemyTyler boss = game.objectArray.OfType<EnemyTyler>().First();
		int cHeld = 0, jumpK = -1, drop = 0, dashKey = 0, f = 0;
		bool prevDuck = false;
		float floorY = 288;
		for (; f < inMaxFrames && !inUntil(); f++)
		{
			Player p = game.player;
			boss = game.objectArray.OfType<EnemyTyler>().FirstOrDefault() ?? boss;
			string status = Field<string>(boss, typeof(Enemy2), "status");
			string play = Field<string>(boss, typeof(Enemy2), "playStatus");
			int stage = Field<int>(boss, "stage");
			string body = Field<string>(boss, "bodyStatus");
			if (p.gameStatus == "dogattack")
			{
				// A dog that got hold of the player is kicked off by any key after 40 frames.
				Hold(f % 2 == 0 ? new[] { KeyCode.LeftArrow } : new KeyCode[0]);
				Host.Frame();
				continue;
			}
			if (p.gameStatus != "play" || status != "play")
			{
				Hold();
				cHeld = 0; jumpK = -1; drop = 0; dashKey = 0;
				Host.Frame();
				continue;
			}
			bool ground = p.status == "ground";
			if (ground) { floorY = p.locY; if (jumpK > 3) jumpK = -1; }
			if (drop > 0)
			{
				drop--;
				Hold(drop > 0 ? new[] { KeyCode.DownArrow, drop < 14 ? KeyCode.V : KeyCode.None } : new KeyCode[0]);
				Host.Frame();
				continue;
			}
			// Where to fight. Stage 1: on his platform or off it (below), and at the nearer end of the y 288 one
			// while his special rains bullets (they land from x 7744 to 8064 there). Stage 2: on the platform whose
			// shots (31 px over the feet) reach the helicopter's box, and off the minigun's height while it fires.
			float tx = boss.x, wantY, wantX;
			bool heli = stage == 2 || play == "heliLift" || play == "heli";
			if (!heli)
			{
				// He shoots level over his own platform only: be on it while his body idles (it idles 120 frames
				// after two volleys) and no shot of his flies at that height, on the other one while he shoots or
				// is about to (landing from a jump, turning, idling past 95 frames).
				float hisY = play == "jump" ? Field<float>(boss, typeof(Enemy2), "toY") : boss.y;
				int bodyTime = Field<int>(boss, "bodyTime");
				bool calm = (play == "idle" || play == "run") && body == "idle" && bodyTime < 95
					&& !game.bulletArray.Any(b => b.owner == null && Math.Abs(b.y - (hisY - 26)) < 14 && Math.Sign(p.locX - b.x) == Math.Sign(b.speedX));
				// Within 70 px he kicks (from 35 px): leave his floor rather than be kicked off its end.
				wantY = calm && Math.Abs(tx - p.locX) > 70 ? hisY : hisY == 288 ? 352 : 288;
				float away = p.locX < tx ? -1 : 1;
				wantX = Math.Abs(tx - p.locX) < 90 ? tx + away * 120 : Math.Abs(tx - p.locX) > 200 ? tx + away * 150 : p.locX;
				wantX = Math.Min(Math.Max(wantX, 7740), 8080);
				if (play == "special") { wantY = 288; wantX = p.locX < 7904 ? 7722 : 8084; }
			}
			else
			{
				float hy = boss.y;
				Func<float, bool> reach = py => py - 31 >= hy - 60 && py - 31 <= hy + 46;
				int mg = Field<int>(boss, "minigunTime");
				float hm = hy + 64 - 31;
				Func<float, bool> gunSafe = py => mg < 0 || mg > 150 || hm - py < -40 || hm - py > 3;
				wantY = reach(288) && gunSafe(288) ? 288 : reach(352) && gunSafe(352) ? 352 : gunSafe(p.locY) ? p.locY : p.locY == 288 ? 352 : 288;
				// Stand as near the helicopter as the floor allows, 45 px or more from his mines on it (they go off
				// 32 frames after a player comes within 35 px, 60 px wide) and 70 px from where his crate lands.
				SpriteObject crate = Field<SpriteObject>(boss, "crate");
				float cx = crate != null && crate.isActive && Math.Abs(Field<float>(boss, "crateTargetY") - wantY) < 8 ? Field<float>(boss, "crateTargetX") : -1000;
				List<Mine> mines = (Field<Mine[]>(boss, "mines") ?? new Mine[0]).Where(m => Math.Abs(m.y - wantY) < 4 && game.objectArray.Contains(m) && Field<string>(m, "status") != "killed" && Field<string>(m, "status") != "explosion").ToList();
				wantX = 8084;
				// A medkit or gun his crates dropped on this floor is picked up on the way.
				Pickup pk = game.objectArray.OfType<Pickup>().Where(o => o.isOK && Math.Abs(o.y - wantY) < 30 && o.x > 7720 && o.x < 8090).OrderBy(o => Math.Abs(o.x - p.locX)).FirstOrDefault();
				if (pk != null && Math.Abs(p.locY - wantY) < 4) wantX = pk.x;
				for (float x = wantX; x >= 7730; x -= 4)
				{
					if (Math.Abs(x - cx) < 70 || mines.Any(m => Math.Abs(m.x - x) < 45)) continue;
					wantX = x;
					break;
				}
			}
			int go = 0;
			bool duck = false, hop = false, dash = false;
			if (ground && Math.Abs(wantY - p.locY) > 20)
			{
				if (wantY > p.locY) { drop = 20; Host.Frame(); continue; }
				hop = true;
			}
			if (Math.Abs(wantX - p.locX) > 6) go = wantX > p.locX ? 1 : -1;
			if (game.bulletArray.Any(b => b.owner == null && Math.Abs(b.y - p.locY + 20) < 24 && Math.Abs(b.x - p.locX) < 150 && Math.Sign(p.locX - b.x) == Math.Sign(b.speedX))) go = 0;
			// Targets: stage 2's dogs, cops and mines on the player's floor come first.
			GeneralObject foe = null;
			if (heli)
			{
				foreach (GeneralObject o in game.objectArray)
				{
					if (!(o is EnemyDog) || o.health <= 0 || !o.isOK || Math.Abs(o.y - p.locY) > 70 || Math.Abs(o.x - p.locX) > 300) continue;
					if (foe == null || Math.Abs(o.x - p.locX) < Math.Abs(foe.x - p.locX)) foe = o;
				}
				if (foe != null) tx = foe.x; else tx = 8300;
			}
			int want = tx > p.locX ? 1 : -1;
			// Hostile bullets: frames until each reaches the player's box, and its height over the floor.
			var threats = new List<(float t, float rel)>();
			foreach (Bullet b in game.bulletArray)
			{
				if (b.owner != null || b.speedX == 0 || Math.Sign(p.locX - b.x) != Math.Sign(b.speedX)) continue;
				float sp = Math.Abs(b.speedX);
				float t = (Math.Abs(p.locX - b.x) - 9 - sp) / sp;
				if (t > 50) continue;
				threats.Add((t, b.y + b.speedY * Math.Max(t, 0) - floorY));
			}
			bool dashReady = Field<int>(p, "dashCoolDown") == 0 && dashKey == 0;
			if (ground && jumpK < 0)
			{
				bool lowSoon = threats.Any(th => th.t <= 1.2f && BulletHits(th.rel, 0, true));
				bool highSoon = threats.Any(th => th.t <= 2.5f && BulletHits(th.rel, 0, false) && !BulletHits(th.rel, 0, true));
				if (lowSoon && dashReady) dash = true;
				else if (!hop)
				{
					// A full jump now: how many bullets would hit in the air, against how many low ones would hit on the floor.
					int groundCost = threats.Count(th => th.t < 47 && BulletHits(th.rel, 0, true));
					if (groundCost > 0 && threats.Any(th => th.t >= 6 && th.t <= 9 && BulletHits(th.rel, 0, true)))
					{
						int airCost = 0;
						foreach (var th in threats)
						{
							bool hit = false;
							for (int k = (int)Math.Floor(th.t); k <= th.t + 4 && k < jumpRise.Length; k++) if (k >= 1 && BulletHits(th.rel, jumpRise[k], false)) hit = true;
							if (hit) airCost++;
						}
						if (airCost < groundCost) hop = true;
					}
				}
				duck = highSoon && !hop && !dash;
			}
			else if (jumpK >= 0)
			{
				int k = jumpK + 1;
				if (dashReady && threats.Any(th => th.t <= 1.2f && k + (int)th.t < jumpRise.Length && BulletHits(th.rel, jumpRise[Math.Min(k + (int)Math.Max(th.t, 0), jumpRise.Length - 1)], false))) dash = true;
			}
			if (hop && jumpK < 0 && ground) jumpK = 0;
			if (jumpK >= 0) jumpK++;
			// Down held with the dash key is a dash down through the floor: dash only with Down let go a frame before.
			if (dash && !prevDuck) dashKey = 3;
			if (dashKey > 0) duck = false;
			prevDuck = duck;
			bool fire = p.playerDir == want && Math.Abs(wantY - p.locY) < 20 && !duck;
			if (p.playerDir != want && go == 0 && !duck && threats.All(th => th.t > 6)) go = want;
			cHeld = FireHeld(fire || (duck && p.playerDir == want), cHeld, p);
			// The throwing axe (100 a hit, then a cool-down) goes at him in stage 1 and is kept for the dogs in stage 2.
			bool axe = fire && (!heli || foe != null && Math.Abs(foe.y - p.locY) < 20) && f % 4 == 0;
			Hold(KeyCode.C, cHeld > 0);
			Hold(KeyCode.Z, axe);
			Hold(KeyCode.V, jumpK > 0 && jumpK <= 25);
			Hold(KeyCode.B, dashKey > 1);
			if (dashKey > 0) dashKey--;
			Hold(KeyCode.DownArrow, duck);
			Hold(KeyCode.RightArrow, go == 1 && !duck); Hold(KeyCode.LeftArrow, go == -1 && !duck);
			Host.Frame();
		}
		Hold();
		return f;
	}
}
