using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public partial class BossTests
{
	/// <summary>The frames until a flying barrel of Bob's bursts (y 928, after any bounce off the walls at x 2780 and
	/// 3248, as EnemyBob.DoBarrels moves it) and the x where it does; (-1, 0) if not within inFrames.</summary>
	static (int frames, float x) BobBarrelBurst(SpriteObject inBarrel, int inFrames)
	{
		float x = inBarrel.x, y = inBarrel.y, vx = inBarrel.speedX, vy = inBarrel.speedY;
		for (int t = 1; t <= inFrames; t++)
		{
			vy += 0.1f; x += vx; y += vy;
			if ((vx < 0 && x < 2780) || (vx > 0 && x > 3248)) { x = vx < 0 ? 2780 : 3248; vx *= -(0.8f + inBarrel.version * 0.2f); vy *= 0.3f; }
			if (y >= 928) return (t, x);
		}
		return (-1, 0);
	}

	/// <summary>
	/// Good play against Bob: keep outside his cage, at its left wall (x 2785-2795 on the floor at y 912, where his
	/// intro sets the hunter), so he stays out of the ring, walking, banging his shield and throwing barrels over the
	/// fence; face him and fire as soon as the gun is ready. A barrel that will burst within its blast's reach of the
	/// player (50 px around the burst, 16 px above the floor, from the player's middle 24 px above his feet; 60 px kept
	/// to the side): hop it, V held 5 frames (about 40 px up, 31 frames in the air, low enough not to land on the
	/// platform at y 864), started 14 frames before the burst so that the hop's top meets it.
	/// </summary>
	static bool FightBob(GameRun g, Func<bool> inUntil, int inMaxFrames)
	{
		Game game = g.main.game;
		int jump = 0, cHeld = 0;
		for (int f = 0; f < inMaxFrames && !inUntil(); f++)
		{
			Player p = game.player;
			EnemyBob bob = game.objectArray.OfType<EnemyBob>().FirstOrDefault();
			SpriteObject[] barrels = bob == null ? null : Field<SpriteObject[]>(bob, typeof(EnemyBob), "barrels");
			if (bob == null || barrels == null || p.gameStatus != "play") { Hold(); jump = 0; cHeld = 0; Host.Frame(); continue; }
			bool burstNear = barrels.Any(b => b.status == "run" && BobBarrelBurst(b, 14) is var (t, bx) && t == 14 && Math.Abs(bx - p.locX) < 60);
			KeyCode move = KeyCode.None;
			if (jump > 0) jump--;
			else if (burstNear && p.status == "ground") jump = 5;
			if (p.locX < 2785) move = KeyCode.RightArrow;
			else if (p.locX > 2795) move = KeyCode.LeftArrow;
			else if (p.playerDir != 1) move = KeyCode.RightArrow;
			cHeld = FireHeld(p.playerDir == 1, cHeld, p);
			Hold(move, jump > 0 ? KeyCode.V : KeyCode.None, cHeld > 0 ? KeyCode.C : KeyCode.None);
			Host.Frame();
		}
		Hold();
		return inUntil();
	}

	/// <summary>
	/// Level 1-3 from its start: run right to x 2740, drop down the platforms to the floor at y 912, into the bounty's
	/// entrance (x 2688-3688, y 736-992): Bob's intro sets the hunter at his cage's left wall (x 2790). He has 1500
	/// health and is fought from there, unhurt, until he falls (about 1400 frames); his death (Enemy2.DoDying) calls
	/// Game.StartLevelDone, and the level completes.
	/// </summary>
	[Fact]
	public void BobBountyFightEndsLevel1_3()
	{
		GameRun g = AtLevel(0, 2);
		Game game = g.main.game;
		Assert.Equal("1-3_hoodlum", g.main.devLevelName);
		Assert.True(g.Advance(() => game.player.locX >= 2740, 4000), "at " + game.player.locX);
		DropTo(g, 912);
		Assert.True(g.RunUntil(() => game.atBounty && game.player.gameStatus == "play" && game.gameStatus == "play", 1500));
		EnemyBob bob = Assert.Single(game.objectArray.OfType<EnemyBob>());
		Assert.True(g.RunUntil(() => Field<string>(bob, "status") == "play", 600));
		Assert.Equal(1500, bob.health);
		Assert.InRange(game.player.locX, 2785, 2795);
		Assert.Equal(912, game.player.locY);
		Assert.True(FightBob(g, () => game.gameStatus == "levelDone", 6000), "Bob health " + bob.health + " deaths " + game.deaths);
		Assert.Equal(0, game.deaths);
		Assert.Equal(5, game.player.health);
		Assert.True(bob.health <= 0);
		Assert.Equal("victory", game.player.gameStatus);
		Assert.True(g.RunUntil(() => g.MenuId == "LevelCompleteStory", 600));
	}
}
