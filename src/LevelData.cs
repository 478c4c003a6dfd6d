using System;
using UnityEngine;

/// <summary>
/// A level's progress in AreaData: its state ("locked", "open" or "killed"), best time, and the
/// kills, survive and stash bounty flags.
/// </summary>
[Serializable]
public class LevelData
{
	public string state;
	public int time;
	public bool kills;
	public bool survive;
	public bool stash;
}
