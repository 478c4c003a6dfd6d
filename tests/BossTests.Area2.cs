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
	public void NatashaBountyFightEndsLevel2_2()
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
