using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>4-5 and the mech's fight (4-5a) by play.</summary>
public partial class BossTests
{
	/// <summary>
	/// 4-5 by play up to the mech's fight: from AtLevel(3, 4), run right through the level to x 8000, where ShogunIntro
	/// fades the music and screen and loads the boss part 4-5a ("No1_Suspects"). The players start at the top of the
	/// tower, in the mech's last appear area, so its intro runs (landing, talk, name and health bar) and the fight
	/// starts: returns once the players can move. About 4800 frames.
	/// </summary>
	internal static EnemyShogunMechSystem PlayToMechFight(GameRun g)
	{
		Game game = g.main.game;
		Assert.Equal("4-5_no1_suspects", g.main.devLevelName);
		Assert.True(g.Advance(() => game.gameStatus == "gotoboss", 6000), "at " + game.player.locX + " " + game.gameStatus);
		Assert.True(game.player.locX >= 8000);
		Assert.True(g.RunUntil(() => g.main.devLevelName == "4-5a_no1_suspects" && game.gameStatus == "play", 1500), g.main.devLevelName + " " + game.gameStatus);
		Assert.True(game.gameValues.GetIsBossLevel());
		EnemyShogunMechSystem mech = Assert.Single(game.objectArray.OfType<EnemyShogunMechSystem>());
		Assert.Equal(6000, mech.shogun.health);
		// The intro: the players can't move until the fight starts.
		Assert.True(g.RunUntil(() => mech.intro != null, 120));
		Assert.False(game.okMove);
		Assert.True(g.RunUntil(() => mech.intro == null && game.okMove, 1500));
		Assert.Equal("takeoff", Field<string>(mech.shogun, typeof(Enemy2), "playStatus"));
		Assert.Equal(0, game.deaths);
		return mech;
	}

	/// <summary>
	/// Good play against the mech (ShogunMech, 6000 health, hurt only while it stands on the ground), reading its state:
	/// - on the ground: stand 215 px from it (its slash reaches 196 px at the blow, frame 67 of "attack"; the saw 100 px,
	///   the jets 60 px), facing it and firing; while it saws the ground its blade's hitbox (100 px either side, 70 high)
	///   takes level shots, so fire from the top of jumps;
	/// - drone round: wait left of the middle so it lands right of it facing left, keep out of the landing blast, then
	///   run and dash under it to 215 px behind it, where the drones never come and it doesn't slash (160 px);
	/// - back-shootout: wait by the hatch that lets the next gunman out, shoot the gunmen standing (a shot from a crouch
	///   stands the player up), duck under their shots and jump the sawed-offs' low pellet (it hits a ducking player
	///   farther than ~75 px), and stand under a hatch (36 px either side of its middle) while the roof sweep runs.
	/// - pick up a dropped aug (X).
	/// Returns the frames used until its death loads 4-5b, or -1 if not within inMaxFrames.
	/// </summary>
	internal static int FightMech(GameRun g, int inMaxFrames)
	{
		Game game = g.main.game;
		int jumpWait = 0, bHeld = 0, cHeld = 0, hop = 0, xHeld = 0;
		float[] hatchMid = { 308f, 478f, 648f };
		for (int f = 0; f < inMaxFrames; f++)
		{
			if (g.main.devLevelName == "4-5b_no1_suspects") { Hold(); return f; }
			EnemyShogunMechSystem sys = game.objectArray.OfType<EnemyShogunMechSystem>().FirstOrDefault();
			Player p = game.player;
			if (sys == null || sys.shogun == null || p == null) { Hold(); Host.Frame(); continue; }
			ShogunMech m = sys.shogun;
			string ps = Field<string>(m, typeof(Enemy2), "playStatus");
			string st = Field<string>(m, typeof(Enemy2), "status");
			int t = Field<int>(m, typeof(Enemy2), "time");
			List<Enemy> foes = game.objectArray.OfType<Enemy>().Where(e => e.health > 0 && e.isActive && e.enemyStatus != "dying").ToList();

			int go = 0;
			bool fire = false, duck = false, dash = false;
			if (st == "play" && p.gameStatus == "play" && game.okMove)
			{
				float mx = m.x;
				int mdir = Field<int>(m, "dir");
				Enemy foe = foes.OrderBy(e => (e.gunVersion == "sawedoff" ? 0 : 1000) + Math.Abs(e.x - p.locX)).FirstOrDefault();
				// Enemy shots on their way: frames until they reach the player and their height then. A ducking player
				// (27 px high) lets pass what is higher; what would hit him low is jumped (a full jump keeps his feet 42 px up
				// from its 11th to its 35th frame).
				int duckShot = int.MaxValue, jumpShot = int.MaxValue;
				foreach (Bullet b in game.bulletArray)
				{
					if (b.owner != null || b.speedX == 0) continue;
					float dist = (p.locX - b.x) * Math.Sign(b.speedX) + 12;
					if (dist < 0 || Math.Abs(b.y - p.locY) > 90) continue;
					int k = (int)(dist / Math.Abs(b.speedX));
					float yAt = b.y + b.speedY * k;
					if (yAt > p.locY || yAt < p.locY - 70) continue;
					if (yAt >= p.locY - 27) jumpShot = Math.Min(jumpShot, k); else duckShot = Math.Min(duckShot, k);
				}
				float target = p.locX;
				int face = p.playerDir;
				bool ground = m.canBeHurt && ps != "waitAppear";
				bool sweep = ps == "shootout" && t >= 40 && t <= 200;
				if (m.gameStatus == "drones" && ps == "tobackdrones")
				{
					// Wait left of the middle (it lands right of it, facing left), then run on as it lands.
					target = t >= 190 ? 900 : 440;
					face = 1;
				}
				else if (ground)
				{
					int side = p.locX > mx ? 1 : -1;
					if (m.gameStatus == "drones" && ps != "takeoff") side = -mdir;
					if (m.gameStatus == "drones" && ps == "landing") target = mx - 75;
					else target = mx + 215 * side;
					if (target > 900 || target < 40) target = mx - 215 * side;
					dash = m.gameStatus == "drones" && ps == "waitdrones" && (target - p.locX) * side > 60 && p.playerDir == side;
					face = mx > p.locX ? 1 : -1;
					fire = Math.Abs(mx - p.locX) < 400;
					if (ps == "takeoff" && m.gameStatus == "shootout")
					{
						// Off to where the first hatch of the shootout lets its gunman out (right to left on odd
						// shootouts), keeping out of the jet blast.
						int h = Field<int>(m, typeof(ShogunMech), "shootOutNr") % 2 == 1 ? 2 : 0;
						target = 304 + h * 170 + (h == 2 ? -65 : 65);
						if (t >= 22 && t <= 42 && Math.Abs(mx - p.locX) < 80 && Math.Abs(mx - target) < Math.Abs(p.locX - target)) target = p.locX;
						fire = p.playerDir == face;
						face = p.playerDir;
					}
				}
				else if (sweep)
				{
					// The roof sweep spares whoever stands under a hatch.
					target = hatchMid.OrderBy(h => Math.Abs(h - p.locX)).First();
				}
				else
				{
					// Wait 65 px from where the next hatch lets its gunman out (20 px right of the hatch's left edge).
					ShogunMechHatch[] hs = Field<ShogunMechHatch[]>(m, typeof(ShogunMech), "hatch");
					int best = -1, bestT = int.MaxValue;
					for (int i = 0; i < 3; i++)
					{
						string hst = Field<string>(hs[i], typeof(ShogunMechHatch), "status");
						int left = hst == "waitopen" || hst == "open" ? 70 - Field<int>(hs[i], typeof(ShogunMechHatch), "time") : int.MaxValue;
						if (left < bestT) { bestT = left; best = i; }
					}
					target = best >= 0 ? 304 + best * 170 + (best == 2 ? -65 : 65) : 390;
				}
				bool passing = m.gameStatus == "drones" && (ps == "landing" || ps == "waitdrones" && t < 90 || ps == "tobackdrones");
				if (foe != null && !passing && (!ground || Math.Abs(foe.x - p.locX) < 350))
				{
					float fd = Math.Abs(foe.x - p.locX);
					face = foe.x > p.locX ? 1 : -1;
					fire = true;
					int away = p.locX > foe.x ? 1 : -1;
					// Out of a punch's reach (30 px).
					if (sweep) { if (fd < 35) target = p.locX + 40 * away; }
					else if (fd < 48) target = foe.x + 60 * away;
					else target = p.locX;
				}
				if (!passing && p.status == "ground")
				{
					if (jumpShot <= 40)
					{
						// Stand (a jump from a crouch would drop through the floor) and jump it 10-14 frames ahead.
						target = p.locX; face = p.playerDir;
						if (jumpShot >= 10 && jumpShot <= 14 && hop == 0) hop = 16;
					}
					else if (duckShot <= 45) { duck = true; fire = false; target = p.locX; face = p.playerDir; }
				}
				if (ground)
				{
					int reach = ps == "attack" && t <= 75 ? 210 : ps == "plow" || ps == "plowstop" ? 110 : ps == "landing" && t > 28 || ps == "takeoff" && t >= 22 && t <= 42 ? 72 : 0;
					int side = p.locX >= mx ? 1 : -1;
					if (reach > 0 && (Math.Abs(target - mx) < reach || (target - mx) * side < 0)) target = mx + reach * side;
					if ((ps == "plow" || ps == "plowstop" && t < 180) && Math.Abs(mx - p.locX) > 150 && p.status == "ground" && hop == 0 && jumpWait == 0 && !duck) { hop = 14; jumpWait = 18; }
				}
				float dx = target - p.locX;
				if (Math.Abs(dx) > 6) go = dx > 0 ? 1 : -1;
				else if (p.playerDir != face) go = face;
				// Down while still running starts a slide: duck only once the player has stopped.
				if (go != 0 || Math.Abs(p.speedX) > 0.2f || hop > 0) duck = false;
			}
			if (hop > 0) hop--;
			if (jumpWait > 0 && p.status == "ground") jumpWait--;
			cHeld = FireHeld(fire, cHeld, p, p.weaponAutomatic);
			ActionButton ab = game.actionButton;
			Pickup pk = Field<Pickup>(ab, typeof(ActionButton), "pickup");
			xHeld = pk != null && ab.buttonOn && pk.version == "aug" && xHeld == 0 ? 1 : (xHeld > 0 && xHeld < 3 ? xHeld + 1 : 0);
			bHeld = dash && bHeld == 0 && p.gameStatus == "play" && p.status == "ground" ? 1 : (bHeld > 0 && bHeld < 3 ? bHeld + 1 : 0);
			Hold(KeyCode.X, xHeld > 0);
			Hold(KeyCode.B, bHeld > 0);
			Hold(KeyCode.V, hop > 0);
			Hold(KeyCode.C, cHeld > 0);
			Hold(KeyCode.DownArrow, duck);
			Hold(KeyCode.RightArrow, go == 1); Hold(KeyCode.LeftArrow, go == -1);
			Host.Frame();
		}
		Hold();
		return -1;
	}
}
