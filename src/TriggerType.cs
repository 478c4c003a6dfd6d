/// <summary>
/// Condition of a Trigger.Element.
/// </summary>
public enum TriggerType
{
	PlayerEnter,
	EnemiesDead,
	Delay,
	Action,
	WaitNoTalk
}
