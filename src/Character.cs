/// <summary>
/// Playable character. Saves store it as a byte and Snd indexes its per-character clip counts by
/// it, so the three hunters come first in the order ChoosePlayerMenu uses (0 Mamba, 1 SawJaw,
/// 2 MowMan); None follows them so it also fits in a byte.
/// </summary>
public enum Character
{
	Mamba,
	SawJaw,
	MowMan,
	None,
	SawBlade
}
