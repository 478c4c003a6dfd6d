using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>2-5a: the goalie's rink by play.</summary>
public partial class BossTests
{
	/// <summary>
	/// 2-5 by play to the goalie: drop to the lower floor (passing under the arena clue at x 2450 wakes UnholyToElevator),
	/// run on to the elevator at x 3840-4000, y 944 and press X. The ride lasts the 1680 frames of the speech, then the
	/// screen fades and GoToBoss loads the boss part 2-5a; the intro is skipped (V). Returns once the fight starts.
	/// </summary>
	internal static UnholySystem PlayToGoalie(GameRun g)
	{
		Game game = g.main.game;
		Assert.Equal("2-5_misconducts", g.main.devLevelName);
		Assert.True(g.Advance(() => game.player.locX >= 2470, 2000), "at " + game.player.locX);
		DropTo(g, 900);
		Assert.True(g.Advance(() => game.player.locX >= 3880, 1500), "at " + game.player.locX);
		DropTo(g, 940);
		Assert.Equal(944, (int)game.player.locY);
		Assert.Single(game.objectArray.OfType<UnholyToElevator>());
		g.RunUntil(() => false, 20);
		g.Press(KeyCode.X);
		Assert.False(game.timerActive);
		int start = Time.frameCount;
		Assert.True(g.RunUntil(() => game.gameStatus == "gotoboss", 2000));
		Assert.InRange(Time.frameCount - start, 1680, 1680 + 80);
		Assert.True(g.RunUntil(() => game.gameStatus == "play" && g.main.devLevelName == "2-5a_misconducts", 600));
		UnholySystem sys = Assert.Single(game.objectArray.OfType<UnholySystem>());
		Assert.True(g.RunUntil(() => sys.intro != null && game.hud.skipButton.GetEnabled(), 300));
		g.RunUntil(() => false, 30);
		g.Press(KeyCode.V, 2);
		Up(KeyCode.V);
		Assert.True(g.RunUntil(() => sys.intro == null && game.okMove, 600));
		return sys;
	}

	static readonly float[][] goalieLedges = { new float[] { 144, 224 }, new float[] { 384, 480 } };

	/// <summary>
	/// Good play against the goalie, reading his state. His minigun fires level from his own height toward the middle
	/// of the rink (frames 60-110 of a volley): from the floor it passes under the two ledges (y 336), from a ledge over
	/// the floor. So: at his height, out of his close-attack reach (100 px), face him and fire while he spins up,
	/// laughs, turns or lands; before he fires, go to the other height (jump up to the ledge away from him, or drop to
	/// the floor), and come back after. While he dashes, wait on the ledge where the dash ends and leap off it over him
	/// toward the middle; in his second form duck on the floor under his thrown staff and wait on a ledge while he
	/// charges after it; while he is in the stands, clear his wave on the floor. Throw (Z) whenever firing. Returns the
	/// frames used until inUntil, or -1.
	/// </summary>
	internal static int FightGoalie(GameRun g, Func<bool> inUntil, int inMaxFrames)
	{
		Game game = g.main.game;
		int jump = 0, drop = 0, cHeld = 0, zHeld = 0;
		float dashTo = 0;
		for (int f = 0; f < inMaxFrames; f++)
		{
			if (inUntil()) { Hold(); return f; }
			UnholySystem sys = game.objectArray.OfType<UnholySystem>().FirstOrDefault();
			Player p = game.player;
			UnholyGoalie b = sys?.unholyGoalie;
			if (b == null || p == null) { Hold(); Host.Frame(); continue; }
			string ps = Field<string>(b, typeof(Enemy2), "playStatus");
			string st = Field<string>(b, typeof(Enemy2), "status");
			int t = Field<int>(b, typeof(Enemy2), "time");
			int bdir = Field<int>(b, "dir");

			bool play = st == "play" && p.gameStatus == "play" && game.okMove;
			bool back = ps == "jumptoback" || ps == "backwait" || ps == "jumptofront";
			bool bFloor = !back && b.y > 370;
			float tx = p.locX;
			bool wantLedge = false;
			bool fire = false, duck = false, leap = false;
			int face = b.x > p.locX ? 1 : -1;
			if (play)
			{
				// His shots on their way to the player's height.
				bool shots = game.bulletArray.Any(bu => bu.owner == null && Math.Abs(bu.y - (p.locY - 30)) < 45 && (p.locX - bu.x) * Math.Sign(bu.speedX) > -20);
				bool danger = ps == "shoot" && t >= 36 || ps == "shootexit" && t < 6 || shots;
				// His second form's raised volley (shootVer 2) flies at ledge height from the floor.
				bool high = Field<int>(b, typeof(UnholyGoalie), "shootVer") == 2;
				float farLedge = Math.Abs(b.x - 184) > Math.Abs(b.x - 432) ? 184 : 432;
				if (back)
				{
					// His wave (gunmen running in from both ends of the rink, who fire only at a player near their height;
					// he stays in the stands until they are gone): fight them on the floor, facing the nearest and firing,
					// kept out of a punch's reach (50 px); a shot on its way at his chest (the wave's or one left in the
					// air) is ducked under from 80 px before him until it is 24 px past (it still hits up to a frame's
					// flight behind his 9 px half-width). Then he lands at x 440 when the player is left of 310, else at
					// 180: wait on the floor away from it.
					Enemy foe = Foes(game).OrderBy(e => Math.Abs(e.x - p.locX)).FirstOrDefault();
					duck = game.bulletArray.Any(bu => bu.owner == null && bu.speedX != 0 && Math.Abs(bu.y - (p.locY - 30)) < 12
						&& (p.locX - bu.x) * Math.Sign(bu.speedX) < 80 && (p.locX - bu.x) * Math.Sign(bu.speedX) > -24);
					if (foe != null) face = foe.x > p.locX ? 1 : -1;
					tx = duck ? p.locX : foe == null ? 200 : Math.Abs(foe.x - p.locX) < 50 ? Math.Min(500, Math.Max(120, p.locX - face * 30)) : p.locX;
					fire = foe != null && !duck;
				}
				else if (ps == "showdash" || ps == "dash")
				{
					// His dash runs along the floor from one wall to x 140 or 460, where his staff swings (80 px at his
					// frame 58, then 60 px round x 204 or 396 at 90): wait on the ledge on that side at its middle end,
					// jump off it toward the middle at his frame 42 (over him, above the swing) and land on the floor
					// behind him. Below 40% of his health he dashes back at once (dashInRow) unless a wave is due: then
					// go on to the other ledge.
					if (ps == "showdash" && t <= 1) dashTo = bdir == -1 ? 140 : 460;
					bool again = ps == "dash" && t > 92 && b.health < Field<int>(b, "startHealth") * 0.4f
						&& Field<int>(b, typeof(UnholyGoalie), "dashInRow") == 0 && !Field<bool>(b, typeof(UnholyGoalie), "releaseEnemies");
					if (ps == "showdash" || t < 42) { tx = dashTo < 300 ? 212 : 396; wantLedge = true; }
					else if (again) { tx = dashTo < 300 ? 400 : 208; wantLedge = true; }
					else { tx = dashTo < 300 ? 310 : 290; leap = t < 50; }
					fire = false;
				}
				else if (ps == "throw")
				{
					// Second form: his staff flies at both heights to the far wall; a player ducking on the floor lets it
					// pass. Fire from the floor, stop and duck from his frame 46 until it sticks in the wall.
					tx = farLedge;
					bool flying = Field<string>(sys.club, typeof(UnholyClub), "status") == "air";
					duck = t >= 46 && (t < 60 || flying);
					fire = !duck;
				}
				else if (ps == "fetch")
				{
					// He charges after it along the floor (his frames 60-110): wait on the ledge nearest, then fire from
					// the floor while he pulls it out.
					tx = t < 40 || t >= 115 ? farLedge : goalieLedges.Select(l => (l[0] + l[1]) / 2).OrderBy(c => Math.Abs(c - p.locX)).First();
					wantLedge = t >= 40 && t < 115;
					fire = t < 40 || t >= 115;
				}
				else if (bFloor)
				{
					tx = farLedge; wantLedge = danger && !high;
					fire = !danger;
				}
				else
				{
					// On a ledge (x 177 or 430): the other ledge, or the floor below it while he fires.
					tx = farLedge; wantLedge = !danger;
					fire = !danger;
				}
			}
			bool onGround = p.status == "ground";
			bool onLedge = onGround && p.locY < 360;
			int go = 0;
			if (play)
			{
				if (leap && onLedge && jump == 0) jump = 22;
				else if (jump == 0 && drop == 0 && onGround && !leap)
				{
					if (wantLedge && !onLedge)
					{
						float[] led = goalieLedges.OrderBy(l => Math.Abs((l[0] + l[1]) / 2 - tx)).First();
						if (p.locX > led[0] + 8 && p.locX < led[1] - 8) jump = 22;
						else tx = (led[0] + led[1]) / 2;
					}
					else if (!wantLedge && onLedge && goalieLedges.Any(l => p.locX >= l[0] - 8 && p.locX <= l[1] + 8 && tx > l[0] - 10 && tx < l[1] + 10))
					{
						// Off a ledge: walk off its end, or drop through it to a point below it.
						drop = 18;
					}
				}
				float dx = tx - p.locX;
				if (drop > 0 || duck) go = 0;
				else if (Math.Abs(dx) > 6) go = dx > 0 ? 1 : -1;
				else if (p.playerDir != face) go = face;
				if (go != 0 && go != face) fire = false;
			}
			if (jump > 0) jump--;
			if (drop > 0) drop--;
			cHeld = FireHeld(fire, cHeld, p, p.weaponAutomatic);
			zHeld = fire && f % 10 == 0 && zHeld == 0 ? 1 : zHeld > 0 && zHeld < 3 ? zHeld + 1 : 0;
			Hold(KeyCode.V, jump > 2 || drop > 0 && drop < 13);
			// Down while still running starts a slide: duck once stopped.
			Hold(KeyCode.DownArrow, drop > 0 || duck && Math.Abs(p.speedX) < 0.2f && p.status == "ground");
			Hold(KeyCode.C, cHeld > 0);
			Hold(KeyCode.Z, zHeld > 0);
			Hold(KeyCode.RightArrow, go == 1); Hold(KeyCode.LeftArrow, go == -1);
			Host.Frame();
		}
		Hold();
		return inUntil() ? inMaxFrames : -1;
	}

	/// <summary>
	/// 2-5 by play from its slot (AtLevel(1, 4)) down to the elevator, whose ride loads the boss part 2-5a; the goalie's
	/// intro is skipped (V) and he is fought on the rink by play (FightGoalie). His first form never dies: below 80, 55
	/// and 30% he leaves for the stands, releases a wave (SetBountyHurt 0.89, 0.79, 0.69: the level's gunmen with
	/// bountyhurt 89, 79, 69 appear at the rink's ends) and stays there until it is shot; the blow that would end it
	/// starts his rage (enemyMode 2, 70% of his health anew); his second form's death (Enemy2.DoDying) calls
	/// Game.StartLevelDone and the level completes.
	/// </summary>
	[Fact]
	public void GoalieBeatenEndsLevel2_5()
	{
		GameRun g = AtLevel(1);
		Game game = g.main.game;
		UnholySystem sys = PlayToGoalie(g);
		Assert.Equal(3000, sys.unholyGoalie.health);
		// About 18100 frames: his first form ~11600 (three waits in the stands of ~680 while his waves are shot and the
		// ~980-frame rage scene among them), the second ~5400, and his death until the level is done 300.
		// Until the victory pose: the area-complete page that StartLevelDone opens resets the level in that frame.
		int n = FightGoalie(g, () => game.player.gameStatus == "victory" || game.deaths > 0, 24000);
		Assert.Equal(0, game.deaths);
		Assert.True(n >= 0, "goalie health " + sys.unholyGoalie?.health);
		// All three waves came (the bounty at 0.69) and each of their 2 + 3 + 3 gunmen (EnemyRun; his rage scene's
		// helper dies as an EnemyStand) was shot.
		Assert.Equal(0.69f, game.GetBountyHurt("bounty"), 3);
		List<EnemyRun> wave = game.objectArray.OfType<EnemyRun>().ToList();
		Assert.Equal(8, wave.Count);
		Assert.All(wave, e => Assert.True(e.health <= 0 && !e.canBeHurt, e.x + "," + e.y + " " + e.enemyStatus));
		Assert.True(g.RunUntil(() => g.MenuId == "LevelCompleteStory", 600));
	}
}
