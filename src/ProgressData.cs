/// <summary>
/// Keeps run progress. ClearStoredLevelData empties it, sets checkpoint to true, and replaces
/// stashTaken with a fresh 32-slot array of false.
/// </summary>
public class ProgressData
{
	public bool levelDataStored;

	public bool checkpoint;

	public bool storeItems;

	public int time;

	public int continues;

	public bool[] stashTaken = new bool[32];

	public int unclaimedKills;

	public void ClearStoredLevelData()
	{
		levelDataStored = false;
		checkpoint = true;
		storeItems = false;
		time = 0;
		continues = 0;
		stashTaken = new bool[32];
		unclaimedKills = 0;
	}
}
