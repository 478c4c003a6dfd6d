using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Area 4's bounty fights by play.</summary>
public partial class BossTests
{
	/// <summary>
	/// 4-3: on the way, the museum's five rounds of gunmen are cleared (see the script). Past x 6638 Yuudai's bounty
	/// starts and the players are set down at x 6744 on his arena floor (y 304). Good play against him: keep to the floor and stay close to him (within his 50 px kick reach), facing him and firing as
	/// soon as the gun is ready: close up he only kicks and never fires. The kick lands on its tenth frame on a player
	/// still within 50 px, so step back as it starts and step in again after it. When he jumps, wait near where he lands;
	/// jump over his dragons that come down to the floor. His death ends the level (Enemy2's outro calls
	/// Game.StartLevelDone).
	/// </summary>
	[Fact]
	public void YuudaiBountyFightEndsLevel4_3()
	{
		GameRun g = AtLevel(3, 2);
		Game game = g.main.game;
		Assert.Equal("4-3_no1_suspects", g.main.devLevelName);
		Assert.True(g.Advance(() => game.player.locX > 3560, 3000), "at " + game.player.locX);
		Host.Frame(); // Advance lets go of its keys: a frame passes before they are pressed again.
		// The museum (x 3470-4030): up on its floor (y 304; jump up through the platforms, drop through the one above it)
		// and on to the vase, which falls as a player stands within 32 px left of it; the doors close, and five rounds of
		// gunmen (the level's enemies on "museum1".."museum5") come in at both ends; the museum waits until none is left.
		// Their shots (30 px up) are ducked while within 80 px; else face the nearest and fire, out of his kick (50 px).
		// A death restarts at the checkpoint (x 3336) with a new museum.
		Museum museum = null;
		int mDrop = 0, mHop = 0, mHeld = 0, mf = 0;
		for (; mf < 9000 && !(museum != null && Field<string>(museum, typeof(Museum), "status") == "done"); mf++)
		{
			Player p = game.player;
			museum = game.objectArray.OfType<Museum>().FirstOrDefault() ?? museum;
			string mStatus = Field<string>(museum, typeof(Museum), "status");
			if (mDrop > 0)
			{
				mDrop--;
				Hold(KeyCode.DownArrow, mDrop > 0);
				Hold(KeyCode.V, mDrop > 0 && mDrop < 14);
				Host.Frame();
				continue;
			}
			if (mHop > 0) mHop--;
			int go = 0;
			bool fire = false, duck = false;
			Enemy foe = Foes(game).OrderBy(e => Math.Abs(e.x - p.locX)).FirstOrDefault();
			bool shotNear = GunmanShotNear(game, p);
			if (p.gameStatus == "play" && p.status == "ground" && mHop == 0 && p.locY > 310) mHop = 20;
			else if (p.gameStatus == "play" && p.status == "ground" && mHop == 0 && p.locY < 300) mDrop = 20;
			else if (p.gameStatus == "play" && p.status == "ground" && shotNear) duck = true;
			else if (p.gameStatus == "play" && foe != null)
			{
				int want = foe.x > p.locX ? 1 : -1;
				if (Math.Abs(foe.x - p.locX) < 50) go = -want;
				else if (p.playerDir != want) go = want;
				else fire = true;
			}
			else if (p.gameStatus == "play" && mStatus == "waitplayer") go = 1;
			Hold(KeyCode.V, mHop > 4);
			Hold(KeyCode.DownArrow, duck);
			mHeld = FireHeld(fire, mHeld, p);
			Hold(KeyCode.C, mHeld > 0);
			Hold(KeyCode.RightArrow, go == 1); Hold(KeyCode.LeftArrow, go == -1);
			Host.Frame();
		}
		Hold();
		Assert.True(Field<string>(museum, typeof(Museum), "status") == "done", $"museum {Field<string>(museum, typeof(Museum), "status")} round {Field<int>(museum, typeof(Museum), "enemyRound")}, deaths {game.deaths}, after {mf} frames");
		Assert.Equal(6, Field<int>(museum, typeof(Museum), "enemyRound"));
		Assert.True(g.Advance(() => game.atBounty, 4500), "at " + game.player.locX);
		EnemyYuudai boss = Assert.Single(game.objectArray.OfType<EnemyYuudai>());
		Assert.Equal(2000, boss.health);
		Dictionary<string, int> seen = new Dictionary<string, int>();
		// The shortest idle before a volley: his idle waits 30 to 60 frames (moveTime).
		string lastPlay = null;
		int lastTime = 0, shortestIdleShoot = int.MaxValue;
		int drop = 0, hop = 0, cHeld = 0, f = 0;
		for (; f < 7000 && game.gameStatus != "levelDone"; f++)
		{
			Player p = game.player;
			// A death restarts the fight from the checkpoint with a new Yuudai.
			boss = game.objectArray.OfType<EnemyYuudai>().FirstOrDefault() ?? boss;
			string bossPlay = Field<string>(boss, typeof(Enemy2), "playStatus");
			int bossTime = Field<int>(boss, typeof(Enemy2), "time");
			seen[bossPlay] = seen.TryGetValue(bossPlay, out int n) ? n + 1 : 1;
			if (lastPlay == "idle" && bossPlay == "shoot") shortestIdleShoot = Math.Min(shortestIdleShoot, lastTime);
			lastPlay = bossPlay;
			lastTime = bossTime;
			if (drop > 0)
			{
				drop--;
				Hold(KeyCode.DownArrow, drop > 0);
				Hold(KeyCode.V, drop > 0 && drop < 14);
				Host.Frame();
				continue;
			}
			int go = 0;
			bool fire = false, throwAxe = false;
			if (hop > 0) hop--;
			if (boss.health > 0 && p.gameStatus == "play")
			{
				float targetX = boss.x;
				if (bossPlay == "jump") targetX = Field<Vector2[]>(boss, typeof(EnemyYuudai), "positions")[Field<int>(boss, typeof(EnemyYuudai), "pathNr")].x;
				int want = targetX > p.locX ? 1 : -1;
				float dx = Math.Abs(targetX - p.locX);
				bool above = boss.y < p.locY - 30;
				// His dragons that come down to the floor's height (toY 280) blow up on a player they reach: jump over them.
				EnemyDragon dragon = null;
				foreach (EnemyDragon d in Field<EnemyDragon[]>(boss, typeof(EnemyYuudai), "dragons") ?? new EnemyDragon[0])
				{
					if (Field<bool>(d, typeof(EnemyDragon), "isActive") && !Field<bool>(d, typeof(EnemyDragon), "burn") && d.health > 0
						&& Field<float>(d, typeof(EnemyDragon), "toY") == 280 && Math.Abs(d.x - p.locX) < 260
						&& (dragon == null || Math.Abs(d.x - p.locX) < Math.Abs(dragon.x - p.locX))) dragon = d;
				}
				if (p.locY < 300 && p.status == "ground") drop = 20;
				else if (bossPlay == "closeattack" && bossTime < 10) { go = dx < 56 ? -want : 0; hop = bossTime < 2 && dx < 45 && p.status == "ground" ? 6 : hop; }
				else if (bossPlay == "waitfight" || dx > 49) go = want;
				else if (dx < 30 && !above) go = -want;
				else if (p.playerDir != want) go = want;
				if (dragon != null && Math.Abs(dragon.x - p.locX) < 60 && dragon.y > 255 && p.status == "ground") hop = 16;
				throwAxe = above && f % 20 < 2;
				fire = p.playerDir == want && dx < 400;
			}
			Hold(KeyCode.Z, throwAxe);
			Hold(KeyCode.V, hop > 0);
			cHeld = FireHeld(fire, cHeld, p);
			Hold(KeyCode.C, cHeld > 0);
			Hold(KeyCode.RightArrow, go == 1); Hold(KeyCode.LeftArrow, go == -1);
			Host.Frame();
		}
		Hold();
		Assert.True(game.gameStatus == "levelDone", $"Yuudai health {boss.health}, deaths {game.deaths}, after {f} frames; " + string.Join(", ", seen.Select(kv => kv.Key + " " + kv.Value)));
		Assert.Equal(0, boss.health);
		Assert.Equal("victory", game.player.gameStatus);
		Assert.True(shortestIdleShoot >= 30, "shortest idle before a volley " + shortestIdleShoot);
		Assert.True(g.RunUntil(() => g.MenuId == "LevelCompleteStory", 600));
	}

	/// <summary>
	/// 4-1: past x 7402 the Sisters' bounty starts; its intro ends once the jingle has played 1 s, and the twins fight in
	/// their arena (floor y 416, levels y 352 and 288: EnemySisters' posArray). Good play, as MowMan (the pause menu's
	/// change character restarts the level): keep to the two lower levels and follow a sister there, face her and fire
	/// as soon as the gun is ready, throw the knife when near; jump over a sister who runs at the player and be in the
	/// air when her long slice dashes; step out of where her big jump lands. In the last sister's rage jump her trap
	/// arrows, shoot the slicer dolls and keep off them. Her death ends the level (EnemySister.DoLastDying calls
	/// Game.StartLevelDone). A death restarts the fight from its checkpoint with new sisters.
	/// </summary>
	[Fact]
	public void SistersBountyFightEndsLevel4_1()
	{
		GameRun g = AtLevel(3, 0);
		// Pause, change character (the second entry; yes, the level restarts), MowMan (the third); then engage the level again.
		g.Press(KeyCode.Escape, 30);
		g.Press(KeyCode.DownArrow, 10);
		g.Press(KeyCode.V, 30);
		g.Press(KeyCode.V, 30);
		Assert.True(g.RunUntil(() => g.MenuId == "ChoosePlayerMenu" && Status(g) == "choose", 600), g.MenuId + " " + Status(g));
		g.Press(KeyCode.RightArrow, 10);
		g.Press(KeyCode.RightArrow, 10);
		g.Press(KeyCode.V, 30);
		FlowTests.ToPlay(g);
		Game game = g.main.game;
		Assert.Equal("4-1_no1_suspects", g.main.devLevelName);
		Assert.Equal(Character.MowMan, game.player.character);
		Assert.True(g.Advance(() => game.atBounty, 6000), "at " + game.player.locX);
		EnemySisters boss = Assert.Single(game.objectArray.OfType<EnemySisters>());
		// The intro ends (its wait for the jingle to pass 1 s) and the fight starts.
		Assert.True(g.RunUntil(() => boss.status == "play", 1000), boss.status);
		EnemySister[] sis = { Field<EnemySister>(boss, typeof(EnemySisters), "enemySister1"), Field<EnemySister>(boss, typeof(EnemySisters), "enemySister2") };
		int cHeld = 0, hop = 0, hopDir = 0, drop = 0, away = 0, f = 0;
		for (; f < 18000 && game.gameStatus != "levelDone"; f++)
		{
			Player p = game.player;
			EnemySisters b2 = game.objectArray.OfType<EnemySisters>().FirstOrDefault();
			if (b2 != null && b2 != boss) { boss = b2; sis = new[] { Field<EnemySister>(boss, typeof(EnemySisters), "enemySister1"), Field<EnemySister>(boss, typeof(EnemySisters), "enemySister2") }; }
			if (drop > 0)
			{
				drop--;
				Hold(KeyCode.DownArrow, drop > 0);
				Hold(KeyCode.V, drop > 0 && drop < 14);
				Host.Frame();
				continue;
			}
			// Her traps: the slicer dolls can be shot; the arrows fly left along one level.
			EnemySlicerDoll[] dolls = boss.traps == null ? new EnemySlicerDoll[0] : Field<EnemySlicerDoll[]>(boss.traps, typeof(EnemySistersTrap), "dolls");
			SpriteObject[] arrows = boss.traps == null ? new SpriteObject[0] : Field<SpriteObject[]>(boss.traps, typeof(EnemySistersTrap), "arrows");
			Hurtable t = null;
			foreach (Hurtable e in sis.Cast<Hurtable>().Concat(dolls.Where(d => d.isActive)))
				if (e.health > 0 && (e as EnemySister)?.status != "dead" && e.CheckIfHurtable() && (t == null || Math.Abs(e.x - p.locX) + 3 * Math.Abs(e.y - p.locY) < Math.Abs(t.x - p.locX) + 3 * Math.Abs(t.y - p.locY))) t = e;
			int go = 0; bool fire = false, toss = false;
			if (hop > 0) hop--;
			if (t != null && p.gameStatus == "play")
			{
				string ps = t is EnemySister ? Field<string>(t, typeof(EnemyBase), "playStatus") : "run";
				bool settled = ps == "run" || ps == "turn" || ps == "quickturn" || ps == "slice";
				int want = t.x > p.locX ? 1 : -1;
				float dx = Math.Abs(t.x - p.locX), dy = t.y - p.locY;
				if (p.playerDir != want) go = want;
				// Keep to the two lower levels (y 416 and 352): follow her there when she has stayed on the other one.
				away = settled && Math.Abs(dy) > 30 && (t.y == 416 || t.y == 352) ? away + 1 : 0;
				foreach (EnemySister e in sis)
				{
					if (e.status == "dead" || e.health <= 0) continue;
					string eps = Field<string>(e, typeof(EnemyBase), "playStatus");
					int edir = Field<int>(e, typeof(EnemyBase), "dir");
					float ex = e.x - p.locX, ey = e.y - p.locY;
					// Her big jump lands at its toX: step out of it.
					if (eps == "bigjumpattack" && Math.Abs(Field<float>(e, typeof(EnemySister), "toX") - p.locX) < 70)
						go = Field<float>(e, typeof(EnemySister), "toX") > p.locX || p.locX > 7900 ? -1 : 1;
					// On the player's level and coming at him (run, slice, jump attack): jump over her.
					if (Math.Abs(ey) < 50 && Math.Abs(ex) < 110 && (edir == 1) == (ex < 0) && (eps == "run" || eps == "jumpattack" || eps == "quickslice") && p.status == "ground" && hop == 0) { hop = 26; hopDir = ex > 0 ? 1 : -1; }
					// Her long slice dashes from frame 25 to the wall ahead of her: be in the air then.
					int et = Field<int>(e, typeof(EnemyBase), "time");
					if (eps == "slice" && et >= 20 && et <= 26 && Math.Abs(ey) < 50 && (edir == 1) == (ex < 0) && p.status == "ground" && hop == 0) { hop = 26; hopDir = 0; }
				}
				if (hop > 0 && hopDir != 0) go = hopDir;
				if (p.status == "ground" && hop == 0 && p.locY < 340) drop = 20;
				else if (away > 20 && p.status == "ground" && hop == 0 && dy > 20) { drop = 20; away = 0; }
				else if (away > 20 && p.status == "ground" && hop == 0 && dy < -40) { hop = 16; hopDir = 0; away = 0; }
				fire = p.playerDir == want && dy > -10 && dy < 40;
				toss = fire && dx < 220 && Field<int>(p, typeof(Player), "throwCoolDownTime") == 0 && f % 6 < 3;
			}
			if (p.gameStatus == "play")
			{
				foreach (EnemySlicerDoll d in dolls)
					if (d.isActive && Math.Abs(d.y - p.locY) < 30 && Math.Abs(d.x - p.locX) < 45) go = d.x > p.locX ? -1 : 1;
				foreach (SpriteObject a in arrows)
					if (a.isActive && (a.status == "run" || a.status == "out") && p.locY >= a.y - 36 && p.locY <= a.y + 20 && a.x - p.locX > 0 && a.x - p.locX < 200 && p.status == "ground" && hop == 0) { hop = 26; hopDir = 0; }
			}
			Hold(KeyCode.V, hop > 4);
			Hold(KeyCode.DownArrow, false);
			Hold(KeyCode.Z, toss);
			cHeld = fire && (cHeld > 0 ? cHeld < 4 : p.playerShootTime == 0) ? cHeld + 1 : 0;
			Hold(KeyCode.C, cHeld > 0);
			Hold(KeyCode.RightArrow, go == 1); Hold(KeyCode.LeftArrow, go == -1);
			Host.Frame();
		}
		Hold();
		Assert.True(game.gameStatus == "levelDone", $"Sisters health {string.Join("/", sis.Select(e => e.health))}, deaths {game.deaths}, after {f} frames");
		Assert.All(sis, e => Assert.Equal(0, e.health));
		Assert.True(g.RunUntil(() => g.MenuId == "LevelCompleteStory", 600));
	}
}
