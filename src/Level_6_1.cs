using UnityEngine;

/// <summary>
/// 6-1_test mirrors 4-1 (LevelObjects places the same sisters, waterfalls and rain), so it uses
/// 4-1's map.
/// </summary>
public class Level_6_1 : Level_4_1
{
}
