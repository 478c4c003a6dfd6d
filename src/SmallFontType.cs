/// <summary>
/// Text versions for the small font (Gfx.GetSmallTextSize, GetSmallTextSprite, AddSmallText).
/// </summary>
public static class SmallFontType {
	public const int HudBlack = 2;
	// The computer map's console print; matches its default print version 3.
	public const int ConsoleText = 3;
	public const int LevelText = 4;
}
