/// <summary>
/// Game mode held in GameData.gameMode. Story is 0: ComputerLevelBounty tests (int)gameMode == 0
/// for the story map.
/// </summary>
public enum GameMode
{
	Story,
	Arcade,
	Survival,
	Adventure = Story // the car intro's name for the story
}
