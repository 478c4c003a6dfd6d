using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public partial class BossTests
{
	/// <summary>
	/// Good play against Troy (TroyLawman) on 1-5a's floor (y 448). While his shield is on the mech: keep well left of
	/// him, on screen, face him and fire as soon as the gun is ready (the farther, the more shots have sunk to the shield);
	/// while his rockets fly (low along the floor, bursting at x 80 or at the shield platform) stand clear of where they
	/// burst and jump them; keep off burning ground and away from where mortar shells land. When the broken shield lies
	/// as a platform (y 400) and he climbs out of the mech: stand on it, fire at him up there, duck his revolver shots.
	/// When his backup call lets gunmen out at the floor's ends: face the nearest, fire, and duck their shots.
	/// </summary>
	static bool FightTroy(GameRun g, Func<bool> inUntil, int inMaxFrames)
	{
		Game game = g.main.game;
		int jump = 0, cHeld = 0;
		for (int f = 0; f < inMaxFrames && !inUntil(); f++)
		{
			Player p = game.player;
			TroySystem sys = game.objectArray.OfType<TroySystem>().FirstOrDefault();
			TroyLawman t = sys?.troy;
			if (t == null || p.gameStatus != "play" || Field<string>(sys, typeof(TroySystem), "status") != "play") { Hold(); jump = 0; cHeld = 0; Host.Frame(); continue; }
			string ps = Field<string>(t, "playStatus");
			int time = Field<int>(t, "time");
			SpriteObject mech = Field<SpriteObject>(t, typeof(TroyLawman), "mech");
			bool platform = Field<bool>(t, typeof(TroyLawman), "shieldPlatformActive");
			int landX = Field<int>(t, typeof(TroyLawman), "shieldLandX");
			SpriteObject[] missiles = Field<SpriteObject[]>(t, typeof(TroyLawman), "missiles");
			SpriteObject[] shells = Field<SpriteObject[]>(t, typeof(TroyLawman), "shells");
			// Where to stand: on the shield platform while it lies there and he is about to come out, else left of the mech,
			// out of reach of the rockets' blast where they end (x 80, or the platform's right end) and of burning ground.
			bool up = platform && ps == "dropShield" && time >= 79 && time < 780;
			bool rockets = ps == "shoot" && time >= 30 && time < 180 || missiles.Any(m => m.isActive);
			float left = game.camX / g.main.gfx.myRes + 12;
			float spotX = up ? landX + 18 : Math.Max(left, rockets && !(platform && landX < 250) ? 160 : 60);
			float spotY = up ? 400 : 448;
			foreach (float fx in Field<List<Fire>>(game.effects, "activeFires").Select(fi => Field<float>(fi, "x")))
				if (!up && Math.Abs(fx - spotX) < 50) spotX = fx - 60 >= left ? fx - 60 : fx + 60;
			// Falling mortar shells: the spot on screen farthest from where the next ones land.
			float[] landing = shells.Where(s => s.isActive && s.speedY > 0).Select(s => s.x).ToArray();
			if (landing.Length > 0 && landing.Min(x => Math.Abs(x - p.locX)) < 110)
				spotX = Enumerable.Range(0, 40).Select(i => left + i * 10f).Where(x => x < mech.x - 120).DefaultIfEmpty(left)
					.OrderByDescending(x => Math.Min(landing.Min(l => Math.Abs(l - x)), 130) - Math.Abs(x - p.locX) / 10).First();
			bool rocket = missiles.Any(m => m.isActive && m.x > p.locX - 5 && m.x - p.locX < 100);
			bool revolver = game.bulletArray.Take(game.bulletLength).Any(b => b.owner == null && b.x > p.locX - 20 && b.x - p.locX < 110 && b.y > p.locY - 70 && b.y < p.locY);
			// His backup (the gunmen each call lets out of the level's object file, from both ends of the floor): out, they
			// are the foe.
			Enemy foe = Foes(game).OrderBy(e => Math.Abs(e.x - p.locX)).FirstOrDefault();
			// A gunman's shot (at 30 px up, 6 px a frame, flying on after he falls) coming within 80 px is ducked under until
			// it is 24 px past.
			bool shotNear = GunmanShotNear(game, p);
			KeyCode move = KeyCode.None;
			bool duck = false, fire = false;
			if (jump > 0) jump--;
			if (jump == 0 && p.status == "ground" && (rocket || (spotY < p.locY - 4 && Math.Abs(p.locX - spotX) < 40))) jump = 22;
			if (foe != null && !up)
			{
				// Face the nearest gunman and fire as soon as the gun is ready.
				int want = foe.x > p.locX ? 1 : -1;
				if (p.playerDir != want) move = want == 1 ? KeyCode.RightArrow : KeyCode.LeftArrow;
				else fire = true;
			}
			else if (Math.Abs(p.locX - spotX) > 6) move = p.locX < spotX ? KeyCode.RightArrow : KeyCode.LeftArrow;
			else if (p.playerDir != 1) move = KeyCode.RightArrow;
			else fire = true;
			if (revolver && Math.Abs(p.locY - 400) < 4 || shotNear && p.status == "ground" && jump == 0 && !up) { duck = true; move = KeyCode.None; }
			if (jump > 0 || p.status != "ground") duck = false;
			cHeld = FireHeld(fire || p.playerDir == 1 && move != KeyCode.LeftArrow, cHeld, p);
			Hold(move, jump > 2 ? KeyCode.V : KeyCode.None, duck ? KeyCode.DownArrow : KeyCode.None, cHeld > 0 ? KeyCode.C : KeyCode.None);
			Host.Frame();
		}
		Hold();
		return inUntil();
	}

	/// <summary>
	/// Level 1-5 from its start: the riot walk takes the boss part change to 1-5a (GoToBoss), where Troy's mech walks in
	/// (x 656 on the floor at y 448) with his shield (850) and 1070 health. After his intro he is beaten by play: three
	/// shields broken, each dropped as a platform (y 400) from which he is shot when he climbs out; the gunmen his backup
	/// calls let out are shot down. His death
	/// (Enemy2.DoDying, 300 + 60 frames for the fifth level) calls Game.StartLevelDone: the player stands in victory and
	/// the story's level-complete page shows.
	/// </summary>
	[Fact]
	public void TroyBeatenByPlayEndsLevel1_5()
	{
		GameRun g = AtLevel(0, 4);
		Game game = g.main.game;
		Assert.Equal("1-5_hoodlum", g.main.devLevelName);
		Assert.True(g.Advance(() => game.gameStatus == "gotoboss", 4500), "at " + game.player.locX);
		Assert.Equal(0, game.deaths);
		Assert.True(g.RunUntil(() => game.gameStatus == "play", 600));
		Assert.Equal("1-5a_hoodlum", g.main.devLevelName);
		Assert.True(game.gameValues.GetIsBossLevel());
		TroySystem sys = Assert.Single(game.objectArray.OfType<TroySystem>());
		Assert.True(g.RunUntil(() => Field<string>(sys, typeof(TroySystem), "status") == "play", 1600));
		TroyLawman troy = sys.troy;
		Assert.Equal(1070, troy.health);
		Assert.Equal(656, Field<SpriteObject>(troy, typeof(TroyLawman), "mech").x);
		Assert.Equal(850, Field<int>(troy, typeof(TroyLawman), "shieldHealth"));
		Assert.Equal(448, game.player.locY);
		Assert.Equal("ground", game.player.status);
		Assert.False(game.IsLocGround(300, 400));
		// His backup: the level's eight gunmen with bountyid "bounty", waiting at both ends of the floor (x 16 and 640, off screen);
		// his three calls (SetBountyHurt 2/3, 1/3, 0) let out those with bountyhurt 67 (two), 34 (three) and 1 (three).
		List<Enemy> backup = game.objectArray.Concat(game.idleObjectArray).OfType<Enemy>().Where(e => Field<string>(e, "bountyId") == "bounty").ToList();
		Assert.Equal(8, backup.Count);
		Assert.All(backup, e => Assert.Equal("waitBounty", Field<string>(e, "appearStatus")));
		// Until his death's victory pose: the area-complete page that StartLevelDone opens resets the level in that frame.
		Assert.True(FightTroy(g, () => game.player.gameStatus == "victory", 15000), "Troy health " + troy.health + " shield kills "
			+ Field<int>(troy, typeof(TroyLawman), "shieldKills") + " deaths " + game.deaths);
		Assert.Equal(0, game.deaths);
		// The first two calls came (his health fell below 3/4 and 1/2 at a duck); the third only if he ducked below 1/4
		// before he fell. Every gunman let out was shot down.
		Assert.True(Field<int>(troy, typeof(TroyLawman), "stage") <= 1);
		List<Enemy> released = backup.Where(e => Field<string>(e, "appearStatus") != "waitBounty").ToList();
		Assert.True(released.Count >= 5, released.Count + " let out");
		Assert.All(released, e => Assert.Equal(0, e.health));
		Assert.Equal(3, Field<int>(troy, typeof(TroyLawman), "shieldKills"));
		Assert.True(troy.health <= 0);
		Assert.True(g.RunUntil(() => g.MenuId == "LevelCompleteStory", 600));
	}
}
