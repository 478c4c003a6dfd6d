
/// <summary>
/// Takes a position and version name; the constructor body does nothing.
/// </summary>
public class MiniGamePickup : GeneralObject
{
	public MiniGamePickup (Main inMain, int inX, int inY, string inVersion = "bike")
	{
	
	}
}
