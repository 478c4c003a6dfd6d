using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Area 4's bounty fights by play.</summary>
public partial class BossTests
{
	/// <summary>
	/// 4-3: past x 6638 Yuudai's bounty starts and the players are set down at x 6744 on his arena floor (y 304). Good
	/// play against him: keep to the floor and stay close to him (within his 50 px kick reach), facing him and firing as
	/// soon as the gun is ready: close up he only kicks and never fires. The kick lands on its tenth frame on a player
	/// still within 50 px, so step back as it starts and step in again after it. When he jumps, wait near where he lands;
	/// jump over his dragons that come down to the floor. His death ends the level (Enemy2's outro calls
	/// Game.StartLevelDone).
	/// </summary>
	[Fact]
	public void Job13_YuudaiBountyFightEndsLevel4_3()
	{
		GameRun g = AtLevel(3, 2);
		Game game = g.main.game;
		Assert.Equal("4-3_no1_suspects", g.main.devLevelName);
		Assert.True(g.Advance(() => game.atBounty, 4500), "at " + game.player.locX);
		EnemyYuudai boss = Assert.Single(game.objectArray.OfType<EnemyYuudai>());
		Assert.Equal(2000, boss.health);
		Dictionary<string, int> seen = new Dictionary<string, int>();
		int drop = 0, hop = 0, cHeld = 0, f = 0;
		for (; f < 7000 && game.gameStatus != "levelDone"; f++)
		{
			Player p = game.player;
			// A death restarts the fight from the checkpoint with a new Yuudai.
			boss = game.objectArray.OfType<EnemyYuudai>().FirstOrDefault() ?? boss;
			string bossPlay = Field<string>(boss, typeof(Enemy2), "playStatus");
			int bossTime = Field<int>(boss, typeof(Enemy2), "time");
			seen[bossPlay] = seen.TryGetValue(bossPlay, out int n) ? n + 1 : 1;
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
		Assert.True(g.RunUntil(() => g.MenuId == "LevelCompleteStory", 600));
	}

	/// <summary>
	/// 4-1: past x 7402 the Sisters' bounty starts; its intro ends once the jingle has played 1 s (EnemySisters' wait on
	/// its audio source), and the twins fight in their arena (floor y 416, levels y 352 and 288: EnemySisters' posArray).
	/// </summary>
	[Fact]
	public void Job13_SistersBountyIntroEndsAndTheFightStartsLevel4_1()
	{
		GameRun g = AtLevel(3, 0);
		Game game = g.main.game;
		Assert.Equal("4-1_no1_suspects", g.main.devLevelName);
		Assert.True(g.Advance(() => game.atBounty, 6000), "at " + game.player.locX);
		EnemySisters boss = Assert.Single(game.objectArray.OfType<EnemySisters>());
		Assert.True(g.RunUntil(() => boss.status == "play", 1000), boss.status);
		EnemySister[] sis = { Field<EnemySister>(boss, typeof(EnemySisters), "enemySister1"), Field<EnemySister>(boss, typeof(EnemySisters), "enemySister2") };
		int health = sis.Sum(e => e.health);
		g.FightBoss(() => false, 600);
		Assert.True(sis.Sum(e => e.health) < health, "Sisters health " + string.Join("/", sis.Select(e => e.health)));
		Assert.InRange(game.player.locY, 288, 416);
	}
}
