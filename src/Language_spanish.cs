/// <summary>
/// Glyph tables for the spanish font. The game has English texts only, which every language shows,
/// so the spanish tables hold the same characters at the same places as the English ones.
/// </summary>
public class Language_spanish : Language_english
{
}
