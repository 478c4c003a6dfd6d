/// <summary>
/// HUD bonus popup kind; Hud makes one HudPopup per value.
/// </summary>
public enum Popup
{
	None,
	HotSwap,
	MeleeKill,
	FireKill,
	ExtraKills,
	ExplosionKill,
	KickShot,
	KickShaft,
	BarrelKick
}
