/// <summary>
/// Menu button numbers passed to ClickStart; b1 is the confirm button 0.
/// </summary>
public enum Pts
{
	b1 = 0
}
