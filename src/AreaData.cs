/*
 * Serializable per-area progress record: a state string, two flags and per-level data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AreaData
{
	public AreaData()
	{
    }

    public string state;
    public bool briefPlayed;
    public bool areaShown;
    public List<LevelData> levels;
}
