/// <summary>
/// Text versions for the normal-size font (Gfx.GetTextSize, GetTextSprite, AddText).
/// </summary>
public static class FontType {
	// The computer map's large console print; matches its default print version 3.
	public const int ConsoleSpeech = 3;
}
