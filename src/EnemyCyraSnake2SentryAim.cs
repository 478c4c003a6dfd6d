/// <summary>
/// Fixed object at x 3145 and given height; always active, health 100.
/// </summary>
public class EnemyCyraSnake2SentryAim : GeneralObject
{
	public EnemyCyraSnake2SentryAim(Main inMain, int inY)
		: base()
	{
		SetGeneralVars(inMain, 3145, inY);
		keepActive = true;
		health = 100;
	}
}
