/// <summary>
/// Indices into LevelCompleteBase.guiObjects: 2 is the portrait border, 3 the bounty portrait.
/// </summary>
public enum Goi
{
	bountyMarkIcon = 2,
	bountyAlive = 3
}
