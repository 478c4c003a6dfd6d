/*
 * Gives Level_2_3 a public parameterless constructor with an empty body.
 */
using UnityEngine;

public partial class Level_2_3 : LevelBase
{
	/// <summary>
	/// Only the implicit parameterless LevelBase constructor runs here.
	/// </summary>
	public Level_2_3()
	{
	}
}
