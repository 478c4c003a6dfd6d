/*
 * Declares Level_2_2's public parameterless constructor, which adds no setup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class Level_2_2 : LevelBase
{
    /// <summary>
    /// Construction runs only LevelBase's parameterless constructor.
    /// </summary>
    public Level_2_2()
    {

    }
}
