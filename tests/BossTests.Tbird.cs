using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Tbird, the bounty of level 3-2, by play.</summary>
public partial class BossTests
{
	/// <summary>
	/// Good play against Tbird (EnemyTbird), who hovers on his jetpack at the rows y 186, 250, 314, 380 and 424 of two
	/// columns (x 7690 and 8020) and fires his rifle straight ahead (at his y - 27) once he has stopped at a row.
	/// Stand on the platform at y 320, 6 px under his row 314, at x 7750: out of his kick's reach (30 px) at either
	/// column. Jump up the platforms to it (each full jump climbs one); pushed off it, walk back and climb again.
	/// There, duck and fire: a ducking player's body (the 27 px over the feet) lies under the shots from row 314, and
	/// the other rows' shots pass above or below it, while the player's own shots (31 px over the feet) hit him
	/// whenever he is within about 30 px of that height (row 314, and on his way to and from it).
	/// Face him, or the nearer of his homing missiles (stages 2 and 3): they climb from his launch across the
	/// player's line of fire and are shot down there, some 200 px away.
	/// </summary>
	static bool FightTbird(GameRun g, Func<bool> inUntil, int inMaxFrames)
	{
		Game game = g.main.game;
		const float spotX = 7750, spotY = 320;
		int jump = 0, cHeld = 0;
		for (int f = 0; f < inMaxFrames && !inUntil(); f++)
		{
			Player p = game.player;
			EnemyTbird t = game.objectArray.OfType<EnemyTbird>().FirstOrDefault();
			if (t == null || p.gameStatus != "play") { Hold(); jump = cHeld = 0; Host.Frame(); continue; }
			object missile = Field<IList>(t, "stingerUseList").Cast<object>().Where(m => Field<bool>(m, "active"))
				.OrderBy(m => Math.Abs(Field<float>(m, "x") - p.locX)).FirstOrDefault();
			float aimX = missile != null ? Field<float>(missile, "x") : t.x;
			int want = aimX > p.locX ? 1 : -1;
			KeyCode move = KeyCode.None;
			if (jump > 0) jump--;
			if (jump == 0 && p.status == "ground" && p.locY > spotY + 4) jump = 20;
			if (Math.Abs(p.locX - spotX) > 12) move = p.locX < spotX ? KeyCode.RightArrow : KeyCode.LeftArrow;
			else if (p.playerDir != want) move = want == 1 ? KeyCode.RightArrow : KeyCode.LeftArrow;
			bool there = jump == 0 && p.status == "ground" && Math.Abs(p.locY - spotY) < 4 && move == KeyCode.None;
			cHeld = FireHeld(there, cHeld, p);
			Hold(move, jump > 2 ? KeyCode.V : KeyCode.None, there ? KeyCode.DownArrow : KeyCode.None, cHeld > 0 ? KeyCode.C : KeyCode.None);
			Host.Frame();
		}
		Hold();
		return inUntil();
	}

	/// <summary>
	/// Level 3-2 from its start: run right to x 7522, where Tbird's bounty begins (the players are set down at x 7660
	/// on the floor at y 416). He flies in with 1750 health and is beaten by play (FightTbird) through his three
	/// stages (missiles from 60% health, row tracking from 25%). His death (Enemy2.DoDying) calls Game.StartLevelDone:
	/// the player stands in victory and the story's level-complete page shows.
	/// </summary>
	[Fact]
	public void TbirdBountyFightEndsLevel3_2()
	{
		GameRun g = AtLevel(2, 1);
		Game game = g.main.game;
		Assert.Equal("3-2_heatseekers", g.main.devLevelName);
		Assert.True(g.Advance(() => game.atBounty, 6000), "at " + game.player.locX);
		Assert.True(g.RunUntil(() => game.atBounty && game.player.gameStatus == "play", 1500));
		Assert.Equal(416, game.player.locY);
		EnemyTbird tbird = Assert.Single(game.objectArray.OfType<EnemyTbird>());
		Assert.Equal(1750, tbird.health);
		Assert.True(FightTbird(g, () => game.gameStatus == "levelDone", 12000),
			$"Tbird health {tbird.health} stage {Field<int>(tbird, "stageNr")}, deaths {game.deaths}");
		Assert.Equal(0, game.deaths);
		Assert.Equal(3, Field<int>(tbird, "stageNr"));
		Assert.Equal(0, tbird.health);
		Assert.Equal("victory", game.player.gameStatus);
		Assert.True(g.RunUntil(() => g.MenuId == "LevelCompleteStory", 600));
	}
}
