/// <summary>
/// Kind of score pickup. None is 0 (callers test pickupScore != 0). DevLoader turns level data
/// score types 1 to 3 into 4 to 6, the bronze, silver and gold skulls.
/// </summary>
public enum ScoreType
{
	None,
	Life,
	BronzeCash,
	SilverCash,
	BronzeSkull,
	SilverSkull,
	GoldSkull,
	SilverCoins,
	GoldCoins,
	SilverWatch,
	GoldWatch,
	SilverDonkey,
	GoldDonkey,
	SilverDollar,
	GoldDollar,
	SilverCircuit,
	GoldCircuit,
	PearlNecklace,
	GoldBar
}
