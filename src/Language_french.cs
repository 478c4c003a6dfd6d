/// <summary>
/// Glyph tables for the french font. The game has English texts only, which every language shows,
/// so the french tables hold the same characters at the same places as the English ones.
/// </summary>
public class Language_french : Language_english
{
}
