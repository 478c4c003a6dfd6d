using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>4-5 by play, up to the mech's fight (4-5a).</summary>
public partial class BossTests
{
	/// <summary>
	/// 4-5 by play up to the mech's fight: from AtLevel(3, 4), run right through the level to x 8000, where ShogunIntro
	/// fades the music and screen and loads the boss part 4-5a ("No1_Suspects"). The players start at the top of the
	/// tower, in the mech's last appear area, so its intro runs (landing, talk, name and health bar) and the fight
	/// starts: returns once the players can move. About 4800 frames.
	/// </summary>
	internal static EnemyShogunMechSystem PlayToMechFight(GameRun g)
	{
		Game game = g.main.game;
		Assert.Equal("4-5_no1_suspects", g.main.devLevelName);
		Assert.True(g.Advance(() => game.gameStatus == "gotoboss", 6000), "at " + game.player.locX + " " + game.gameStatus);
		Assert.True(game.player.locX >= 8000);
		Assert.True(g.RunUntil(() => g.main.devLevelName == "4-5a_no1_suspects" && game.gameStatus == "play", 1500), g.main.devLevelName + " " + game.gameStatus);
		Assert.True(game.gameValues.GetIsBossLevel());
		EnemyShogunMechSystem mech = Assert.Single(game.objectArray.OfType<EnemyShogunMechSystem>());
		Assert.Equal(6000, mech.shogun.health);
		// The intro: the players can't move until the fight starts.
		Assert.True(g.RunUntil(() => mech.intro != null, 120));
		Assert.False(game.okMove);
		Assert.True(g.RunUntil(() => mech.intro == null && game.okMove, 1500));
		Assert.Equal("takeoff", Field<string>(mech.shogun, typeof(Enemy2), "playStatus"));
		Assert.Equal(0, game.deaths);
		return mech;
	}
}
