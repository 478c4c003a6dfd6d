using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public partial class BossTests
{
	/// <summary>
	/// Area 3's bounty beaten by play: 3-4 from its start, past the monster truck, into Takeo's arena at x 7314.
	/// Stage 1-2 (Takeo rides the swinging cauldron, x 7390-7998, until 35% health): the hunter stands left of the
	/// swing and fires as it comes by. Stage 3 (he climbs out of the lava onto the platforms): the hunter goes to his
	/// platform, faces him, fires, and jumps over him when he comes close. His death ends the level.
	/// </summary>
	[Fact]
	public void TakeoBountyFightEndsLevel3_4()
	{
		GameRun g = AtLevel(2, 3);
		Game game = g.main.game;
		Assert.Equal("3-4_heatseekers", g.main.devLevelName);
		// The truck's cutscene (x 4340) pauses play; the run key is pressed again after it.
		for (int i = 0; i < 12 && !game.atBounty; i++) { g.Advance(() => game.atBounty, 600); g.RunUntil(() => false, 2); }
		Assert.True(game.atBounty, "at " + game.player.locX);
		EnemyTakeo takeo = Assert.Single(game.objectArray.OfType<EnemyTakeo>());
		Assert.Equal(2600, takeo.health);
		Assert.True(FightTakeo(g, () => game.gameStatus == "levelDone", 9000), $"Takeo health {takeo.health}, deaths {game.deaths}");
		Assert.Equal(0, takeo.health);
		Assert.Equal("victory", game.player.gameStatus);
		Assert.True(g.RunUntil(() => g.MenuId == "LevelCompleteStory", 600));
	}

	/// <summary>Keys for the Takeo fight, changed only when the wanted set changes (a key let up and pressed again
	/// in one frame reads as let go).</summary>
	static bool FightTakeo(GameRun g, Func<bool> inUntil, int inMaxFrames)
	{
		Game game = g.main.game;
		int jump = 0, drop = 0, steady = 0;
		float lastY = 0;
		KeyCode jumpDir = KeyCode.None;
		var want = new HashSet<KeyCode>();
		for (int f = 0; f < inMaxFrames && !inUntil(); f++)
		{
			Player p = game.player;
			EnemyTakeo boss = game.objectArray.OfType<EnemyTakeo>().FirstOrDefault();
			if (boss != null) { steady = Math.Abs(boss.y - lastY) < 0.5f ? steady + 1 : 0; lastY = boss.y; }
			want.Clear();
			if (jump > 0)
			{
				if (jumpDir != KeyCode.None) want.Add(jumpDir);
				if (--jump > 0) want.Add(KeyCode.V);
			}
			else if (drop > 0)
			{
				want.Add(KeyCode.DownArrow);
				if (drop < 14 && drop > 2) want.Add(KeyCode.V);
				drop--;
			}
			else if (boss != null && p.gameStatus == "play" && p.status == "ground")
			{
				float dx = boss.x - p.locX, dy = boss.y - p.locY;
				KeyCode toBoss = dx > 0 ? KeyCode.RightArrow : KeyCode.LeftArrow;
				if (boss.health > 2600 * 0.35f)
				{
					// On the cauldron: wait at x 7286-7302 on the walk row, facing right.
					if (p.locY < 340) drop = 20;
					else if (p.locX > 7302) want.Add(KeyCode.LeftArrow);
					else if (p.locX < 7286 || p.playerDir != 1) want.Add(KeyCode.RightArrow);
				}
				else if (Math.Abs(dx) < 50 && Math.Abs(dy) < 30) { jumpDir = p.locY > 400 ? KeyCode.None : toBoss; jump = 30; }
				else if (Math.Abs(dy) > 12 && steady > 20)
				{
					// To his platform: down onto the low one (x 7568-7808) from above it, straight up by a jump.
					if (dy > 0 && p.locX < 7584) want.Add(KeyCode.RightArrow);
					else if (dy > 0 && p.locX > 7792) want.Add(KeyCode.LeftArrow);
					else if (dy > 0) drop = 20;
					else { jumpDir = KeyCode.None; jump = 30; }
				}
				else if (Math.Abs(dx) > 160 || p.playerDir != (dx > 0 ? 1 : -1)) want.Add(toBoss);
			}
			if (f % 8 < 4) want.Add(KeyCode.C);
			if (f % 40 < 2) want.Add(KeyCode.Z);
			Hold(want.ToArray());
			Host.Frame();
		}
		Hold();
		Host.Frame();
		return inUntil();
	}
}
