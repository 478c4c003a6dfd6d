using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Dean, the bounty of level 3-1, by play.</summary>
public partial class BossTests
{
	/// <summary>Frames until Dean's charge, at inSpeed and speeding up as DoForward does, covers inGap px.</summary>
	static int DeanArrives(float inGap, float inSpeed, int inTime, float inPart)
	{
		float v = inSpeed, moved = 0;
		int t = 0;
		for (; moved < inGap && t < 200; t++)
		{
			if (v < 8 / inPart && inTime + t > 50 * inPart) v += 0.2f / inPart;
			moved += v;
		}
		return t;
	}

	/// <summary>
	/// Good play against Dean (EnemyDean) on his freeway floor (y 352, x 7392-8144): he charges along it, turns at its
	/// ends (x 7500 and 8020) and rides the roof (y 260) dropping rocks. Stand mid-floor (x 7760), or from his second
	/// stage at x 7698, between the pieces his rocks break out (x 7632-7664, 7728-7792, 7856-7888). Face him and fire
	/// as soon as the gun is ready: the shots hit him while he rides low. His lance hurts in a 100x42 box above him
	/// while he charges: at a low pass (y 364 or 370) jump so as to be high in the air (from 12 frames on) when its
	/// front reaches the player; at a high pass (y 320) duck under it. Step aside from where a falling rock lands.
	/// </summary>
	static bool FightDean(GameRun g, Func<bool> inUntil, int inMaxFrames)
	{
		Game game = g.main.game;
		int jump = 0, cHeld = 0;
		for (int f = 0; f < inMaxFrames && !inUntil(); f++)
		{
			Player p = game.player;
			EnemyDean d = game.objectArray.OfType<EnemyDean>().FirstOrDefault();
			if (d == null || p.gameStatus != "play" || Field<string>(d, "status") != "play") { Hold(); jump = cHeld = 0; Host.Frame(); continue; }
			string ps = Field<string>(d, "playStatus");
			int dir = Field<int>(d, "dir");
			float part = Field<float>(d, "speedpart");
			// The lance's front is gap px from the player's near side; it has passed when gap < -118.
			float gap = dir * (p.locX - d.x) - 59;
			bool coming = ps == "forward" && gap > -118;
			int arrives = coming ? DeanArrives(gap, Field<float>(d, "speedX"), Field<int>(d, "time"), part) : 1000;
			bool high = Field<Easing>(d, "levelEase").endVal < 340;
			float spotX = Field<int>(d, "stageNr") == 1 ? 7760 : 7698;
			foreach (EnemyDeanRock r in Field<EnemyDeanRock[]>(d, "rocks"))
				if (r.status != "idle" && Math.Abs(r.x - spotX) < 26) spotX = r.x + (r.x < spotX ? 28 : -28);
			KeyCode move = KeyCode.None;
			if (jump > 0) jump--;
			if (jump == 0 && p.status == "ground" && coming && !high && arrives <= 12) jump = 24;
			bool duck = coming && high && arrives <= 20;
			// On the ground and not under the lance: walk to the spot (unless he is about to pass), then face him.
			if (jump == 0 && p.status == "ground" && !duck)
			{
				int want = d.x > p.locX ? 1 : -1;
				if (Math.Abs(p.locX - spotX) > 4 && !(coming && arrives < 30)) move = p.locX < spotX ? KeyCode.RightArrow : KeyCode.LeftArrow;
				else if (p.playerDir != want) move = want == 1 ? KeyCode.RightArrow : KeyCode.LeftArrow;
			}
			cHeld = FireHeld(true, cHeld, p);
			Hold(move, jump > 0 && jump < 24 ? KeyCode.V : KeyCode.None, duck ? KeyCode.DownArrow : KeyCode.None, cHeld > 0 ? KeyCode.C : KeyCode.None);
			Host.Frame();
		}
		Hold();
		return inUntil();
	}

	/// <summary>
	/// Level 3-1 from its start: past x 7342 Dean's bounty starts and the players are set down at x 7600 on his
	/// freeway floor (y 352). He is fought by play (FightDean) through his three stages (below 50% health his roof
	/// rides break three pieces out of the floor; below 20% they come three in a row). His death ends the level
	/// (Enemy2's outro calls Game.StartLevelDone) and the level-complete screen follows.
	/// </summary>
	[Fact]
	public void DeanBountyFightEndsLevel3_1()
	{
		GameRun g = AtLevel(2, 0);
		Game game = g.main.game;
		Assert.Equal("3-1_heatseekers", g.main.devLevelName);
		Assert.True(g.Advance(() => game.atBounty, 8000), "at " + game.player.locX);
		Assert.True(g.RunUntil(() => game.atBounty && game.player.gameStatus == "play", 1500));
		Assert.Equal(352, game.player.locY);
		Assert.Equal("ground", game.player.status);
		EnemyDean dean = Assert.Single(game.objectArray.OfType<EnemyDean>());
		Assert.Equal(2200, dean.health);
		Assert.True(FightDean(g, () => game.gameStatus == "levelDone", 20000),
			$"Dean {Field<string>(dean, "playStatus")} stage {Field<int>(dean, "stageNr")} health {dean.health}, deaths {game.deaths}");
		Assert.Equal(0, game.deaths);
		Assert.Equal(3, Field<int>(dean, "stageNr"));
		Assert.Equal(3, Field<int>(dean, "hitRocks"));
		Assert.Equal(0, dean.health);
		Assert.Equal("victory", game.player.gameStatus);
		Assert.True(g.RunUntil(() => g.MenuId == "LevelCompleteStory", 600));
	}
}
