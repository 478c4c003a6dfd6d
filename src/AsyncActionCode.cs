/// <summary>
/// The save action a retry message repeats.
/// </summary>
public enum AsyncActionCode
{
	None,
	SaveInfo,
	SaveSlot,
	DeleteSlot
}
