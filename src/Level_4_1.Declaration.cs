using UnityEngine;

public partial class Level_4_1 : LevelBase
{
}
