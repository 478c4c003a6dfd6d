/// <summary>
/// Glyph tables for the italian font. The game has English texts only, which every language shows,
/// so the italian tables hold the same characters at the same places as the English ones.
/// </summary>
public class Language_italian : Language_english
{
}
