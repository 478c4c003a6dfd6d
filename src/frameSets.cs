/// <summary>
/// Enemy graphics set numbers, as the enemy version passed to SetEnemyVars. The hammer man is
/// enemy 38 (DevLoader creates EnemyHammer for ver 38).
/// </summary>
public enum frameSets
{
	hammer = 38
}
