using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>4-4: Cyra's bounty by play.</summary>
public partial class BossTests
{
	/// <summary>
	/// 4-4 from its start: run right along y 912 and climb the platforms beside the solid ground under Cyra's arena (its
	/// face at x 2672) to her entrance at y 336 (x 2656 on); her bounty starts, the intro sets the player down at x 2790 (her player start 2780, + 10).
	/// Her fight by keys, in its three stages:
	/// - on foot (2000 health; her death check swallows the hit that would take her under half and starts her snake):
	///   face her on her floor and fire as soon as the gun is ready; while she aims, shoots or sits in cover, duck (her
	///   straight shots pass over a ducking player, the dropping ones too within ~105 px: when she aims or shoots from
	///   farther, leave her floor, dropping down or jumping up through the platform above); jump over her when she runs or
	///   lunges at the player (her kick reaches 40 px and 30 px up); keep away from where she teleports in.
	/// - her backup: under 70% health her next teleport out calls SetBountyHurt("bounty", 0.3f) and she waits until no
	///   hostile is left in her enemiesRect (x 2740-3290); the level's two gunmen for it (bountyhurt 30, smoke appear)
	///   stand on her floor at x 3184 and on the right upper floor (y 272) at x 3136; shot down as the script says.
	/// - her snake (EnemyCyraSnake, 10% damage, never under 35%): its segments hurt only on their own lane (y 208, 272,
	///   336) and it turns to the player's lane only while its head is inside x 2840-3130. Wait at the left end (x ~2760,
	///   where all three floors are) and, once the coming head's lane is fixed, leave that lane (jump up a floor; from
	///   the top ledge drop down). Its passes end the stage (StartSnake2).
	/// - the big snake (EnemyCyraSnake2, 25% damage) on the right: drop to the floor (y 336) and stand left of the upper
	///   floors at x ~2736, ducking and firing right. No sphere reaches there: its shots die left of x 2762 and hit
	///   only within their width (10) of the player, the red sphere stops at x 2790 (contact reach 20) and fires right,
	///   the blue and maelstrom spheres stop at x 3070 and 2980; the bullets still reach the snake (~0.35 health a frame).
	/// Her 1000 health gone, the big snake plays its death (EnemyCyraSnake2.DoDying calls EnemyCyra.StartDying) and her
	/// own death (Enemy2.DoDying) ends the level: levelDone, then the story's level-complete menu.
	/// </summary>
	[Fact]
	public void CyraBountyFightEndsLevel4_4()
	{
		GameRun g = AtLevel(3, 3);
		Game game = g.main.game;
		Assert.Equal("4-4_no1_suspects", g.main.devLevelName);
		Assert.True(g.Advance(() => game.atBounty, 3000), "at " + game.player.locX + "," + game.player.locY);
		EnemyCyra boss = Assert.Single(game.objectArray.OfType<EnemyCyra>());
		Assert.Equal(2000, boss.health);
		Assert.True(g.RunUntil(() => Field<string>(boss, typeof(Enemy2), "status") == "play", 1500));
		Assert.Equal(2790, (int)game.player.locX);
		Dictionary<string, int> seen = new Dictionary<string, int>();
		int cHeld = 0, standStill = 0, up = 0, dropping = 0, jump = 0, jumpDir = 0, f = 0, bigSnakeHealth = 0, maxMoves = 0;
		bool toSnake = false;
		HashSet<Enemy> wave = new HashSet<Enemy>();
		for (; f < 12000 && game.gameStatus != "levelDone"; f++)
		{
			Player p = game.player;
			boss = game.objectArray.OfType<EnemyCyra>().FirstOrDefault() ?? boss;
			string status = Field<string>(boss, typeof(Enemy2), "status"), play = Field<string>(boss, typeof(Enemy2), "playStatus");
			int bt = Field<int>(boss, typeof(Enemy2), "time"), stage = Field<int>(boss, typeof(EnemyCyra), "stageNr");
			int bdir = Field<int>(boss, typeof(Enemy2), "dir"), snakeOn = Field<int>(boss, typeof(EnemyCyra), "snakeOn");
			seen[play] = seen.TryGetValue(play, out int n) ? n + 1 : 1;
			toSnake |= play == "tobigsnake";
			EnemyCyraSnake snake = Field<EnemyCyraSnake>(boss, typeof(EnemyCyra), "snake");
			EnemyCyraSnake2 snake2 = Field<EnemyCyraSnake2>(boss, typeof(EnemyCyra), "snake2");
			if (snakeOn == 2 && snake2 != null && Field<string>(snake2, typeof(EnemyCyraSnake2), "status") == "play")
			{
				if (bigSnakeHealth == 0) bigSnakeHealth = boss.health;
			}
			int go = 0;
			bool fire = false, duck = false;
			if (jump > 0)
			{
				jump--;
				go = jumpDir;
			}
			else if (play == "waitenemies" && p.gameStatus == "play")
			{
				// Her backup (gunmen on her floor and on the right upper floor; she waits off screen until none is left
				// in her enemiesRect): the one on the player's floor first, then the nearest. A gunman fires only at a
				// player within 20 px of his height; his shots (30 px up, 6 px a frame, flying on after he falls) are
				// ducked before anything else while within 80 px. The upper one (he keeps to the right upper floor) is
				// fought across the gap from the end of the left upper floor (jump up through it at x 2890); one below
				// is reached by dropping down. On his floor face him and fire, out of his kick (50 px).
				Enemy foe = Foes(game).OrderBy(e => Math.Abs(e.y - p.locY) < 20 ? 0 : 1).ThenBy(e => Math.Abs(e.x - p.locX)).FirstOrDefault();
				if (foe != null) wave.Add(foe);
				bool shotNear = GunmanShotNear(game, p);
				bool free = p.status == "ground" && up == 0 && dropping == 0;
				if (free && shotNear) duck = true;
				else if (free && foe != null)
				{
					int want = foe.x > p.locX ? 1 : -1;
					if (foe.y > p.locY + 20) dropping = 20;
					else if (foe.y < p.locY - 20) { if (Math.Abs(p.locX - 2890) < 6) up = 22; else go = p.locX < 2890 ? 1 : -1; }
					else if (Math.Abs(foe.x - p.locX) < 50 && p.locX - want * 30 > 2690 && p.locX - want * 30 < 3215) go = -want;
					else if (p.playerDir != want) go = want;
					else fire = true;
				}
			}
			else if (status == "play" && p.gameStatus == "play" && stage == 0 && boss.y > 0)
			{
				int want = boss.x > p.locX ? 1 : -1;
				float dx = Math.Abs(boss.x - p.locX);
				bool facing = bdir == -want;
				if (Math.Abs(boss.y - p.locY) < 20)
				{
					bool still = play == "shoot" || play == "aim" || play == "cover" || play == "turn";
					bool leave = (play == "aim" || play == "shoot") && dx > 100 && p.status == "ground" && up == 0 && dropping == 0;
					if (leave && p.locY < 300) dropping = 20;
					else if (leave && (p.locX > 2756 && p.locX < 2908 || p.locX > 3044)) up = 22;
					else if ((play == "closeattack" && bt < 6 || play == "run" && dx < 70) && facing && p.status == "ground") { jump = 40; jumpDir = want; go = want; }
					else if ((play == "telin" || play == "telout") && dx < 90) go = -want;
					else if (play == "cover" && dx < 70) go = -want;
					else if ((play == "aim" && bt < 10 || play == "turn" || !still && !facing) && dx > 100) go = want;
					else if (p.playerDir != want) go = want;
					if (go == -want && (p.locX < 2770 && go < 0 || p.locX > 3205 && go > 0)) go = 0;
					fire = p.playerDir == want;
					duck = go == 0 && standStill >= 4 && (play == "shoot" || play == "aim" || play == "cover");
				}
				else if (p.playerDir != want) go = want;
			}
			else if (status == "play" && p.gameStatus == "play" && stage == 1 && snakeOn != 1)
			{
				if (p.locX > 2762) go = -1;
				else if (p.locX < 2755) go = 1;
			}
			else if (status == "play" && p.gameStatus == "play" && stage == 1)
			{
				// Lanes: 0 = y 208, 1 = y 272, 2 = y 336.
				Func<float, int> laneOf = y => y >= 300 ? 2 : y >= 236 ? 1 : 0;
				SpriteObject head = Field<SpriteObject>(snake, typeof(EnemyCyraSnake), "head");
				int pl = laneOf(p.locY), lvl = Field<int>(snake, typeof(EnemyCyraSnake), "levelNr");
				maxMoves = Math.Max(maxMoves, Field<int>(snake, typeof(EnemyCyraSnake), "moves"));
				string run = Field<string>(snake, typeof(EnemyCyraSnake), "runStatus");
				float sx = Field<float>(snake, typeof(EnemyCyraSnake), "x");
				int coming = -1;
				if (run == "effect") coming = lvl;
				else if (head.direction == -1 && head.x + 20 > p.locX && sx < 2850) coming = lvl;
				else if (head.direction == 1 && head.x - 20 < p.locX) coming = lvl;
				if (up == 0 && dropping == 0 && p.status == "ground")
				{
					if (coming == pl) { if (pl == 0) dropping = 20; else up = 22; }
					else if (p.locX > 2762) go = -1;
					else if (p.locX < 2755) go = 1;
				}
			}
			else if (status == "play" && p.gameStatus == "play" && stage == 2)
			{
				if (p.locY < 300 && p.status == "ground" && dropping == 0) dropping = 20;
				else if (p.locX > 2736) go = -1;
				else if (p.playerDir != 1) go = 1;
				fire = p.playerDir == 1;
				duck = go == 0 && standStill >= 4;
			}
			if (up > 0) up--;
			if (dropping > 0) dropping--;
			if (up > 0 || dropping > 0) go = 0;
			standStill = go == 0 && jump == 0 ? standStill + 1 : 0;
			Hold(KeyCode.V, jump > 26 || up > 2 || dropping > 0 && dropping < 14);
			Hold(KeyCode.DownArrow, duck || dropping > 0);
			cHeld = FireHeld(fire, cHeld, p);
			Hold(KeyCode.C, cHeld > 0);
			Hold(KeyCode.RightArrow, go == 1); Hold(KeyCode.LeftArrow, go == -1);
			Host.Frame();
		}
		Hold();
		string state = $"backup {wave.Count} ({wave.Count(e => e.health <= 0)} down), Cyra health {boss.health}, stage {Field<int>(boss, typeof(EnemyCyra), "stageNr")}, snake passes {maxMoves}, big snake from {bigSnakeHealth}, deaths {game.deaths}, after {f} frames; " + string.Join(", ", seen.Select(kv => kv.Key + " " + kv.Value));
		// On foot she was hurt to half (her snake stage began), her backup (the two gunmen of the level's object file
		// whose bountyhurt 30 her SetBountyHurt("bounty", 0.3f) releases) was shot down, the snake's passes were
		// outlived, the big snake was beaten and her death ended the level.
		Assert.True(toSnake, state);
		Assert.True(wave.Count == 2, state);
		Assert.True(wave.All(e => e.health <= 0 && Field<string>(e, "bountyId") == "bounty"), state);
		Assert.True(maxMoves >= 5, state);
		Assert.True(bigSnakeHealth > 0, state);
		Assert.True(game.gameStatus == "levelDone", state);
		Assert.Equal(0, boss.health);
		Assert.Equal(0, game.deaths);
		Assert.True(g.RunUntil(() => g.MenuId == "LevelCompleteStory", 600));
	}
}
