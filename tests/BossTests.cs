using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Bounty bosses (job 13): the boss part changes (GoToBoss) that lead into the fights.</summary>
public partial class BossTests
{
	static string Status(GameRun g) => g.main.mainMenu.active?.GetStatus();
	static void Down(KeyCode k) => GameRun.Down(k);
	static void Up(KeyCode k) => GameRun.Up(k);
	static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

	/// <summary>Frames fire has been held: pressed for 4 frames as soon as the gun is ready again (held throughout with
	/// inAutomatic), 0 when not firing.</summary>
	static int FireHeld(bool inFire, int inHeld, Player inPlayer, bool inAutomatic = false) =>
		inFire && (inAutomatic || (inHeld > 0 ? inHeld < 4 : inPlayer.playerShootTime == 0)) ? inHeld + 1 : 0;

	/// <summary>A boss's private field inName, as declared by inType.</summary>
	static T Field<T>(object inObj, Type inType, string inName) =>
		(T)inType.GetField(inName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(inObj);

	/// <summary>The field inName of the object's class or the nearest base class that declares it.</summary>
	static T Field<T>(object inObj, string inName)
	{
		for (Type t = inObj.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo fi = t.GetField(inName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
			if (fi != null) return (T)fi.GetValue(inObj);
		}
		throw new MissingFieldException(inName);
	}

	/// <summary>Holds or lets go of a key, sending only the change (a key let go and pressed in one frame reads as let go).</summary>
	static void Hold(KeyCode k, bool inDown)
	{
		if (inDown && held.Add(k)) Down(k);
		else if (!inDown && held.Remove(k)) Up(k);
	}

	/// <summary>Holds exactly these keys this frame, sending only the changes.</summary>
	static void Hold(params KeyCode[] inKeys)
	{
		foreach (KeyCode k in held.ToArray()) if (Array.IndexOf(inKeys, k) < 0) Hold(k, false);
		foreach (KeyCode k in inKeys) if (k != KeyCode.None) Hold(k, true);
	}

	/// <summary>A story slot with every level before level inLevel (0-4) of area inArea done and the rest locked, made by a
	/// new story and the game's own save (GameData.StartSaveSlot); loaded from the slot menu in a fresh start, its map
	/// engages that level. The game runs at the video menu's fixed 60 fps.</summary>
	internal static GameRun AtLevel(int inArea, int inLevel = 4)
	{
		GameRun g = new GameRun();
		g.ToStartMenu();
		for (int i = 0; i < 40 && !(g.MenuId == "ComputerMap" && Status(g) == "area"); i++) g.Press(KeyCode.Return, 20);
		GameData data = g.main.gameData;
		for (int a = 0; a <= inArea; a++)
		{
			data.SetAreaState(a, "open");
			data.areaData[a].briefPlayed = true;
			data.areaData[a].areaShown = true;
			for (int l = 0; l < 5; l++) data.SetLevelState(a, l, a < inArea || l < inLevel ? "killed" : l == inLevel ? "open" : "locked", 3600, true, true, true);
		}
		data.StartSaveSlot();
		PickFixed60Fps(g);
		GameRun h = new GameRun(g.saves);
		h.ToStartMenu();
		FlowTests.ToPlay(h);
		return h;
	}

	/// <summary>The video menu's fixed 60 fps, saved in g's preferences for the next start in its saves folder: in auto
	/// mode a busy machine's late frames switch the game to two steps a frame, and the play scripts, which read its state
	/// each frame, would play another fight.</summary>
	internal static void PickFixed60Fps(GameRun g)
	{
		g.main.preferences.SetInt("fps", 60);
		g.main.preferences.SaveCheck();
	}

	/// <summary>The level enemies in the fight: active, alive and hittable, and neither appearing nor dying.</summary>
	static IEnumerable<Enemy> Foes(Game inGame) => inGame.objectArray.OfType<Enemy>().Where(e => e.isActive && e.health > 0 && e.canBeHurt
		&& e.enemyStatus != "appear" && e.enemyStatus != "dying" && e.enemyStatus != "dead");

	/// <summary>An enemy gunman's shot (no owner) at the player's chest (30 px up) that is within 80 px of him, or less
	/// than 24 px past.</summary>
	static bool GunmanShotNear(Game inGame, Player inPlayer) => inGame.bulletArray.Take(inGame.bulletLength).Any(b => b.owner == null
		&& b.damage > 0 && b.speedX != 0 && Math.Abs(b.y - (inPlayer.locY - 30)) < 12 && (inPlayer.locX - b.x) * Math.Sign(b.speedX) is > -24 and < 80);

	/// <summary>Down and jump drop through the platforms below until the player stands at inY or lower.</summary>
	static void DropTo(GameRun g, float inY)
	{
		Player p = g.main.game.player;
		for (int i = 0; i < 40 && p.locY < inY; i++)
		{
			Down(KeyCode.DownArrow);
			g.RunUntil(() => false, 5);
			g.Press(KeyCode.V, 12);
			Up(KeyCode.DownArrow);
			g.RunUntil(() => false, 3);
		}
	}
}
