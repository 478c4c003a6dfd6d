/// <summary>
/// Achievement id. Values are 1-based: Achievements.GetAchievementID(value) reads
/// achievementIDs[value - 1], so each value is the position of its Steam name in that table.
/// None (0) is the placeholder before the first.
/// </summary>
public enum Achievement
{
	None = 0,
	NormalMaxed = 1,		// mercenary
	HardMaxed = 2,			// contractkiller
	BadassMaxed = 3,		// assassin
	GameComplete = 4,		// hunter
	SecretsFound = 5,		// noseforeastereggs
	GrenadeDog = 6,			// playfetch
	RetryLevel = 7,			// icandobetter
	Goal = 9,				// slapshot
	CarsDestroyed = 10,		// cannonballrun
	BossDeath = 12,			// illbeback
	TonyDeath = 13,			// loyalcustomer
	SidGuitar = 14,			// looksthatkill
	BossLastLife = 15,		// aintgottimetobleed
	NoWeapons = 16,			// thisismyboomstick
	SukiMissile = 17,		// tasteofherownmedicine
	BaseballBatStreak = 18,	// baseballfury
	DontSkip = 19			// everlastingpatience
}
