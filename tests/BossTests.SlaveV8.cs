using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>SlaveV8, the bounty of 3-3, by play.</summary>
public partial class BossTests
{
	/// <summary>
	/// 3-3 from its start: the run right climbs the arena's left wall (x 7536-7600) and the bounty starts past it. The
	/// chariot (2000 health) is towed 120 px behind the V8 car, which takes no hurt; they drive through the arena on the
	/// lanes y 288, 352 and 416 and out into a tunnel at either end, coming back on the next lane (352, 416, 352, 288).
	/// The player keeps off the car's lane, under it, at the end opposite the one it comes back in at. When the car's
	/// tunnel count has run out it turns in the open: it stops about 120 px inside x 7780-8010, the chariot swings round to
	/// the far side of it, and the car sets off again from standstill. For that pass the player waits on the car's lane
	/// at that far end, faces the chariot and fires, and throws the tomahawk when it is in reach. Below 90% health the
	/// chariot calls in cars from either end, announced by warning lamps over their lanes: the player keeps to a lane
	/// without cars coming at him or a lamp lit, changes lane only when the next one is free, and jumps a car (or a shot)
	/// that comes along his lane. The chariot's death ends the level (Enemy2.DoDying calls Game.StartLevelDone).
	/// </summary>
	[Fact]
	public void SlaveV8BountyFightEndsLevel3_3()
	{
		GameRun g = AtLevel(2, 2);
		Game game = g.main.game;
		Assert.Equal("3-3_heatseekers", g.main.devLevelName);
		for (int i = 0; i < 12 && !game.atBounty; i++) { g.Advance(() => game.atBounty, 800); g.RunUntil(() => false, 2); }
		Assert.True(game.atBounty, "at " + game.player.locX + "," + game.player.locY);
		EnemyChariot boss = Assert.Single(game.objectArray.OfType<EnemyChariot>());
		Assert.Equal(2000, boss.health);
		Assert.True(g.RunUntil(() => Field<string>(boss, typeof(Enemy2), "status") == "play", 1500));
		int frames = FightSlaveV8(g, () => game.gameStatus == "levelDone", 25000);
		boss = game.objectArray.OfType<EnemyChariot>().FirstOrDefault() ?? boss;
		Assert.True(game.gameStatus == "levelDone", $"chariot health {boss.health}, deaths {game.deaths}, after {frames} frames");
		Assert.Equal(0, boss.health);
		Assert.Equal("victory", game.player.gameStatus);
		Assert.True(g.RunUntil(() => g.MenuId == "LevelCompleteStory", 600));
	}

	/// <summary>The SlaveV8 fight by play (see SlaveV8BountyFightEndsLevel3_3) until inUntil; returns the frames played.</summary>
	static int FightSlaveV8(GameRun g, Func<bool> inUntil, int inMaxFrames)
	{
		Game game = g.main.game;
		int f = 0, cHeld = 0, jumpK = -1, jumpLen = 0, drop = 0;
		float floorY = 288, turnEnd = 0;
		EnemyChariot lastChariot = null;
		var lastX = new Dictionary<GeneralObject, float>();
		for (; f < inMaxFrames && !inUntil(); f++)
		{
			Player p = game.player;
			EnemyChariot c = game.objectArray.OfType<EnemyChariot>().FirstOrDefault();
			EnemySlaveV8 v = game.objectArray.OfType<EnemySlaveV8>().FirstOrDefault();
			// A death restarts the fight with a new chariot and car.
			if (c != lastChariot) { turnEnd = 0; lastChariot = c; }
			var foes = new List<GeneralObject>();
			if (c != null) foes.Add(c);
			if (v != null) foes.Add(v);
			foes.AddRange(game.objectArray.OfType<EnemyArenaGrasshopper>().Where(o => o.isOK && o.health > 0));
			var speed = foes.ToDictionary(o => o, o => lastX.TryGetValue(o, out float lx) ? o.x - lx : 0);
			lastX.Clear();
			foreach (GeneralObject o in foes) lastX[o] = o.x;
			if (p.gameStatus != "play" || c == null || v == null) { Hold(); cHeld = 0; jumpK = -1; drop = 0; Host.Frame(); continue; }
			bool ground = p.status == "ground";
			if (ground) { floorY = p.locY; if (jumpK > 3) jumpK = -1; }
			if (drop > 0)
			{
				// Down and jump drop through the lane's floor.
				drop--;
				Hold(drop > 0 ? new[] { KeyCode.DownArrow, drop < 12 ? KeyCode.V : KeyCode.None } : new KeyCode[0]);
				Host.Frame();
				continue;
			}
			Func<GeneralObject, float, bool> onLane = (o, ly) => Math.Abs(o.y - ly) < 8;
			Func<GeneralObject, bool> coming = o => Math.Sign(p.locX - o.x) == Math.Sign(speed[o]) && speed[o] != 0;
			// No foe on the lane within 50 px of the player in the next 40 frames.
			Func<float, bool> clearLane = ly => foes.All(o => !onLane(o, ly) || Enumerable.Range(0, 40).All(t => Math.Abs(o.x + speed[o] * t - p.locX) > 50));
			int[] lamps = Field<int[]>(c, "lampTimes");
			Func<float, bool> lampOn = ly => lamps[(int)(ly - 288) / 64 * 2] >= 0 || lamps[(int)(ly - 288) / 64 * 2 + 1] >= 0;
			Func<float, bool> laneSafe = ly => !foes.Any(o => o is EnemyArenaGrasshopper && onLane(o, ly) && coming(o) && Math.Abs(o.x - p.locX) < 400) && !lampOn(ly);
			bool inArena = c.x > 7610 && c.x < 8170;
			bool carOut = v.x < 7600 || v.x > 8176;
			// A turn in the open to come: the player waits on the car's lane at the end opposite the one it comes in at
			// (80 px beyond where the chariot swings to), until the chariot has left again.
			if (carOut && Field<int>(v, "tunnels") <= 0) turnEnd = v.x > 7890 ? 7690 : 8100;
			if (turnEnd != 0 && carOut && Field<int>(v, "tunnels") > 0 && !inArena) turnEnd = 0;
			float wantY, wantX;
			if (turnEnd != 0) { wantY = v.y; wantX = turnEnd; }
			else
			{
				// Off the car's lane, under it by choice; at the end away from the car's side.
				float under = v.y == 288 ? 352 : v.y == 352 ? 416 : 352;
				wantY = new[] { under, 288f, 352f, 416f }.Where(ly => ly != v.y).FirstOrDefault(laneSafe);
				if (wantY == 0) wantY = floorY != v.y ? floorY : under;
				wantX = carOut ? (v.x > 7890 ? 7690 : 8100) : p.locX;
			}
			// Frames until a foe coming along the lane reaches the player's box (its front 18 px ahead of it).
			Func<GeneralObject, float> reach = o => (Math.Abs(o.x + Math.Sign(speed[o]) * 18 - p.locX) - 24) / (Math.Abs(speed[o] - p.speedX) + 0.1f);
			GeneralObject hopper = foes.Where(o => o is EnemyArenaGrasshopper && onLane(o, floorY) && coming(o)).OrderBy(o => Math.Abs(o.x - p.locX)).FirstOrDefault();
			bool hop = false;
			// Down or up through a lane only when the next one is free near the player, and not with a car about to reach him.
			float next = floorY + Math.Sign(wantY - floorY) * 64;
			if (ground && jumpK < 0 && Math.Abs(wantY - floorY) > 20 && clearLane(next) && !lampOn(next) && (hopper == null || reach(hopper) > 30))
			{
				if (wantY > floorY) { drop = 14; Host.Frame(); continue; }
				if (clearLane(floorY - 64)) { hop = true; jumpLen = 12; }
			}
			// A hop up is let go early, back to the floor, when the lane above stops being free.
			if (jumpLen == 12 && jumpK >= 0 && jumpK < 8 && !(clearLane(floorY - 64) && !lampOn(floorY - 64))) jumpLen = jumpK;
			// A car coming along the lane is jumped (8 frames held: 53 px high, back onto the same floor) so that the player
			// is over its 25 px when it reaches him; a shot at his height too.
			bool jumpIt = hopper != null && reach(hopper) < 9
				|| game.bulletArray.Any(b => b.owner == null && b.y > floorY - 40 && b.y < floorY && Math.Sign(p.locX - b.x) == Math.Sign(b.speedX) && Math.Abs(b.x - p.locX) < 60);
			if (!hop && ground && jumpK < 0 && jumpIt) { hop = true; jumpLen = 8; }
			if (hop && jumpK < 0 && ground) jumpK = 0;
			if (jumpK >= 0) jumpK++;
			int go = 0, want = c.x > p.locX ? 1 : -1;
			if (Math.Abs(wantX - p.locX) > 12) go = wantX > p.locX ? 1 : -1;
			// No running at a car on the lane: it is waited for and jumped.
			if (hopper != null && Math.Abs(hopper.x - p.locX) < 200 && go == Math.Sign(hopper.x - p.locX)) go = 0;
			// The chariot on the player's lane in the arena: faced and fired at; the tomahawk (100 a hit) thrown when the car
			// is not between them and the chariot is within its 280 px.
			bool level = onLane(c, floorY) && inArena;
			bool shielded = Math.Abs(v.y - c.y) < 4 && Math.Sign(v.x - p.locX) == Math.Sign(c.x - p.locX) && Math.Abs(v.x - p.locX) < Math.Abs(c.x - p.locX);
			if (p.playerDir != want && go == 0 && level) go = want;
			bool fire = p.playerDir == want && level;
			cHeld = FireHeld(fire, cHeld, p);
			Hold(KeyCode.C, cHeld > 0);
			Hold(KeyCode.Z, fire && !shielded && Math.Abs(c.x - p.locX) < 270 && f % 4 == 0);
			Hold(KeyCode.V, jumpK > 0 && jumpK <= jumpLen);
			Hold(KeyCode.RightArrow, go == 1); Hold(KeyCode.LeftArrow, go == -1);
			Host.Frame();
		}
		Hold();
		return f;
	}
}
