/*
 * Gives Level_3_5 a public parameterless constructor that only runs the LevelBase constructor,
 * adding no setup of its own.
 */
using UnityEngine;

public partial class Level_3_5 :LevelBase
{
    public Level_3_5()
        : base() { }
}
