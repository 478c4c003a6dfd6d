using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The end fight (4-5b, ShogunEndFightSystem) by play.</summary>
public partial class BossTests
{
	/// <summary>
	/// From the moment 4-5b is loaded and in play: the shogun's intro (rocks, the mech's cockpit opens, he lands: the fight's
	/// checkpoint; his name and health bar), then the fight by keys until his death starts the outro (ShogunEndFight.DoDying
	/// calls ShogunEndFightSystem.StartOutro). He is hurt only while he moves or attacks (a shot while he stands idle makes
	/// him guard). Good play: keep to the walk rows from y 280 down, out of his kick's reach (85 px) and off the place where his
	/// jump, dash or return from a teleport ends, face him and fire as soon as the gun is ready while he is at the player's
	/// height; jump over a dash that passes along the player's height. His rising stones (at 65% and 30% health) come up
	/// at the player's x or at random x 210-780: walk to and fro at the arena's right end (x 845-1005), choosing each frame
	/// the way (on, back, wait) that meets no stone in the next 40 frames, from each stone's speed and the floors it
	/// slows at. Returns when the outro has begun.
	/// </summary>
	internal static void PlayEndFight(GameRun g)
	{
		Game game = g.main.game;
		ShogunEndFightSystem fight = Assert.Single(game.objectArray.OfType<ShogunEndFightSystem>());
		// The intro: rocks, the mech's cockpit opens, the shogun lands (the fight's checkpoint), his name and health fill.
		Assert.True(g.RunUntil(() => fight.intro != null, 60));
		Assert.True(g.RunUntil(() => fight.intro == null, 1500));
		ShogunEndFight boss = fight.shogun;
		Assert.Equal("play", Field<string>(boss, typeof(Enemy2), "status"));
		Assert.Equal(boss.health, Field<int>(boss, typeof(Enemy2), "startHealth"));
		Dictionary<string, int> seen = new Dictionary<string, int>();
		int cHeld = 0, f = 0, jump = 0, drop = 0, maxStage = 0, patrol = 1;
		bool died = false;
		for (; f < 12000 && fight.outro == null; f++)
		{
			Player p = game.player;
			// A death restarts the fight from its checkpoint.
			fight = game.objectArray.OfType<ShogunEndFightSystem>().FirstOrDefault() ?? fight;
			boss = fight.shogun;
			string play = Field<string>(boss, typeof(Enemy2), "playStatus");
			string status = Field<string>(boss, typeof(Enemy2), "status");
			int bt = Field<int>(boss, typeof(Enemy2), "time");
			seen[play] = seen.TryGetValue(play, out int n) ? n + 1 : 1;
			maxStage = Math.Max(maxStage, boss.stageNr);
			died |= status == "dying";
			int go = 0;
			bool fire = false;
			if (jump > 0) jump--;
			if (drop > 0)
			{
				drop--;
				Hold(KeyCode.DownArrow, drop > 0);
				Hold(KeyCode.V, drop > 0 && drop < 14);
				Hold(KeyCode.C, false); Hold(KeyCode.LeftArrow, false); Hold(KeyCode.RightArrow, false);
				Host.Frame();
				continue;
			}
			if (status == "play" && p.gameStatus == "play")
			{
				int want = boss.x > p.locX ? 1 : -1;
				float dx = Math.Abs(boss.x - p.locX), dy = boss.y - p.locY;
				bool level = dy > -24 && dy < 30;
				Vector2[] pos = Field<Vector2[]>(boss, typeof(ShogunEndFight), "positions");
				float toX = Field<float>(boss, typeof(Enemy2), "toX"), toY = Field<float>(boss, typeof(Enemy2), "toY");
				int pathNr = Field<int>(boss, typeof(ShogunEndFight), "pathNr");
				if (play == "stones")
				{
					// Each stone's way up is known (3 px a frame, slowed to 0.3 where it meets a floor): try walking on, turning
					// and waiting for the next 40 frames (the player walks ~1.9 px a frame) and take the way that meets none.
					List<float[]> rising = new List<float[]>();
					foreach (object st in Field<object[]>(boss, typeof(ShogunEndFight), "stones"))
					{
						if (Field<string>(st, st.GetType(), "status") != "run") continue;
						SpriteObject sp = Field<SpriteObject>(st, st.GetType(), "sprite");
						rising.Add(new[] { sp.x, sp.y, Field<float>(st, st.GetType(), "speedY"), Field<int>(st, st.GetType(), "hitY") });
					}
					int[] map = p.levelMaterial;
					Func<float, float, bool> ground = (gx, gy) => gy >= 0 && map[Mathf.Clamp((int)gy / 16, 0, map.Length / 64 - 1) * 64 + Mathf.Clamp((int)gx / 16, 0, 63)] != 0;
					if (p.locX < 850) patrol = 1; else if (p.locX > 990) patrol = -1;
					int best = int.MaxValue;
					foreach (int way in new[] { patrol, -patrol, 0 })
					{
						if (way < 0 && p.locX < 845) continue;
						int danger = way == 0 ? 1 : 0;
						foreach (float[] sv in rising)
						{
							float sy = sv[1], speed = sv[2], hitY = sv[3];
							for (int t = 1; t <= 40; t++)
							{
								if (speed < 3) speed += 0.1f;
								sy -= speed;
								if (sy < hitY - 32 && (ground(sv[0] - 20, sy) || ground(sv[0] + 20, sy))) { hitY = sy; speed = 0.3f; }
								float x = Mathf.Clamp(p.locX + way * 1.9f * t, 20, 1005);
								if (Math.Abs(sv[0] - x) <= 30 && Math.Abs(sy - (p.locY - 15)) <= 24) danger += 100 - t;
							}
						}
						if (danger < best) { best = danger; go = way; }
					}
					if (go != 0) patrol = go;
				}
				else
				{
					// Where the boss is going: a jump's landing, a dash's end, a teleport's place.
					bool dashing = false;
					float endX = boss.x, endY = boss.y;
					if (play == "jump" || play == "smash") { endX = toX; endY = pos[pathNr].y; }
					else if (play == "attack3" && bt < 136) { endX = pos[(int)toX].x; endY = pos[(int)toX].y; dashing = true; }
					else if (play == "swooshattack" && bt < 30) { endX = pos[(int)toX].x + 24 * Field<int>(boss, typeof(Enemy2), "dir"); endY = pos[(int)toX].y; dashing = true; }
					else if (play == "portback" && bt < 60) { endX = toX; endY = toY; }
					bool endLevel = endY - p.locY > -40 && endY - p.locY < 40;
					if (dashing)
					{
						float lo = Math.Min(boss.x, endX) - 70, hi = Math.Max(boss.x, endX) + 70;
						float fr = Math.Abs(endX - boss.x) < 1 ? 0 : Mathf.Clamp01((p.locX - boss.x) / (endX - boss.x));
						float segY = boss.y + (endY - boss.y) * fr;
						bool band = Math.Abs(segY + 5 - p.locY) < 46;
						bool moving = play == "attack3" ? bt >= 100 : bt >= -4;
						if (band && p.locX > lo && p.locX < hi)
						{
							if (moving && dx < 130 && p.status == "ground" && jump == 0) jump = 30;
							else if (!moving) go = p.locX - lo < hi - p.locX ? -1 : 1;
						}
					}
					else if (p.locY < 280 && p.status == "ground" && jump == 0) drop = 20;
					else if (endLevel && Math.Abs(endX - p.locX) < 90 && (play != "portback" || bt < 60)) go = endX > p.locX ? -1 : 1;
					else if (level && dx < 85) go = -want;
					else if (p.playerDir != want) go = want;
					if (go != 0 && (p.locX < 40 && go < 0 || p.locX > 990 && go > 0)) go = 0;
					fire = level && p.playerDir == want;
				}
			}
			Hold(KeyCode.V, jump > 8);
			cHeld = FireHeld(fire, cHeld, p);
			Hold(KeyCode.C, cHeld > 0);
			Hold(KeyCode.RightArrow, go == 1); Hold(KeyCode.LeftArrow, go == -1);
			Host.Frame();
		}
		Hold();
		Assert.True(fight.outro != null, $"shogun health {boss.health}, stage {boss.stageNr}, deaths {game.deaths}, after {f} frames; " + string.Join(", ", seen.Select(kv => kv.Key + " " + kv.Value)));
		// Both stone phases passed, he died by the players' hits and his dying started the outro.
		Assert.Equal(0, boss.health);
		Assert.Equal(4, maxStage);
		Assert.True(died);
	}
}
