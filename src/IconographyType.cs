/// <summary>
/// Which button glyphs a player's prompts show.
/// </summary>
public enum IconographyType
{
	Keyboard,
	KeyboardAndMouse,
	Gamepad,
	Touch
}
