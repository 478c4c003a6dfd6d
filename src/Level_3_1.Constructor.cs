/*
 * Gives Level_3_1, a LevelBase subclass, an explicit public parameterless constructor.
 */
using UnityEngine;

public partial class Level_3_1 : LevelBase
{
    /// <summary>
    /// The empty body adds nothing beyond the implicit LevelBase() call.
    /// </summary>
    public Level_3_1()
    {
    }
}
