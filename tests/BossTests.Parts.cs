using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The boss parts of areas 1 and 2 by play.</summary>
public partial class BossTests
{
	/// <summary>
	/// 1-5's walk to Troy Lawman: run right along the street (past the riot's hammer and taxi wave at x 4360-4964) to
	/// x 8100, where TroyToRiot fades the screen and loads the boss part 1-5a (GameValues bossVersion "Hoodlum"). Troy's
	/// intro walks the player in and hands control back with the player on the arena floor at y 448 and Troy's mech at
	/// x 656, shield whole; the floor is solid and the height of his shield platform (y 400) stays free until he lays it.
	/// </summary>
	[Fact]
	public void Job13_RiotWalkTakesTroyBossPartChange()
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
		Assert.Equal(1070, sys.troy.health);
		Assert.Equal(656, Field<SpriteObject>(sys.troy, typeof(TroyLawman), "mech").x);
		Assert.Equal(850, Field<int>(sys.troy, typeof(TroyLawman), "shieldHealth"));
		Assert.Equal(448, game.player.locY);
		Assert.Equal("ground", game.player.status);
		Assert.False(game.IsLocGround(300, 400));
		// Down and jump drop through a platform: not through this floor.
		Hold(KeyCode.DownArrow, KeyCode.V);
		g.RunUntil(() => false, 12);
		Hold();
		Assert.True(g.RunUntil(() => game.player.status == "ground", 120));
		Assert.Equal(448, game.player.locY);
	}
}
