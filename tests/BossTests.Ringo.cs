using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public partial class BossTests
{
	/// <summary>
	/// 3-5 by play to Ringo's fight and on to its end: the walk to x 7640 starts RingoMapIntro, whose end loads the boss
	/// part 3-5a; there the hunter runs the train's floor (y 256) past the carts to x 3180, where Ringo's intro hands
	/// over to the fight (7000 health). Stage 0 (the cannon truck, to 60%): the hunter stands at x 3230, under the
	/// bounce of the cars thrown at him, fires, jumps over the low beam and hops to hit the raised cannon. Stage 1 (the
	/// cabin, its armour to 20%): at x 3358 he fires and jumps over the blaster shots (ducks when a car is near). Stage 2
	/// (Ringo on foot with the chainsaw): he faces and fires; when Ringo runs at him he runs and jumps at him, so Ringo
	/// leaps with his saw, and backs off in the air; Ringo then rests and is shot. His death ends the level.
	/// </summary>
	[Fact]
	public void RingoBossFightEndsLevel3_5a()
	{
		GameRun g = AtLevel(2, 4);
		Game game = g.main.game;
		Assert.Equal("3-5_heatseekers", g.main.devLevelName);
		for (int i = 0; i < 12 && game.player.locX < 7640; i++) { g.Advance(() => game.player.locX >= 7640, 600); g.RunUntil(() => false, 2); }
		Assert.True(g.RunUntil(() => g.main.devLevelName == "3-5a_heatseekers" && game.gameStatus == "play", 2400), "at " + game.player.locX);
		RingoSystem sys = Assert.Single(game.objectArray.OfType<RingoSystem>());
		Player p = game.player;
		int jump = 0;
		for (int f = 0; f < 3000 && Field<string>(sys, "status") == "carts"; f++)
		{
			if (jump > 0) jump--;
			else if (p.gameStatus == "play" && p.status == "ground" && Math.Abs(p.speedX) < 0.3f && f > 200) jump = 20;
			Hold(KeyCode.RightArrow, f % 8 < 4 ? KeyCode.C : KeyCode.None, jump > 0 ? KeyCode.V : KeyCode.None);
			Host.Frame();
			if (p.locX > 900 && p.locX < 3100) Assert.Equal(256, (int)p.locY);
		}
		Hold();
		Assert.Equal(3, Field<int>(sys, "cartIndex"));
		Assert.True(g.RunUntil(() => Field<string>(sys, "status") == "play", 1000));
		RingoRoadRage boss = sys.ringoRoadRage;
		Assert.Equal(7000, boss.health);
		int start = Time.frameCount;
		bool done = FightRingo(g, boss, () => g.MenuId == "LevelCompleteStory", 10000);
		Assert.True(done, $"Ringo health {boss.health}, stage {Field<int>(boss, "stage")}, deaths {game.deaths}, frames {Time.frameCount - start}");
		Assert.Equal(2, Field<int>(boss, "stage"));
		Assert.Equal(0, boss.health);
	}

	/// <summary>Keys for Ringo's three stages until inUntil holds (true if it did).</summary>
	static bool FightRingo(GameRun g, RingoRoadRage boss, Func<bool> inUntil, int inMaxFrames)
	{
		Game game = g.main.game;
		Player p = game.player;
		SpriteObject[] cars = Field<SpriteObject[]>(boss, "car");
		KeyCode jumpDir = KeyCode.None, awayDir = KeyCode.None;
		bool back = false, reached = false;
		int fire = 0, jump = 0, over = 0;
		var want = new List<KeyCode>();
		for (int f = 0; f < inMaxFrames; f++)
		{
			if (inUntil()) { reached = true; break; }
			int stage = Field<int>(boss, "stage");
			want.Clear();
			if (jump > 0) { jump--; if (jump > 0) want.Add(KeyCode.V); }
			else if (p.gameStatus == "play" && p.status == "ground" && stage == 0)
			{
				// Under the car's bounce (x 3230): a full jump over the low beam, hops to shoot the raised cannon.
				string cs = Field<string>(boss, "cannonState");
				int ct = Field<int>(boss, "cannonTime");
				float cy = Field<SpriteObject>(boss, "cannon").y;
				bool beamSoon = cs == "fire" && ct >= 275 && ct < 345;
				if (beamSoon && ct >= 299 && ct < 307 && cy > -30) jump = 30;
				else if (p.locX < 3222) want.Add(KeyCode.RightArrow);
				else if (p.locX > 3238) want.Add(KeyCode.LeftArrow);
				else if (p.playerDir != 1) want.Add(KeyCode.RightArrow);
				else if (cy < -30 && !beamSoon && !Enumerable.Range(0, 3).Any(i => cars[i].isActive && Math.Abs(cars[i].x - p.locX) < 60)) jump = 2;
			}
			else if (p.gameStatus == "play" && p.status == "ground" && stage == 1)
			{
				// Under the car's bounce (x 3358): a full jump over Ringo's blaster shots when no car is near, else ducking.
				bool carNear = Enumerable.Range(0, 3).Any(i => cars[i].isActive && Math.Abs(cars[i].x - p.locX) < 110);
				List<Bullet> shots = game.bulletArray.Where(b => b.owner == null && b.speedX < 0 && b.x > p.locX && b.x - p.locX < 220).ToList();
				if (!carNear && shots.Any(b => b.x - p.locX > 70 && b.x - p.locX < 110)) jump = 14;
				else if (p.locX < 3350) want.Add(KeyCode.RightArrow);
				else if (p.locX > 3366) want.Add(KeyCode.LeftArrow);
				else if (p.playerDir != 1) want.Add(KeyCode.RightArrow);
				else if (shots.Count > 0) want.Add(KeyCode.DownArrow);
			}
			if (stage == 2 && over > 0)
			{
				// The lure: a run and a full jump at Ringo, backing off once he leaps at the hunter.
				over--;
				if (!back && Field<string>(boss, "playStatus") == "jump") back = true;
				if (over > 34) want.Add(KeyCode.V);
				want.Add(back ? awayDir : jumpDir);
			}
			else if (stage == 2 && jump == 0 && p.gameStatus == "play" && p.status == "ground")
			{
				float dx = boss.x - p.locX;
				int toward = dx > 0 ? 1 : -1;
				KeyCode toKey = toward == 1 ? KeyCode.RightArrow : KeyCode.LeftArrow, awayKey = toward == 1 ? KeyCode.LeftArrow : KeyCode.RightArrow;
				if (Field<string>(boss, "playStatus") == "run" && Field<int>(boss, "dir") == -toward && Math.Abs(dx) < 85)
				{
					over = 55; back = false; jumpDir = toKey; awayDir = awayKey;
					want.Add(toKey); want.Add(KeyCode.V);
				}
				else if (Math.Abs(dx) < 45) want.Add(awayKey);
				else if (p.playerDir != toward) want.Add(toKey);
			}
			fire = FireHeld(true, fire, p);
			if (fire > 0) want.Add(KeyCode.C);
			Hold(want.ToArray());
			Host.Frame();
		}
		Hold();
		Host.Frame();
		return reached;
	}

	/// <summary>3-5a: a death in Ringo's fight restarts it at Ringo's checkpoint (the fight's start, x 3180 on the
	/// train's floor), not at the level start behind the carts.</summary>
	[Fact]
	public void RingoDeathRestartsHisFight3_5a()
	{
		GameRun g = AtLevel(2, 4);
		Game game = g.main.game;
		for (int i = 0; i < 12 && game.player.locX < 7640; i++) { g.Advance(() => game.player.locX >= 7640, 600); g.RunUntil(() => false, 2); }
		Assert.True(g.RunUntil(() => g.main.devLevelName == "3-5a_heatseekers" && game.gameStatus == "play", 2400));
		RingoSystem sys = Assert.Single(game.objectArray.OfType<RingoSystem>());
		// The run right jumps the carts to the fight.
		Assert.True(g.Advance(() => Field<string>(sys, "status") != "carts", 3000));
		Assert.True(g.RunUntil(() => Field<string>(sys, "status") == "play", 1000));
		Assert.True(game.atBounty);
		// The hunter stands still until Ringo kills him; the restart puts him back at the fight.
		Assert.True(g.RunUntil(() => game.deaths == 1 && game.gameStatus == "play", 12000));
		RingoSystem again = Assert.Single(game.objectArray.OfType<RingoSystem>());
		Assert.Equal(game.checkpointList.IndexOf(again.ringoRoadRage), game.checkpointId);
		Assert.InRange(game.player.locX, 3170, 3210);
		Assert.Equal(256, (int)game.player.locY);
		Assert.True(g.RunUntil(() => Field<string>(again, "status") == "play", 400));
		Assert.InRange(game.player.locX, 3170, 3210);
	}
}
