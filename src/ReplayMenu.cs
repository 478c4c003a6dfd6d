using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

public class ReplayMenu : MenuPage
{
	public override void Init(Main inMain)
	{
		this.menuId = "DevReplayList";
		this.headlineString = "replays";
		string[] files = Directory.GetFiles(Application.persistentDataPath, "*.hrec");
		this.se = new string[files.Length + 1];
		for (int i = 0; i < files.Length; i++)
		{
			// Removes the folder path, separators and the .hrec extension and lowercases the rest,
			// so a saved replay shows as its bare name.
			this.se[i] = files[i].Replace(Application.persistentDataPath, "").Replace(Path.DirectorySeparatorChar.ToString(), "").Replace('I', 'i').ToLower().Replace(".hrec", "");
		}
		// The last row is always back, even when no replay files exist.
		this.se[this.se.Length - 1] = "back";
		// With more than seven rows, counting back, the list is laid out two columns wide.
		if (this.se.Length > 7)
		{
			this.menuWidth = 2;
		}
		base.Init(inMain);
		this.main.GetFade().FadeOut(null, 10, 0);
	}

	public override bool ClickStart(int player, int button)
	{
		if (this.InputDenied(player) || button != 0)
		{
			return false;
		}
		if (this.sf == this.se.Length - 1)
		{
			this.mainMenu.StartStartMenu();
			return true;
		}
		return false;
	}

	public override bool ClickBack(int player)
	{
		if (this.InputDenied(player))
		{
			return false;
		}
		this.mainMenu.StartStartMenu();
		return true;
	}
}
