using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>2-3 by play: the garbage vehicle, its m2, and Murdoch's bounty (EnemyMurdoch).</summary>
public partial class BossTests
{
	/// <summary>The arena's floors: the ground (368) and the platform (304) span x 5254-5998, his top (240) x 5398-5838.
	/// Down and jump drop through a platform; a full jump (V held 22 frames) goes up one floor, a hop (V held 6 frames)
	/// rises 48 px, short of the floor above.</summary>
	static float MurdochFloor(float inY) => inY < 272 ? 240 : inY > 336 ? 368 : 304;
	static float MurdochFloorLo(float inF) => inF == 240 ? 5406 : 5262;
	static float MurdochFloorHi(float inF) => inF == 240 ? 5830 : 5990;
	static bool MurdochFloorAt(float inF, float inX) => inX >= MurdochFloorLo(inF) && inX <= MurdochFloorHi(inF);

	/// <summary>Frames until an enemy bullet in flight reaches a player standing at inX on floor inF (the player is hurt
	/// by a bullet between 37 px above the feet and the feet), -1 if none does within inHorizon frames.</summary>
	static int MurdochBulletComing(Game game, float inX, float inF, int inHorizon) => MurdochBulletComing(game, inX, inF, inF, inHorizon);

	/// <summary>The same for a player passing between floors inTopF and inF.</summary>
	static int MurdochBulletComing(Game game, float inX, float inTopF, float inF, int inHorizon)
	{
		int first = -1;
		foreach (Bullet b in game.bulletArray)
		{
			if (b.owner != null) continue;
			float rel = inX - b.x;
			float t = Math.Abs(rel) < 14 ? 0 : rel * b.speedX <= 0 ? -1 : (Math.Abs(rel) - 14) / Math.Abs(b.speedX);
			if (t < 0 || t > inHorizon) continue;
			float by = b.y + b.speedY * t;
			if (by >= inTopF - 44 && by <= inF + 4 && (first < 0 || t < first)) first = (int)t;
		}
		return first;
	}

	/// <summary>
	/// Good play against Murdoch, reading his state each frame. His rifle fires level from his own floor (27 px above his
	/// feet) the way he faces, so a player on another floor, or behind him, is out of it; the player reads the bullets
	/// in flight too and never stays, steps, jumps or drops into one's way (up or down out of it when one comes).
	/// - stage 0 (jumps between his 15 points, takes cover, bursts): he only sees a player on his floor within 300 px;
	///   stand on his floor (or the one his jump lands on) 305-355 px off, or hop-fire from the floor below where his floor
	///   is too short; face him and fire. From getting ready to shoot (waitshoot, shoot, thumper) to the end of the burst
	///   be on another floor, within 380 px (his spread can't reach it there).
	/// - stage 1 (below 60%: runs his floors firing ahead): while he runs away from the player, follow on his floor
	///   120-260 px behind (within 100 px he stops and turns to shoot) and shoot his back, or hop-fire from the floor
	///   below; while he faces the player, jumps at the player's floor or turns, be on another floor. His grenade volley
	///   (spray) and its grenades still in the air: see the spray branch.
	/// Never within 60 px of him on his floor (his kick). The tomahawk (Z) is thrown whenever it is ready and he is in
	/// its reach.
	/// </summary>
	static bool FightMurdoch(GameRun g, Func<bool> inUntil, int inMaxFrames)
	{
		Game game = g.main.game;
		int jump = 0, drop = 0, hop = 0, cHeld = 0, zHeld = 0;
		for (int f = 0; f < inMaxFrames && !inUntil(); f++)
		{
			Player p = game.player;
			// A death restarts the fight with a new Murdoch.
			EnemyMurdoch m = game.objectArray.OfType<EnemyMurdoch>().FirstOrDefault();
			KeyCode move = KeyCode.None;
			bool fire = false;
			if (jump > 0) jump--;
			if (drop > 0) drop--;
			if (hop > 0) hop--;
			if (m != null && p.gameStatus == "play" && Field<string>(m, typeof(Enemy2), "status") == "play")
			{
				int stage = Field<int>(m, "stageNr"), mdir = Field<int>(m, typeof(Enemy2), "dir"), mt = Field<int>(m, typeof(Enemy2), "time");
				string play = Field<string>(m, typeof(Enemy2), "playStatus");
				// His floor, or the floor his jump lands on.
				float mF = MurdochFloor(play == "jump" ? Field<float>(m, typeof(Enemy2), "toY")
					: play == "jumpgap" ? m.y + Field<float>(m, typeof(Enemy2), "speedY") * Math.Max(0, 40 - mt) : m.y);
				float pF = MurdochFloor(p.locY);
				int to = m.x > p.locX ? 1 : -1;
				KeyCode toHim = to > 0 ? KeyCode.RightArrow : KeyCode.LeftArrow;
				bool facesMe = mdir == -to;
				// When his floor is no place for the player: stage 0 from getting ready to shoot to the end of the burst,
				// stage 1 while he faces the player (but in a volley), turns, stops or kicks.
				bool danger = stage == 0 ? play == "waitshoot" || play == "thumper" || play == "closeattack" || play == "shoot" && mt <= Field<int>(m, "shootLength") + 4
					: facesMe && play != "spray" || play == "turn" || play == "stop" || play == "stopshoot" || play == "closeattack";
				// The floor and the x range the player wants, and whether he is shot from the top of a hop.
				float wantF, lo, hi;
				bool hopFire = false;
				if (stage == 0)
				{
					if (danger)
					{
						// Another floor, near enough that his level burst can't sink or rise to it.
						wantF = pF != mF ? pF : mF == 368 ? 304 : 368;
						lo = m.x - 380; hi = m.x + 380;
					}
					else
					{
						// Out of his sight on his floor, on the side nearer the player, or hop-fire from below.
						float side = m.x + (p.locX < m.x ? -330 : 330), other = m.x + (p.locX < m.x ? 330 : -330);
						if (!MurdochFloorAt(mF, side)) side = other;
						if (MurdochFloorAt(mF, side)) { wantF = mF; lo = side - 25; hi = side + 25; }
						else if (mF < 368) { wantF = mF + 64; hopFire = true; lo = m.x - 200; hi = m.x + 200; if (Math.Abs(m.x - p.locX) < 80) { lo = hi = m.x - 120 * to; } }
						else { wantF = mF; lo = m.x - 400; hi = m.x + 400; }
					}
				}
				else if (play == "spray")
				{
					// His nine grenades fly from 14 px ahead of him to 150-565 px ahead on all three floors; their paths
					// leave the ground 215-265 px ahead of him clear while he is on a floor above it. From there or
					// farther the player goes to that gap (or 610 px and more ahead, where the floors allow); from
					// nearer, behind him: on his floor 40-110 px behind, or on another floor behind him (hop-firing from
					// below), travelling under him on the ground (over him on the platform when he is on the ground).
					float xRel = (p.locX - m.x) * mdir, far = m.x + 610 * mdir;
					float a = m.x - 40 * mdir, b = m.x - 110 * mdir;
					lo = Math.Min(a, b); hi = Math.Max(a, b);
					if (xRel > (mF == 368 ? 120 : 450) && MurdochFloorAt(368, far))
					{
						wantF = pF; lo = Math.Min(far, m.x + 900 * mdir); hi = Math.Max(far, m.x + 900 * mdir);
					}
					else if (mF < 368 && xRel > 100)
					{
						wantF = 368; a = m.x + 215 * mdir; b = m.x + 265 * mdir; lo = Math.Min(a, b); hi = Math.Max(a, b);
					}
					else if (xRel > (pF == mF ? -35 : 0)) wantF = mF == 368 ? 304 : 368;
					else if (mF == 368) wantF = 368;
					else if (mF == 304) { wantF = pF == 304 ? 304 : 368; hopFire = pF == 368; a = m.x - 24 * mdir; b = m.x - 70 * mdir; if (pF == 368) { lo = Math.Min(a, b); hi = Math.Max(a, b); } }
					else { wantF = 304; hopFire = true; a = m.x - 24 * mdir; b = m.x - 70 * mdir; lo = Math.Min(a, b); hi = Math.Max(a, b); }
				}
				else if (!facesMe && (play == "run" || play == "jumpgap"))
				{
					// He runs away: follow on his floor more than 100 px behind.
					float a = m.x - 120 * mdir, b = m.x - 260 * mdir;
					lo = Math.Min(a, b); hi = Math.Max(a, b);
					if (MurdochFloorAt(mF, m.x - 130 * mdir)) wantF = mF;
					else { wantF = mF < 368 ? mF + 64 : mF; hopFire = mF < 368; }
				}
				else
				{
					// He faces the player, turns or stops: another floor, out of his way.
					wantF = pF != mF ? pF : mF == 368 ? 304 : 368;
					lo = p.locX - 1; hi = p.locX + 1;
					if (Math.Abs(m.x - p.locX) < 60) { lo = hi = m.x - 90 * to; }
				}
				lo = Math.Max(lo, MurdochFloorLo(wantF)); hi = Math.Min(hi, MurdochFloorHi(wantF));
				if (lo > hi) lo = hi = (lo + hi) / 2;
				bool canFire = pF == mF && (stage == 0 || !facesMe || play == "spray");
				float line = -Field<Vector3>(p.avatar, "topPos").y + 12;
				bool inBox = line > m.y - 38 && line < m.y - 4;
				// His grenades still in the air after a volley: the player stays where the volley left him.
				bool grenades = ((Array)Field<object>(m, "thumpers")).Cast<object>().Any(t => (bool)t.GetType().GetField("isActive").GetValue(t));
				if (grenades && play != "spray") { lo = hi = p.locX; wantF = pF; hopFire = false; }
				if (hop > 0)
				{
					// In a hop: face him and fire at the top.
					if (p.playerDir != to) move = toHim;
					fire = inBox;
				}
				else if (jump == 0 && drop == 0 && p.status == "ground")
				{
					// A floor the player may go to: no bullet reaching it within a second, not his floor in danger or
					// within his kick; on the way up or down no bullet crossing the player's path.
					Func<float, bool> floorOk = F => F >= 240 && F <= 368 && MurdochBulletComing(game, p.locX, F, 60) < 0
						&& !(F == mF && (danger || Math.Abs(m.x - p.locX) < 70 && play != "jump"));
					bool upOk = pF > 240 && MurdochFloorAt(pF - 64, p.locX) && floorOk(pF - 64) && MurdochBulletComing(game, p.locX, pF - 64, pF, 24) < 0;
					bool downOk = pF < 368 && floorOk(pF + 64) && MurdochBulletComing(game, p.locX, pF, pF + 64, 24) < 0;
					int coming = MurdochBulletComing(game, p.locX, pF, 24);
					// Within his kick on his floor: up or down out of it too.
					if (pF == mF && Math.Abs(m.x - p.locX) < 60 && play != "jump" && play != "jumpgap") coming = 0;
					if (coming >= 0)
					{
						// A bullet is coming along the player's floor: up or down out of it.
						bool upEsc = pF > 240 && MurdochFloorAt(pF - 64, p.locX) && floorOk(pF - 64), downEsc = pF < 368 && floorOk(pF + 64);
						if (upEsc) jump = 24; else if (downEsc) drop = 20;
						else if (p.locX < lo - 2 || p.locX > hi + 2) move = (p.locX < lo ? lo : hi) > p.locX ? KeyCode.RightArrow : KeyCode.LeftArrow;
					}
					else if (pF != wantF && (wantF < pF ? upOk : downOk))
					{
						if (wantF < pF) jump = 24; else drop = 20;
					}
					else if (p.locX < lo - 2 || p.locX > hi + 2)
					{
						float goal = p.locX < lo ? lo : hi;
						move = goal > p.locX ? KeyCode.RightArrow : KeyCode.LeftArrow;
						fire = canFire && (goal > p.locX ? 1 : -1) == to && p.playerDir == to;
					}
					else if (p.playerDir != to) move = toHim;
					else if (hopFire && pF == mF + 64 && MurdochBulletComing(game, p.locX, pF - 48, 30) < 0) hop = 40;
					else fire = canFire;
				}
				// The tomahawk homes on him from the player's floor or a little below: thrown when ready.
				bool throwOk = p.playerDir == to && Math.Abs(m.x - p.locX) < 270 && p.locY < m.y + 60 && p.locY > m.y - 40 && (canFire || hop > 0);
				zHeld = throwOk && zHeld == 0 && Field<int>(p, "throwCoolDownTime") <= 4 && p.throwing == 0 ? 1 : zHeld > 0 && zHeld < 3 ? zHeld + 1 : 0;
			}
			else zHeld = 0;
			cHeld = FireHeld(fire, cHeld, p, p.weaponAutomatic);
			Hold(move, cHeld > 0 ? KeyCode.C : KeyCode.None, zHeld > 0 ? KeyCode.Z : KeyCode.None,
				jump > 2 || hop > 40 - HopHold ? KeyCode.V : KeyCode.None,
				drop > 0 ? KeyCode.DownArrow : KeyCode.None, drop > 0 && drop < 14 ? KeyCode.V : KeyCode.None);
			Host.Frame();
		}
		Hold();
		return inUntil();
	}

	const int HopHold = 6;

	/// <summary>
	/// 2-3 from its start, as a player plays it: down to the walk floor (y 352), run right firing; past x 2260 the garbage
	/// vehicle's cutscene starts and it holds the way at x 3152 until it is killed: face it and fire (it hovers 150 px
	/// ahead, turns away for its barrel sweeps). Its wreck drops an m2 (24 rounds): go down to it and pick it up (X).
	/// Run on without firing to Murdoch's arena (x 5158): his intro sets the player down at x 5366 on the ground (y 368),
	/// and the fight by FightMurdoch ends with his death, whose outro (Enemy2.DoDying) calls Game.StartLevelDone.
	/// </summary>
	[Fact]
	public void MurdochBountyFightEndsLevel2_3()
	{
		GameRun g = AtLevel(1, 2);
		Game game = g.main.game;
		Player p = game.player;
		Assert.Equal("2-3_misconducts", g.main.devLevelName);
		DropTo(g, 300);
		int cHeld = 0, f = 0;
		EnemyGarbageVehicle vehicle = null;
		for (; f < 7000; f++)
		{
			vehicle = game.objectArray.OfType<EnemyGarbageVehicle>().FirstOrDefault() ?? vehicle;
			if (vehicle != null && !game.objectArray.Contains(vehicle)) break;
			string vs = vehicle == null ? "waitPlayer" : Field<string>(vehicle, "playStatus");
			KeyCode move = KeyCode.None;
			if (vs == "waitPlayer") move = KeyCode.RightArrow;
			else if (vs != "intro" && p.playerDir != (vehicle.x > p.locX ? 1 : -1)) move = vehicle.x > p.locX ? KeyCode.RightArrow : KeyCode.LeftArrow;
			cHeld = FireHeld(true, cHeld, p);
			Hold(move, cHeld > 0 ? KeyCode.C : KeyCode.None);
			Host.Frame();
		}
		Hold();
		Assert.True(vehicle != null && !game.objectArray.Contains(vehicle), "vehicle " + vehicle?.health + " at " + p.locX);
		Assert.Equal(0, vehicle.health);
		// Its m2: down to where it lies and X.
		Pickup m2 = null;
		Assert.True(g.RunUntil(() => (m2 = game.objectArray.OfType<Pickup>().FirstOrDefault(o => o.version == "m2")) != null, 300));
		g.RunUntil(() => false, 60);
		int drop = 0, xHeld = 0;
		for (int i = 0; i < 1500 && p.weaponAmmo <= 0; i++)
		{
			ActionButton ab = game.actionButton;
			Pickup pk = Field<Pickup>(ab, typeof(ActionButton), "pickup");
			xHeld = pk == m2 && ab.buttonOn && xHeld == 0 ? 1 : (xHeld > 0 && xHeld < 3 ? xHeld + 1 : 0);
			if (drop > 0) drop--;
			else if (m2.y > p.locY + 8 && p.status == "ground") drop = 20;
			KeyCode move = Math.Abs(m2.x - p.locX) < 4 || drop > 0 ? KeyCode.None : m2.x > p.locX ? KeyCode.RightArrow : KeyCode.LeftArrow;
			Hold(move, drop > 0 ? KeyCode.DownArrow : KeyCode.None, drop > 0 && drop < 14 ? KeyCode.V : KeyCode.None, xHeld > 0 ? KeyCode.X : KeyCode.None);
			Host.Frame();
		}
		Hold();
		Host.Frame();
		Assert.Equal(24, p.weaponAmmo);
		// On to Murdoch's arena, firing only at a foe close on the player's floor.
		EnemyMurdoch boss = null;
		for (int i = 0; i < 3000 && (boss == null || Field<string>(boss, typeof(Enemy2), "status") == "waitEntrance"); i++)
		{
			boss = game.objectArray.OfType<EnemyMurdoch>().FirstOrDefault();
			cHeld = FireHeld(game.objectArray.OfType<Enemy>().Any(e => e.health > 0 && Math.Abs(e.y - p.locY) < 40 && Math.Abs(e.x - p.locX) < 250), cHeld, p);
			Hold(KeyCode.RightArrow, cHeld > 0 ? KeyCode.C : KeyCode.None);
			Host.Frame();
		}
		Hold();
		Assert.True(boss != null, $"at {p.locX},{p.locY} {p.status}/{p.gameStatus} {game.gameStatus} m2 {m2.x},{m2.y} ammo {p.weaponAmmo}");
		Assert.True(g.RunUntil(() => Field<string>(boss, typeof(Enemy2), "status") == "play", 1500));
		Assert.True(game.atBounty);
		Assert.Equal(368, (int)p.locY);
		Assert.Equal(1900, boss.health);
		int start = Time.frameCount;
		bool won = FightMurdoch(g, () => game.gameStatus == "levelDone", 12000);
		boss = game.objectArray.OfType<EnemyMurdoch>().FirstOrDefault() ?? boss;
		Assert.True(won, $"Murdoch health {boss.health}, deaths {game.deaths}, after {Time.frameCount - start} frames");
		Assert.Equal(0, boss.health);
		Assert.Equal("victory", p.gameStatus);
		Assert.True(g.RunUntil(() => g.MenuId == "LevelCompleteStory", 600));
	}
}
