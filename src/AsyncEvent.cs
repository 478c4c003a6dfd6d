/// <summary>
/// A storage operation MainMenu waits for.
/// </summary>
public enum AsyncEvent
{
	InitiateStorage,
	LoadInfo,
	SaveInfo,
	LoadSlot,
	SaveSlot,
	DeleteSlot,
	LoadHighscore,
	SaveHighscore
}
