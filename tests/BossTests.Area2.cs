using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public partial class BossTests
{
	/// <summary>
	/// Good play against Natasha: keep to the arena's left end (x 6450-6460 on the floor at y 256), close enough that
	/// she comes down to the player's floor at the end of her rush (160 px) and out of the laser's reach (x 6500-7050);
	/// face her, fire, throw a tomahawk every 16 frames, and jump her stick when she rushes in on the same floor.
	/// Knocked off the floor, walk and jump back.
	/// </summary>
	static bool FightNatashaA2(GameRun g, Func<bool> inUntil, int inMaxFrames)
	{
		Game game = g.main.game;
		float lastX = 0;
		int jump = 0;
		for (int f = 0; f < inMaxFrames && !inUntil(); f++)
		{
			Player p = game.player;
			EnemyNatasha boss = game.objectArray.OfType<EnemyNatasha>().FirstOrDefault();
			KeyCode fire = f % 16 < 2 ? KeyCode.Z : f % 8 < 4 ? KeyCode.C : KeyCode.None;
			bool rushesIn = boss != null && Math.Abs(boss.y - p.locY) < 30 && boss.x - p.locX < 80 && boss.x < lastX;
			if (boss != null) lastX = boss.x;
			if (jump > 0) { jump--; Hold(jump > 0 ? KeyCode.V : KeyCode.None, fire); }
			else if (p.gameStatus != "play") Hold();
			else if (p.locY > 260) Hold(KeyCode.RightArrow, f % 40 < 20 ? KeyCode.V : KeyCode.None);
			else if (rushesIn) { jump = 30; Hold(KeyCode.V, fire); }
			else if (p.locX > 6460) Hold(KeyCode.LeftArrow);
			else if (p.locX < 6450 || p.playerDir != 1) Hold(KeyCode.RightArrow, fire);
			else Hold(fire);
			Host.Frame();
		}
		Hold();
		return inUntil();
	}

	/// <summary>
	/// Level 2-2 from its start: run to x 6416, where Natasha's bounty begins; fight her on the arena floor until she
	/// falls. Her death (Enemy2.DoDying) calls Game.StartLevelDone, and the level completes.
	/// </summary>
	[Fact]
	public void Job13_NatashaBountyFightEndsLevel2_2()
	{
		GameRun g = AtLevel(1, 1);
		Game game = g.main.game;
		Assert.Equal("2-2_misconducts", g.main.devLevelName);
		Assert.True(g.Advance(() => game.atBounty || game.player.locX >= 6420, 4000), "at " + game.player.locX);
		Assert.True(g.RunUntil(() => game.atBounty && game.player.gameStatus == "play", 1500));
		// A death restarts the fight with a new Natasha at full health: the one in play is looked up each time.
		Func<EnemyNatasha> natasha = () => Assert.Single(game.objectArray.OfType<EnemyNatasha>());
		Assert.Equal(2200, natasha().health);
		Assert.True(FightNatashaA2(g, () => game.gameStatus == "levelDone", 20000), "Natasha health " + natasha().health);
		Assert.Equal(0, natasha().health);
		Assert.Equal("victory", game.player.gameStatus);
		Assert.True(g.RunUntil(() => g.MenuId == "LevelCompleteStory", 600));
	}
}

public partial class BossTests
{
	static string PlayA2(object inBoss) => Field<string>(inBoss, "playStatus");

	/// <summary>
	/// Good play against Teddy's turrets (EnemyTeddy, EnemyTurret): face the lowest turret from the side of the arena the
	/// player is on and fire as soon as the gun is ready. A turret fires along its own height (y - 16): when one is about
	/// to fire at the player's floor, or its shots are still in the air, go to a floor it misses (y 352, the side
	/// platform at 288, or 256) and come back after.
	/// </summary>
	static bool FightTeddyTurretsA2(GameRun g, Func<bool> inUntil, int inMaxFrames)
	{
		Game game = g.main.game;
		int jump = 0, drop = 0, cHeld = 0;
		for (int f = 0; f < inMaxFrames && !inUntil(); f++)
		{
			Player p = game.player;
			EnemyTeddy boss = game.objectArray.OfType<EnemyTeddy>().First();
			if (p.gameStatus != "play") { Hold(); jump = drop = 0; Host.Frame(); continue; }
			List<EnemyTurret> live = Field<List<EnemyTurret>>(boss, "turrets").Skip(Field<int>(boss, "activeTurret"))
				.Where(t => Field<Easing>(t, "yEase") != null && t.IsAlive() && t.health > 0).ToList();
			float side = p.locX < 7120 ? 7040 : 7200;
			float spotX = side, spotY = 352;
			int want = 1;
			EnemyTurret target = live.Where(t => !t.IsMoving()).OrderByDescending(t => t.y).FirstOrDefault();
			if (target != null)
			{
				spotY = target.y >= 330 ? 352 : target.y >= 282 ? 288 : 256;
				spotX = spotY == 256 ? 7120 : side;
				want = target.x > spotX ? 1 : -1;
			}
			Func<float, bool> shotAt = y => live.Any(t => (PlayA2(t) == "turretLoad" && Field<int>(t, "time") > 36 || PlayA2(t) == "turretIdle" && Field<int>(t, "time") < 25)
				&& t.y - 16 > y - 40 && t.y - 10 < y);
			if (shotAt(spotY))
			{
				float other = new float[] { 352, 288, 256 }.Where(y => !shotAt(y)).OrderBy(y => y == 256 ? 1000 : Math.Abs(y - p.locY)).FirstOrDefault();
				if (other != 0) { spotY = other; spotX = spotY == 256 ? 7120 : side; }
			}
			KeyCode move = KeyCode.None;
			bool fire = false;
			if (jump > 0) jump--;
			if (drop > 0) drop--;
			// Up: jump from under the platform; down: Down and jump drop through it.
			if (Math.Abs(p.locY - spotY) > 4 && jump == 0 && drop == 0 && p.status == "ground" && (spotY > p.locY || Math.Abs(p.locX - spotX) < 24))
			{
				if (p.locY > spotY) jump = 20; else drop = 16;
			}
			if (Math.Abs(p.locX - spotX) > 6) move = p.locX < spotX ? KeyCode.RightArrow : KeyCode.LeftArrow;
			else if (p.playerDir != want) move = want == 1 ? KeyCode.RightArrow : KeyCode.LeftArrow;
			else fire = true;
			cHeld = FireHeld(fire, cHeld, p);
			Hold(move, jump > 2 || drop > 0 && drop < 12 ? KeyCode.V : KeyCode.None, drop > 0 ? KeyCode.DownArrow : KeyCode.None, cHeld > 0 ? KeyCode.C : KeyCode.None);
			Host.Frame();
		}
		Hold();
		return inUntil();
	}

	/// <summary>
	/// 2-4's bounty: past x 6868 Teddy's bounty starts and the players are set down near x 7040 on his arena's floor
	/// (y 352, EnemyTeddy's platformYArray[3]); his first wave of turrets rises beside it (x 6951 and 7302, y 336).
	/// Good play: stand on the floor, face a turret and fire; when one at the player's height is about to fire, go up to
	/// the side platform above (y 288) and back. Both turrets fall and his second wave comes.
	/// </summary>
	[Fact]
	public void Job13_TeddyFirstTurretWaveBeatenOnHisArenaFloor()
	{
		GameRun g = AtLevel(1, 3);
		Game game = g.main.game;
		Assert.Equal("2-4_misconducts", g.main.devLevelName);
		Assert.True(g.Advance(() => game.atBounty, 6500), "at " + game.player.locX);
		Assert.True(g.RunUntil(() => game.atBounty && game.player.gameStatus == "play", 1500));
		Assert.Equal(352, game.player.locY);
		Assert.Equal("ground", game.player.status);
		EnemyTeddy teddy = Assert.Single(game.objectArray.OfType<EnemyTeddy>());
		Assert.True(g.RunUntil(() => PlayA2(teddy) == "turrets", 120));
		Assert.True(FightTeddyTurretsA2(g, () => Field<int>(teddy, "turretStage") >= 1, 2400), "turrets " + Field<int>(teddy, "turretStage"));
		Assert.Equal(0, game.deaths);
		Assert.Equal(1100, teddy.health);
	}
}
