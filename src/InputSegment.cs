/// <summary>
/// One recorded change of a player's nine keys: time is the number of frames the previous state
/// was held. A struct, because Recorder adds the same local to its lists again and again and each
/// entry must keep its own copy.
/// </summary>
public struct InputSegment
{
	public int time;
	public bool rightKey;
	public bool leftKey;
	public bool jumpKey;
	public bool shootKey;
	public bool throwKey;
	public bool actionKey;
	public bool duckKey;
	public bool coverKey;
	public bool dashKey;
}
