using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Randy, the bounty of level 2-1, by play.</summary>
public partial class BossTests
{
	/// <summary>
	/// Good play against Randy (EnemyRandy) on his arena: three floors across it (y 224, 288, 352, x 6176-6608).
	/// While his shelter stands (stage 1) only thrown and explosive hits reach him, so stand on his floor (y 224) at its
	/// left end, face him and throw the tomahawk each time it is back. Then go to the floor he lands on, keep 110 px off
	/// on the player's side of him, face him, fire as soon as the gun is ready and throw. Back off while he aims his
	/// rocket, jump rockets and him when he skates at the player, and leave the reach of dynamite about to blow.
	/// </summary>
	static bool FightRandy(GameRun g, Func<bool> inUntil, int inMaxFrames)
	{
		Game game = g.main.game;
		int jump = 0, drop = 0, cHeld = 0;
		for (int f = 0; f < inMaxFrames && !inUntil(); f++)
		{
			Player p = game.player;
			EnemyRandy boss = game.objectArray.OfType<EnemyRandy>().FirstOrDefault();
			if (boss == null || p.gameStatus != "play") { Hold(); jump = drop = 0; Host.Frame(); continue; }
			int stage = Field<int>(boss, "stageNr");
			string play = PlayA2(boss);
			float spotX = 6256, spotY = 224;
			// Stage 1: from the right of his shelter (which knocks off a player on 224 within 50 px of it) go round by 288.
			if (stage == 1 && p.locX > 6330) spotY = 288;
			if (stage > 1)
			{
				spotY = play == "jump" ? Field<float>(boss, "toY") : boss.y;
				float bx = play == "jump" || play == "run" ? Field<float>(boss, "toX") : boss.x;
				// Keep to the player's side of him where the floor leaves room.
				spotX = p.locX < bx ? bx - 110 : bx + 110;
				if (spotX < 6250 || spotX > 6530) spotX = p.locX < bx ? bx + 110 : bx - 110;
			}
			// He aims at the player in front of him on his floor (40 px up or down) for 29 frames before his rocket leaves:
			// back off to 100 px from him, so the rocket is jumped in time.
			int bt = Field<int>(boss, typeof(Enemy2), "time"), bdir = Field<int>(boss, "dir");
			bool aimed = play == "shoot" && bt < 29 && (p.locX - boss.x) * bdir > 0 && Math.Abs(p.locY - boss.y) <= 40;
			if (aimed) spotX = Math.Clamp(boss.x + 100 * bdir, 6190, 6590);
			// Sticks that blow within 120 frames, on the floor each is thrown to (bounceY): a blast, 50 px round a point 31 px
			// above the stick, reaches only its own floor. A spot 80 px off each (and 60 px off him on his floor) is safe; while
			// the spot in view is not, go to the nearest safe one, on another floor if this one has none.
			var soon = ((Array)Field<object>(boss, "dynamites")).Cast<object>().Where(d => Field<bool>(d, "isActive") && Field<int>(d, "fuseTime") < 120)
				.Select(d => (x: Field<SpriteObject>(d, "sprite").x, y: Field<float>(d, "bounceY"))).ToList();
			Func<float, float, bool> safe = (x, y) => soon.All(d => d.y != y || Math.Abs(d.x - x) >= 80) && !(Math.Abs(boss.y - y) < 16 && Math.Abs(x - boss.x) <= 60);
			float floorY = new float[] { 224, 288, 352 }.OrderBy(y => Math.Abs(y - p.locY)).First();
			if (!safe(spotX, spotY))
			{
				float bestCost = 10000;
				foreach (float y in new float[] { 224, 288, 352 })
					for (float x = 6200; x <= 6580; x += 10)
						if (safe(x, y) && Math.Abs(x - p.locX) + Math.Abs(y - floorY) < bestCost) { spotX = x; spotY = y; bestCost = Math.Abs(x - p.locX) + Math.Abs(y - floorY); }
			}
			// A rocket coming at the player's height, or about to leave his gun (12 px ahead of him, 22 px up): jump when it
			// would come within 16 px of the player in 12 frames (it moves .05 + t/7 px in its t-th frame).
			SpriteObject rocket = Field<SpriteObject>(((Array)Field<object>(boss, "missiles")).GetValue(0), "sprite");
			float rx = rocket.x, ry = rocket.y;
			int rt = rocket.time, wait = 0;
			if (!rocket.isActive && aimed) { rx = boss.x + 12 * bdir; ry = boss.y - 22; rt = 0; wait = 29 - bt; }
			bool rocketNear = (rocket.isActive || wait > 0) && Math.Abs(ry - (p.locY - 20)) < 25 && (rx - p.locX) * (rocket.isActive ? rocket.direction : bdir) < 0
				&& Math.Abs(rx - p.locX) - 16 < Enumerable.Range(1, Math.Max(0, 12 - wait)).Sum(i => .05f + (rt + i) / 7f);
			KeyCode move = KeyCode.None;
			bool fire = false, throwIt = false;
			int want = boss.x > p.locX ? 1 : -1;
			if (jump > 0) jump--;
			if (drop > 0) drop--;
			// He runs or skates at the player on the same floor: jump over him.
			bool rushesIn = play == "run" && Math.Abs(boss.y - p.locY) < 16 && Math.Abs(boss.x - p.locX) < 75 && (p.locX - boss.x) * bdir > 0;
			if ((rocketNear || rushesIn) && p.status == "ground" && jump == 0) jump = 16;
			// Up: jump; down: Down and jump drop through the floor.
			if (Math.Abs(p.locY - spotY) > 4 && jump == 0 && drop == 0 && p.status == "ground")
			{
				if (p.locY > spotY) jump = 20; else drop = 16;
			}
			if (Math.Abs(p.locX - spotX) > 6) move = p.locX < spotX ? KeyCode.RightArrow : KeyCode.LeftArrow;
			else if (p.playerDir != want) move = want == 1 ? KeyCode.RightArrow : KeyCode.LeftArrow;
			else { throwIt = f % 10 < 2; fire = true; }
			cHeld = FireHeld(fire, cHeld, p);
			Hold(move, jump > 2 || drop > 0 && drop < 12 ? KeyCode.V : KeyCode.None, drop > 0 ? KeyCode.DownArrow : KeyCode.None,
				throwIt ? KeyCode.Z : KeyCode.None, cHeld > 0 ? KeyCode.C : KeyCode.None);
			Host.Frame();
		}
		Hold();
		return inUntil();
	}

	/// <summary>
	/// Level 2-1 from its start: past x 6102 Randy's bounty starts and the players are set down at x 6240 on his arena's
	/// floor (y 352). Fight him by play (FightRandy): the tomahawk breaks his 1400-health shelter, then the gun and
	/// tomahawk bring his 1400 health down. His death ends the level (Enemy2's outro calls Game.StartLevelDone) and the
	/// level-complete screen follows.
	/// </summary>
	[Fact]
	public void RandyBountyFightEndsLevel2_1()
	{
		GameRun g = AtLevel(1, 0);
		Game game = g.main.game;
		Assert.Equal("2-1_misconducts", g.main.devLevelName);
		Assert.True(g.Advance(() => game.atBounty, 6000), "at " + game.player.locX);
		Assert.True(g.RunUntil(() => game.atBounty && game.player.gameStatus == "play", 1500));
		Func<EnemyRandy> randy = () => Assert.Single(game.objectArray.OfType<EnemyRandy>());
		// His shelter's health is set as his play starts.
		Assert.True(g.RunUntil(() => Field<int>(randy(), "shelterHealth") == 1400, 120));
		Assert.Equal(1400, randy().health);
		Assert.True(FightRandy(g, () => game.gameStatus == "levelDone", 12000),
			$"Randy {PlayA2(randy())} stage {Field<int>(randy(), "stageNr")} health {randy().health}, deaths {game.deaths}, player at {game.player.locX},{game.player.locY}");
		Assert.Equal(0, game.deaths);
		Assert.Equal(0, randy().health);
		Assert.True(Field<int>(randy(), "shelterHealth") <= 0);
		Assert.Equal("victory", game.player.gameStatus);
		Assert.True(g.RunUntil(() => g.MenuId == "LevelCompleteStory", 600));
	}
}
