using UnityEngine;
using UnityEngine.SceneManagement;

public partial class Level_3_3 : LevelBase
{
}
