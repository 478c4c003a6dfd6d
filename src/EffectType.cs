/// <summary>
/// Named animation speeds (ticks per frame) for Effects.AddEffect.
/// </summary>
public static class EffectType {
	public const int Spark = 2;
}
