using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Teddy, the bounty of level 2-4, by play.</summary>
public partial class BossTests
{
	static string PlayA2(object inBoss) => Field<string>(inBoss, "playStatus");

	/// <summary>
	/// Good play against Teddy (EnemyTeddy) on his arena: the floor at y 352, side platforms at 288 (x 7008-7072 and
	/// 7168-7232) and the middle one at 256 (x 7088-7152).
	/// While he sits on the phone (his three turret waves, the backup call, his walk out of the door) the turrets
	/// (EnemyTurret) are the foe, and the gunmen his backup call lets out of the level's object file: face the lowest turret from the floor it
	/// fires along and fire as soon as the gun is ready; a floor is left for one it misses while a turret on its line
	/// fires within 30 frames or a shot in the air still comes at the player at that height.
	/// In his own fight: face him, fire and throw. He shoots only at a player on his floor, after a 35-frame aim:
	/// jump so as to be high in the air when his pellets (6 px a frame) arrive. He kicks a player within 30 px: jump
	/// over him as he comes in, and away from where he lands. While he reloads or waits on a platform above, jump and
	/// fire up at him. A turret that comes back on the player's floor line is shot when he is not in reach, and
	/// ducked under while it fires.
	/// </summary>
	static bool FightTeddy(GameRun g, Func<bool> inUntil, int inMaxFrames)
	{
		Game game = g.main.game;
		int jump = 0, drop = 0, cHeld = 0;
		float groundY = 352;
		KeyCode jumpDir = KeyCode.None;
		for (int f = 0; f < inMaxFrames && !inUntil(); f++)
		{
			Player p = game.player;
			EnemyTeddy boss = game.objectArray.OfType<EnemyTeddy>().First();
			if (p.gameStatus != "play") { Hold(); jump = drop = 0; Host.Frame(); continue; }
			string bossPlay = PlayA2(boss);
			List<EnemyTurret> live = Field<List<EnemyTurret>>(boss, "turrets").Skip(Field<int>(boss, "activeTurret"))
				.Where(t => Field<Easing>(t, "yEase") != null && t.IsAlive() && t.health > 0).ToList();
			List<Bullet> shots = game.bulletArray.Where(b => b.owner == null && b.damage > 0 && (p.locX - b.x) * b.speedX > -12).ToList();
			Func<float, bool> shotAt = y => live.Any(t => PlayA2(t) == "turretLoad" && Field<int>(t, "time") > 30 && t.y - 16 > y - 40 && t.y - 10 < y)
				|| shots.Any(b => b.y > y - 40 && b.y < y + 2);
			KeyCode move = KeyCode.None;
			bool fire = false, duck = false, throwIt = false;
			if (jump > 0) jump--;
			if (drop > 0) drop--;
			List<Enemy> foes = Foes(game).ToList();
			if (bossPlay == "backup" && foes.Count > 0)
			{
				// His backup (gunmen on the floor, who fire only at a player within 20 px of their height): fight them on
				// the floor, facing the nearest and firing, kept out of a punch's reach (40 px); a shot (at 30 px up,
				// 10 px a frame) is ducked under (27 px high) in its last 8 frames to the player.
				Enemy foe = foes.OrderBy(e => Math.Abs(e.x - p.locX)).First();
				int want = foe.x > p.locX ? 1 : -1;
				bool shotNear = shots.Any(b => b.speedX != 0 && Math.Abs(b.y - (p.locY - 30)) < 12 && (p.locX - b.x) * Math.Sign(b.speedX) < 80);
				if (p.locY < 340 && p.status == "ground" && drop == 0) drop = 16;
				if (Math.Abs(foe.x - p.locX) < 50 && p.locX - want * 30 > 6930 && p.locX - want * 30 < 7290) move = want == 1 ? KeyCode.LeftArrow : KeyCode.RightArrow;
				else if (shotNear && p.status == "ground" && Math.Abs(p.speedX) < 0.2f) duck = true;
				else if (p.playerDir != want) move = want == 1 ? KeyCode.RightArrow : KeyCode.LeftArrow;
				else fire = true;
			}
			else if (bossPlay == "turrets" || bossPlay == "backup" || bossPlay == "intro2")
			{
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
				if (shotAt(spotY))
				{
					float other = new float[] { 352, 288, 256 }.Where(y => !shotAt(y)).OrderBy(y => y == 256 ? 1000 : Math.Abs(y - p.locY)).FirstOrDefault();
					if (other != 0) { spotY = other; spotX = spotY == 256 ? 7120 : side; }
				}
				// Up: jump from under the platform; down: Down and jump drop through it.
				if (Math.Abs(p.locY - spotY) > 4 && jump == 0 && drop == 0 && p.status == "ground" && (spotY > p.locY || Math.Abs(p.locX - spotX) < 24))
				{
					if (p.locY > spotY) jump = 20; else drop = 16;
				}
				if (Math.Abs(p.locX - spotX) > 6) move = p.locX < spotX ? KeyCode.RightArrow : KeyCode.LeftArrow;
				else if (p.playerDir != want) move = want == 1 ? KeyCode.RightArrow : KeyCode.LeftArrow;
				else fire = target != null;
			}
			else
			{
				int bt = Field<int>(boss, typeof(Enemy2), "time");
				float by = bossPlay == "jump" ? Field<float>(boss, "toY") : boss.y;
				if (p.status == "ground") groundY = p.locY;
				bool level = Math.Abs(by - groundY) < 20;
				float dx = boss.x - p.locX;
				int want = dx > 0 ? 1 : -1;
				EnemyTurret turret = live.Where(t => !t.IsMoving() && t.y >= groundY - 25 && t.y <= groundY + 3).OrderBy(t => Math.Abs(t.x - p.locX)).FirstOrDefault();
				bool turretFires = live.Any(t => t.y >= groundY - 30 && t.y <= groundY - 10 && (PlayA2(t) == "turretLoad" && Field<int>(t, "time") > 45 || PlayA2(t) == "turretIdle" && Field<int>(t, "time") < 30));
				if (turret != null && !(level && Math.Abs(dx) < 170)) want = turret.x > p.locX ? 1 : -1;
				bool turretSoon = live.Any(t => t.y >= groundY - 30 && t.y <= groundY - 10 && PlayA2(t) == "turretLoad");
				float toX = bossPlay == "jump" ? Field<float>(boss, "toX") : boss.x;
				int bdir = Field<int>(boss, "dir");
				bool coming = bossPlay == "run" && bdir * dx < 0 || bossPlay == "idle" || bossPlay == "turn";
				if (jump == 0 && drop == 0 && p.status == "ground")
				{
					// His blast: be 16 frames into a jump when the pellets (from 25 px ahead of him) reach the player.
					int lead = 35 + (int)((Math.Abs(dx) - 25) / 6) - 16;
					if (level && bossPlay == "shoot" && bt >= Math.Min(lead, 34) && bt < 35 && Math.Abs(dx) < 175 && Field<int>(boss, "ammo") > 0) { jump = 22; jumpDir = KeyCode.None; }
					// His kick: jump over him as he comes in, and away from where he lands next to the player.
					else if (level && coming && Math.Abs(dx) < 75 || bossPlay == "jump" && bt >= 38 && level && Math.Abs(toX - p.locX) < 50)
					{
						jump = 30;
						int over = bossPlay == "jump" ? (toX > p.locX ? -1 : 1) : want;
						if (p.locX < 6985) over = 1; else if (p.locX > 7255) over = -1;
						jumpDir = over == 1 ? KeyCode.RightArrow : KeyCode.LeftArrow;
					}
					// Up on a platform, reloading or waiting: jump and fire up at him.
					else if (!level && by < groundY - 20 && (bossPlay == "reload" || bossPlay == "idle" && bt < 50) && Math.Abs(dx) < 150 && Math.Abs(dx) > 45 && !turretSoon && turret == null) { jump = 22; jumpDir = KeyCode.None; }
					else if (groundY < 340 && !level && Math.Abs(p.locX - boss.x) > 20) drop = 16;
				}
				if (p.status == "ground" && jump == 0) jumpDir = KeyCode.None;
				if (jumpDir != KeyCode.None) move = jumpDir;
				else if (drop == 0 && p.status == "ground" && turretFires) duck = true;
				if (move == KeyCode.None && p.playerDir != want && (jump == 0 || p.status == "ground")) move = want == 1 ? KeyCode.RightArrow : KeyCode.LeftArrow;
				if (p.playerDir == want) { fire = true; throwIt = f % 16 < 2; }
			}
			cHeld = FireHeld(fire, cHeld, p);
			Hold(move, jump > 2 || drop > 0 && drop < 12 ? KeyCode.V : KeyCode.None, drop > 0 || duck ? KeyCode.DownArrow : KeyCode.None,
				cHeld > 0 ? KeyCode.C : KeyCode.None, throwIt ? KeyCode.Z : KeyCode.None);
			Host.Frame();
		}
		Hold();
		return inUntil();
	}

	/// <summary>
	/// Level 2-4 from its start: past x 6868 Teddy's bounty starts and the players are set down near x 7040 on his
	/// arena's floor (y 352). His three turret waves (2, 4 and 8) are beaten; his backup call (SetBountyHurt("bounty",
	/// 0.1)) lets out the level's three gunmen with bountyid "bounty" and bountyhurt 10, beside the walls (x 6936 and
	/// 7280), and he waits until none is left in his rect (x 6900-7900): they are shot down; then he comes out of his door and is fought by play (FightTeddy) with the turrets that come back as his health drops. His
	/// death ends the level (Enemy2's outro calls Game.StartLevelDone) and the level-complete screen follows.
	/// </summary>
	[Fact]
	public void TeddyBountyFightEndsLevel2_4()
	{
		GameRun g = AtLevel(1, 3);
		Game game = g.main.game;
		Assert.Equal("2-4_misconducts", g.main.devLevelName);
		Assert.True(g.Advance(() => game.atBounty, 6500), "at " + game.player.locX);
		Assert.True(g.RunUntil(() => game.atBounty && game.player.gameStatus == "play", 1500));
		Assert.Equal(352, game.player.locY);
		Assert.Equal("ground", game.player.status);
		EnemyTeddy teddy = Assert.Single(game.objectArray.OfType<EnemyTeddy>());
		Assert.Equal(1100, teddy.health);
		Assert.True(g.RunUntil(() => PlayA2(teddy) == "turrets", 120));
		// Up to his walk out of the door: the turret waves and the backup gunmen cleared.
		Assert.True(FightTeddy(g, () => PlayA2(teddy) == "intro2", 6000),
			$"Teddy {PlayA2(teddy)} turret wave {Field<int>(teddy, "turretStage")}, deaths {game.deaths}");
		List<Enemy> backup = game.objectArray.OfType<Enemy>().Where(e => Field<string>(e, "bountyId") == "bounty").ToList();
		Assert.Equal(3, backup.Count);
		// All three shot down: he went on to "intro2" only once no hostile was left in his rect.
		Assert.All(backup, e => Assert.Equal(0, e.health));
		Assert.True(FightTeddy(g, () => game.gameStatus == "levelDone", 10000),
			$"Teddy {PlayA2(teddy)} turret wave {Field<int>(teddy, "turretStage")} health {teddy.health}, deaths {game.deaths}");
		Assert.Equal(0, game.deaths);
		Assert.Equal(3, Field<int>(teddy, "turretStage"));
		Assert.Equal(0, teddy.health);
		Assert.Equal("victory", game.player.gameStatus);
		Assert.True(g.RunUntil(() => g.MenuId == "LevelCompleteStory", 600));
	}
}
