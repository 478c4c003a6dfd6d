using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Sid, the bounty of level 1-2, by play.</summary>
public partial class BossTests
{
	/// <summary>Height of a full jump (V held) above the floor, frame by frame.</summary>
	static readonly float[] sidJumpHeight = { 3, 7, 10, 14, 18, 21, 25, 29, 33, 37, 42, 45, 49, 52, 55, 58, 60, 62, 64, 66, 67, 68, 68, 69,
		69, 68, 68, 67, 65, 64, 62, 60, 58, 55, 52, 49, 45, 41, 37, 32, 27, 22, 17, 12, 7, 2 };

	/// <summary>Frames until Sid's next blow can land (his kicks reach 30 px) and how far he moves toward the player first,
	/// by his attack timings: a jab-walk step in frames 17-32, the jabs' lunges, the throw's kicks from frame 11.</summary>
	static (int wait, float reach) SidBlow(EnemySid sid, string ps, int st, int stage, float dist)
	{
		float step = Math.Abs(Field<float>(sid, typeof(Enemy2), "toX") - sid.x);
		switch (ps)
		{
			case "jabbwalk": return st >= 1 && st <= 32 ? (Math.Max(0, 17 - st), step) : (17, dist > 100 ? 60 : 40);
			case "attack1": return (Math.Max(0, 13 - st), st < 34 ? 30 : 0);
			case "attack2": return (Math.Max(0, 7 - st), st < 18 ? 30 : 0);
			case "attack3": return (Math.Max(0, 17 - st), st < 28 ? 30 : 0);
			case "throw": return (Math.Max(0, 11 - st), 0);
			case "land": return stage == 1 ? (7, 30) : (Math.Max(0, 30 - st) + 7, 30);
			case "waitplayer": case "idle": return stage == 1 && sid.y < 340 ? (7, 30) : (99, 0);
			default: return (99, 0);
		}
	}

	/// <summary>The first frame (1..inFrames) at which one of Sid's flying dumbbells meets a player on the path inPath (feet
	/// by frame), by the dumbbells' own flight (EnemySid.DoDumbbells); 0 if none does.</summary>
	static int SidBellHit(Game game, List<SpriteObject> inBells, Func<int, Vector2> inPath, int inFrames)
	{
		int first = 0;
		foreach (SpriteObject b in inBells)
		{
			float x = b.x, y = b.y, vy = b.speedY;
			int dir = b.direction, live = b.liveTime, above = b.animStart;
			for (int t = 1; t <= inFrames && y < 550 && (first == 0 || t < first); t++)
			{
				float ox = x;
				x += b.speedX * dir;
				if (live > 0 && game.IsLocWall(x, y, true)) { dir = -dir; x = ox; }
				vy += 0.1f;
				y += vy;
				if (live > 0 && y > above && game.IsLocGround((int)x, (int)y))
				{
					y = (int)(y / 16) * 16 - 1;
					vy = Math.Max(-vy, -4.4f);
					live--;
					if (above == 0) above = (int)y - 20;
				}
				Vector2 p = inPath(t);
				if (Math.Abs(x - p.x) < 14 && y < p.y + 13 && y > p.y - 40) first = t;
			}
		}
		return first;
	}

	/// <summary>
	/// Good play against Sid (EnemySid) in his arena (floor y 352 from x 6000 to 6688, platform 288, his base 224): face him
	/// and fire as soon as the gun is ready. When a blow of his would reach the player within 5 frames (a jab-walk step,
	/// a jab's lunge), dash through him as late as it still covers the blow (a dash is proof against kicks); with the dash
	/// cooling down, back off, and jump over him against a wall. After a dash, back off until it is ready again. In his
	/// second stage he jumps at the player and kicks where he lands: walk away from where he lands, or dash through the
	/// landing. When he winds up a throw facing the player, get out of his kicks and far from the dumbbell's start, or
	/// dash through him before his kicks begin. A dumbbell that would meet the player within 16 frames: stand, jump or
	/// walk (with or without a jump), whichever its flight misses. While he waits on his base for a player who stands
	/// outside his reach (x 6132-6552), walk back in.
	/// </summary>
	static bool FightSid(GameRun g, Func<bool> inUntil, int inMaxFrames)
	{
		Game game = g.main.game;
		int jump = 0, cHeld = 0;
		KeyCode jumpDir = KeyCode.None;
		for (int f = 0; f < inMaxFrames && !inUntil(); f++)
		{
			Player p = game.player;
			EnemySid sid = game.objectArray.OfType<EnemySid>().FirstOrDefault();
			if (sid == null || p.gameStatus != "play" || Field<string>(sid, "status") != "play") { Hold(); jump = 0; cHeld = 0; Host.Frame(); continue; }
			string ps = Field<string>(sid, "playStatus");
			float dx = sid.x - p.locX, dist = Math.Abs(dx);
			int toward = dx > 0 ? 1 : -1;
			KeyCode toKey = toward == 1 ? KeyCode.RightArrow : KeyCode.LeftArrow, awayKey = toward == 1 ? KeyCode.LeftArrow : KeyCode.RightArrow;
			int stage = Field<int>(sid, "stageNr"), st = Field<int>(sid, typeof(Enemy2), "time"), sdir = Field<int>(sid, typeof(Enemy2), "dir");
			float landX = Field<Easing>(sid, "sidEaseX").endVal, landY = Field<Easing>(sid, "sidEaseY").endVal;
			int jumpSpeed = Field<int>(sid, "jumpSpeed"), cool = Field<int>(p, "dashCoolDown");
			bool ready = cool == 0 && p.status == "ground";
			bool same = Math.Abs(sid.y - p.locY) < 30 && ps != "jump";
			(int wait, float reach) = SidBlow(sid, ps, st, stage, dist);
			bool facesMe = sdir == -toward || dist < 12;
			bool danger = same && facesMe && dist - reach < 36 && wait <= 5 || same && dist < 34 && wait <= 2;
			float room = toward == 1 ? p.locX - 6000 : 6688 - p.locX;
			bool kick = stage == 2 && ps == "jump" && Math.Abs(landY - p.locY) < 20 && Math.Abs(landX - p.locX) < 40;
			bool throwing = same && ps == "throw" && st < 108 && facesMe && dist < 130;
			List<SpriteObject> bells = Field<List<SpriteObject>>(sid, "dumbbellsActive");
			KeyCode move = KeyCode.None;
			bool dash = false;
			if (jump > 0) { jump--; move = jumpDir; }
			else if (p.status != "ground") { }
			// His landing kick: dash through it at the end of his jump, or walk away from where he lands.
			else if (kick && ready && st >= jumpSpeed - 12) dash = true;
			else if (kick) move = landX > p.locX ? KeyCode.LeftArrow : KeyCode.RightArrow;
			// A blow about to reach: dash through him as late as it covers the blow; else back off, or jump him at a wall.
			else if (danger && ready && facesMe && p.playerDir == toward && (wait <= 1 || dist < 26)) dash = true;
			else if (danger && ready && facesMe && p.playerDir != toward) move = toKey;
			else if (danger && ready && facesMe) { }
			else if (danger && room > 40) move = awayKey;
			else if (danger) { jump = 46; jumpDir = toKey; }
			// After a dash: back off while it cools down.
			else if (same && !ready && dist < 80 && room > 60 && cool > 0) move = awayKey;
			// His throw: through him before his kicks begin when cornered, else away from his kicks and the dumbbell's start.
			else if (throwing && st < 9 && ready && dist < 40 && p.playerDir == toward) dash = true;
			else if (throwing && st < 9 && ready && room < 150 - dist) move = toKey;
			else if (throwing && room > 40 && dist < 110) move = awayKey;
			// Waiting on his base for a player out of his reach: walk back in.
			else if (ps == "waitplayer" && sid.y < 240 && (p.locX < 6160 || p.locX > 6540)) move = p.locX < 6160 ? KeyCode.RightArrow : KeyCode.LeftArrow;
			else if (p.playerDir != toward) move = toKey;
			// A dumbbell that would meet the chosen path within 16 frames: the first safe choice instead.
			if (jump == 0 && p.status == "ground" && !dash && bells.Count > 0)
			{
				float px = p.locX, py = p.locY;
				Func<KeyCode, bool, Func<int, Vector2>> path = (k, j) => t => new Vector2(px + (k == KeyCode.LeftArrow ? -1.8f : k == KeyCode.RightArrow ? 1.8f : 0) * t,
					py - (j && t - 1 < sidJumpHeight.Length ? sidJumpHeight[t - 1] : 0));
				if (SidBellHit(game, bells, path(move, false), 16) > 0)
				{
					foreach ((KeyCode k, bool j) in new[] { (KeyCode.None, false), (KeyCode.None, true), (move, true), (awayKey, false), (toKey, false), (awayKey, true), (toKey, true) })
						if (SidBellHit(game, bells, path(k, j), j ? 46 : 30) == 0)
						{
							move = k;
							if (j) { jump = 46; jumpDir = k; }
							break;
						}
				}
			}
			cHeld = FireHeld(!dash && p.playerDir == toward, cHeld, p);
			Hold(move, jump > 2 ? KeyCode.V : KeyCode.None, cHeld > 0 ? KeyCode.C : KeyCode.None, dash ? KeyCode.B : KeyCode.None);
			Host.Frame();
		}
		Hold();
		return inUntil();
	}

	/// <summary>
	/// Level 1-2 from its start: run to x 5960, where Sid's bounty begins (his arena from x 6000, closed by a wall in his
	/// hidden rect). Stage 1: he cannot fall below 1 health; at a third he falls, jumps back to his base and refills to
	/// full by the radio. Stage 2: he is shot down from full health. His death (Enemy2.DoDying) calls Game.StartLevelDone,
	/// and the level completes.
	/// </summary>
	[Fact]
	public void SidBountyFightEndsLevel1_2()
	{
		GameRun g = AtLevel(0, 1);
		Game game = g.main.game;
		Assert.Equal("1-2_hoodlum", g.main.devLevelName);
		Assert.True(g.Advance(() => game.atBounty || game.player.locX >= 5960, 6000), "at " + game.player.locX);
		Assert.True(g.RunUntil(() => game.atBounty && game.player.gameStatus == "play", 1500));
		EnemySid sid = Assert.Single(game.objectArray.OfType<EnemySid>());
		Assert.Equal(800, sid.health);
		int start = Time.frameCount;
		Assert.True(FightSid(g, () => game.gameStatus == "levelDone", 12000), $"Sid health {sid.health}, stage {Field<int>(sid, "stageNr")}, deaths {game.deaths}");
		Assert.True(Time.frameCount - start < 6000);
		Assert.Equal(0, game.deaths);
		Assert.Equal(2, Field<int>(sid, "stageNr"));
		Assert.Equal(0, sid.health);
		Assert.Equal("victory", game.player.gameStatus);
		Assert.True(g.RunUntil(() => g.MenuId == "LevelCompleteStory", 600));
	}
}
