/// <summary>
/// Glyph tables for the german font. The game has English texts only, which every language shows,
/// so the german tables hold the same characters at the same places as the English ones.
/// </summary>
public class Language_german : Language_english
{
}
