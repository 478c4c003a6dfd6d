/// <summary>
/// Which button glyphs a player's prompts show.
/// </summary>
public enum IconographyType
{
	Keyboard,
	KeyboardAndMouse = Keyboard, // the slot and hunter menus' name for keys
	Gamepad,
	Touch
}
