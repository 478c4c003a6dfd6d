/*
 * Serializable highscore store: per-area entry lists, per-level top scores and load-status flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HighscoreData
{
    public bool loaded;
    public bool attemptedLoad;
    public List<AreaScore>[] areaHighscore;
    public int[][] levelTopScore;

    public HighscoreData()
    {
    }
}
