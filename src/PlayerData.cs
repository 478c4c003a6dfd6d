/// <summary>
/// Holds one player's level state: health, main and throwable weapons with ammo, swap weapon,
/// scores and kills. ClearStoredLevelData sets health back to 100 and empties everything else.
/// </summary>
public class PlayerData
{
	public int health = 100;

	public string weapon;

	public int ammo;

	public string throwable;

	public int throwableAmmo;

	public int swapWeaponId;

	public int swapWeaponAmmo;

	public int score;

	public int bonusScore;

	public int deadScore;

	public int deadBonusScore;

	public int kills;

	public void ClearStoredLevelData()
	{
		health = 100;
		weapon = null;
		ammo = 0;
		throwable = null;
		throwableAmmo = 0;
		swapWeaponId = 0;
		swapWeaponAmmo = 0;
		score = 0;
		bonusScore = 0;
		kills = 0;
		deadScore = 0;
		deadBonusScore = 0;
	}
}
