/*
 * Builds per-character lookup tables that tell the font code which rectangle of a bitmap sheet to
 * copy for each char and how far to advance afterwards. Each getter builds a new Dictionary<char,
 * int[]> on every call, so callers may change the arrays they receive. GetNormalCharacters relies
 * on that: it takes the small table and raises the fifth field of every entry. The small and title
 * tables list the same characters in the same ascending code-point order. Each glyph sits directly
 * after the previous one, so an x value is always the previous x plus the previous width.
 * GetVersionHeight returns a plain constant and touches none of the tables.
 */
using System.Collections.Generic;

/// <summary>
/// English glyph tables for the bitmap fonts, in the shape of the other Language_ classes: every
/// entry maps a char to {x, y, width, height, last field}, x and y being the glyph's top-left
/// corner on the font sheet in pixels and the width also being how far the next glyph moves on.
/// The tables hold printable ASCII and every other character the game's texts use: the accented
/// letters of the language menu and the credits, the Cyrillic letters of the gang and hunter
/// names written in the code, the arrow keys and the square and dot signs.
/// </summary>
public class Language_english : LanguageBase
{
	/// <summary>
	/// Small glyphs are 8 pixels tall, packed left to right in rows at y = 0, 8, 16 and so on;
	/// the last field is 0. A new dictionary with new arrays is built on every call, which
	/// GetNormalCharacters relies on.
	/// </summary>
	public override Dictionary<char, int[]> GetSmallCharacters()
	{
		// Entries are added in sheet order, so each x is the sum of all earlier widths on the row.
		// Inserting a glyph in the middle means shifting the x of every later glyph by the new
		// width, or the rectangles would overlap their neighbours' art.
		Dictionary<char, int[]> characters = new Dictionary<char, int[]>();
		// Worked trace: ' ' spans x 0 to 2 with width 3, so '!' starts at 3, and '!' with width 2
		// puts '"' at 5. Dictionary.Add throws ArgumentException on a key already present, so
		// listing a char twice fails the whole call rather than overwriting the earlier entry.
		characters.Add(' ', new int[]{0, 0, 3, 8, 0});
		characters.Add('!', new int[]{3, 0, 2, 8, 0});
		characters.Add('"', new int[]{5, 0, 4, 8, 0});
		characters.Add('#', new int[]{9, 0, 6, 8, 0});
		characters.Add('$', new int[]{15, 0, 5, 8, 0});
		characters.Add('%', new int[]{20, 0, 6, 8, 0});
		characters.Add('&', new int[]{26, 0, 6, 8, 0});
		characters.Add('\'', new int[]{32, 0, 2, 8, 0});
		characters.Add('(', new int[]{34, 0, 3, 8, 0});
		characters.Add(')', new int[]{37, 0, 3, 8, 0});
		characters.Add('*', new int[]{40, 0, 4, 8, 0});
		characters.Add('+', new int[]{44, 0, 5, 8, 0});
		characters.Add(',', new int[]{49, 0, 2, 8, 0});
		characters.Add('-', new int[]{51, 0, 4, 8, 0});
		characters.Add('.', new int[]{55, 0, 2, 8, 0});
		characters.Add('/', new int[]{57, 0, 4, 8, 0});
		characters.Add('0', new int[]{61, 0, 5, 8, 0});
		characters.Add('1', new int[]{66, 0, 5, 8, 0});
		characters.Add('2', new int[]{71, 0, 5, 8, 0});
		characters.Add('3', new int[]{76, 0, 5, 8, 0});
		characters.Add('4', new int[]{81, 0, 5, 8, 0});
		characters.Add('5', new int[]{86, 0, 5, 8, 0});
		characters.Add('6', new int[]{91, 0, 5, 8, 0});
		characters.Add('7', new int[]{96, 0, 5, 8, 0});
		characters.Add('8', new int[]{101, 0, 5, 8, 0});
		characters.Add('9', new int[]{106, 0, 5, 8, 0});
		characters.Add(':', new int[]{111, 0, 2, 8, 0});
		characters.Add(';', new int[]{113, 0, 2, 8, 0});
		characters.Add('<', new int[]{115, 0, 4, 8, 0});
		characters.Add('=', new int[]{119, 0, 4, 8, 0});
		characters.Add('>', new int[]{123, 0, 4, 8, 0});
		characters.Add('?', new int[]{127, 0, 5, 8, 0});
		characters.Add('@', new int[]{132, 0, 6, 8, 0});
		// Most letters and digits are 5 wide, the broad shapes (M, W, m, w, @, #, %, &) are 6, and
		// narrow marks such as 'i', 'l', ':' and '.' are 2. For example, 'A' at 138 plus 5 gives
		// 'B' its x of 143.
		characters.Add('A', new int[]{138, 0, 5, 8, 0});
		characters.Add('B', new int[]{143, 0, 5, 8, 0});
		characters.Add('C', new int[]{148, 0, 5, 8, 0});
		characters.Add('D', new int[]{153, 0, 5, 8, 0});
		characters.Add('E', new int[]{158, 0, 5, 8, 0});
		characters.Add('F', new int[]{163, 0, 5, 8, 0});
		characters.Add('G', new int[]{168, 0, 5, 8, 0});
		characters.Add('H', new int[]{173, 0, 5, 8, 0});
		characters.Add('I', new int[]{178, 0, 5, 8, 0});
		characters.Add('J', new int[]{183, 0, 5, 8, 0});
		characters.Add('K', new int[]{188, 0, 5, 8, 0});
		characters.Add('L', new int[]{193, 0, 5, 8, 0});
		characters.Add('M', new int[]{198, 0, 6, 8, 0});
		characters.Add('N', new int[]{204, 0, 5, 8, 0});
		characters.Add('O', new int[]{209, 0, 5, 8, 0});
		characters.Add('P', new int[]{214, 0, 5, 8, 0});
		characters.Add('Q', new int[]{219, 0, 5, 8, 0});
		characters.Add('R', new int[]{224, 0, 5, 8, 0});
		characters.Add('S', new int[]{229, 0, 5, 8, 0});
		characters.Add('T', new int[]{234, 0, 5, 8, 0});
		characters.Add('U', new int[]{239, 0, 5, 8, 0});
		characters.Add('V', new int[]{244, 0, 5, 8, 0});
		characters.Add('W', new int[]{249, 0, 6, 8, 0});
		characters.Add('X', new int[]{255, 0, 5, 8, 0});
		characters.Add('Y', new int[]{260, 0, 5, 8, 0});
		characters.Add('Z', new int[]{265, 0, 5, 8, 0});
		characters.Add('[', new int[]{270, 0, 3, 8, 0});
		characters.Add('\\', new int[]{273, 0, 4, 8, 0});
		characters.Add(']', new int[]{277, 0, 3, 8, 0});
		characters.Add('^', new int[]{280, 0, 4, 8, 0});
		characters.Add('_', new int[]{284, 0, 5, 8, 0});
		characters.Add('`', new int[]{289, 0, 3, 8, 0});
		characters.Add('a', new int[]{292, 0, 5, 8, 0});
		characters.Add('b', new int[]{297, 0, 5, 8, 0});
		characters.Add('c', new int[]{302, 0, 5, 8, 0});
		characters.Add('d', new int[]{307, 0, 5, 8, 0});
		characters.Add('e', new int[]{312, 0, 5, 8, 0});
		characters.Add('f', new int[]{317, 0, 4, 8, 0});
		characters.Add('g', new int[]{321, 0, 5, 8, 0});
		characters.Add('h', new int[]{326, 0, 5, 8, 0});
		characters.Add('i', new int[]{331, 0, 2, 8, 0});
		characters.Add('j', new int[]{333, 0, 3, 8, 0});
		characters.Add('k', new int[]{336, 0, 5, 8, 0});
		characters.Add('l', new int[]{341, 0, 2, 8, 0});
		characters.Add('m', new int[]{343, 0, 6, 8, 0});
		characters.Add('n', new int[]{349, 0, 5, 8, 0});
		characters.Add('o', new int[]{354, 0, 5, 8, 0});
		characters.Add('p', new int[]{359, 0, 5, 8, 0});
		characters.Add('q', new int[]{364, 0, 5, 8, 0});
		characters.Add('r', new int[]{369, 0, 4, 8, 0});
		characters.Add('s', new int[]{373, 0, 5, 8, 0});
		characters.Add('t', new int[]{378, 0, 4, 8, 0});
		characters.Add('u', new int[]{382, 0, 5, 8, 0});
		characters.Add('v', new int[]{387, 0, 5, 8, 0});
		characters.Add('w', new int[]{392, 0, 6, 8, 0});
		characters.Add('x', new int[]{398, 0, 5, 8, 0});
		characters.Add('y', new int[]{403, 0, 5, 8, 0});
		characters.Add('z', new int[]{408, 0, 5, 8, 0});
		characters.Add('{', new int[]{413, 0, 3, 8, 0});
		characters.Add('|', new int[]{416, 0, 2, 8, 0});
		characters.Add('}', new int[]{418, 0, 3, 8, 0});
		characters.Add('~', new int[]{421, 0, 4, 8, 0});
		// Past '~' the keys leave ASCII but stay in ascending code-point order, which is also
		// their left-to-right order on the sheet, down to 'ё' (U+0451) following 'я' (U+044F).
		// GetTitleCharacters repeats exactly this sequence, so a character added here belongs
		// there too.
		characters.Add('©', new int[]{425, 0, 6, 8, 0});
		characters.Add('Á', new int[]{431, 0, 5, 8, 0});
		characters.Add('×', new int[]{436, 0, 4, 8, 0});
		characters.Add('á', new int[]{440, 0, 5, 8, 0});
		characters.Add('ä', new int[]{445, 0, 5, 8, 0});
		characters.Add('å', new int[]{450, 0, 5, 8, 0});
		characters.Add('ç', new int[]{455, 0, 5, 8, 0});
		characters.Add('é', new int[]{460, 0, 5, 8, 0});
		characters.Add('ñ', new int[]{465, 0, 5, 8, 0});
		characters.Add('ó', new int[]{470, 0, 5, 8, 0});
		characters.Add('ö', new int[]{475, 0, 5, 8, 0});
		characters.Add('ń', new int[]{480, 0, 5, 8, 0});
		characters.Add('ő', new int[]{485, 0, 5, 8, 0});
		// These Cyrillic keys are separate code points from their Latin look-alikes: 'А', 'О',
		// 'С', 'Т' here and 'а', 'е', 'о', 'р', 'с', 'у', 'х' below differ from 'A', 'O', 'C',
		// 'T', 'a', 'e', 'o', 'p', 'c', 'y', 'x'. So Add raises no duplicate-key error, and a
		// string matches whichever of the two glyphs it actually contains.
		characters.Add('А', new int[]{490, 0, 5, 8, 0});
		characters.Add('Г', new int[]{495, 0, 5, 8, 0});
		characters.Add('К', new int[]{500, 0, 5, 8, 0});
		characters.Add('Л', new int[]{505, 0, 5, 8, 0});
		characters.Add('О', new int[]{510, 0, 5, 8, 0});
		characters.Add('П', new int[]{515, 0, 5, 8, 0});
		characters.Add('С', new int[]{520, 0, 5, 8, 0});
		characters.Add('Т', new int[]{525, 0, 5, 8, 0});
		characters.Add('а', new int[]{530, 0, 5, 8, 0});
		characters.Add('б', new int[]{535, 0, 5, 8, 0});
		characters.Add('в', new int[]{540, 0, 5, 8, 0});
		characters.Add('г', new int[]{545, 0, 5, 8, 0});
		characters.Add('д', new int[]{550, 0, 5, 8, 0});
		characters.Add('е', new int[]{555, 0, 5, 8, 0});
		characters.Add('ж', new int[]{560, 0, 6, 8, 0});
		characters.Add('з', new int[]{566, 0, 5, 8, 0});
		characters.Add('и', new int[]{571, 0, 5, 8, 0});
		characters.Add('й', new int[]{576, 0, 5, 8, 0});
		characters.Add('к', new int[]{581, 0, 5, 8, 0});
		characters.Add('л', new int[]{586, 0, 5, 8, 0});
		characters.Add('м', new int[]{591, 0, 5, 8, 0});
		characters.Add('н', new int[]{596, 0, 5, 8, 0});
		characters.Add('о', new int[]{601, 0, 5, 8, 0});
		characters.Add('п', new int[]{606, 0, 5, 8, 0});
		characters.Add('р', new int[]{611, 0, 5, 8, 0});
		characters.Add('с', new int[]{616, 0, 5, 8, 0});
		characters.Add('т', new int[]{621, 0, 5, 8, 0});
		characters.Add('у', new int[]{626, 0, 5, 8, 0});
		characters.Add('ф', new int[]{631, 0, 6, 8, 0});
		characters.Add('х', new int[]{637, 0, 5, 8, 0});
		characters.Add('ц', new int[]{642, 0, 5, 8, 0});
		characters.Add('ч', new int[]{647, 0, 5, 8, 0});
		characters.Add('ш', new int[]{652, 0, 6, 8, 0});
		characters.Add('щ', new int[]{658, 0, 6, 8, 0});
		characters.Add('ы', new int[]{664, 0, 6, 8, 0});
		characters.Add('ь', new int[]{670, 0, 5, 8, 0});
		characters.Add('я', new int[]{675, 0, 5, 8, 0});
		characters.Add('ё', new int[]{680, 0, 5, 8, 0});
		// The arrows and the three symbols close the row. The last one, '●', ends at 719 + 5 =
		// 724, so every small glyph lies within x 0 to 723 and y 0 to 7.
		characters.Add('←', new int[]{685, 0, 6, 8, 0});
		characters.Add('↑', new int[]{691, 0, 6, 8, 0});
		characters.Add('→', new int[]{697, 0, 6, 8, 0});
		characters.Add('↓', new int[]{703, 0, 6, 8, 0});
		characters.Add('■', new int[]{709, 0, 5, 8, 0});
		characters.Add('□', new int[]{714, 0, 5, 8, 0});
		characters.Add('●', new int[]{719, 0, 5, 8, 0});
		// Nothing here keeps a reference to the dictionary or its arrays, so the caller is their
		// only owner.
		return characters;
	}

	/// <summary>
	/// Normal glyphs use the small glyphs' rectangles with the last field raised by one.
	/// </summary>
	public override Dictionary<char, int[]> GetNormalCharacters()
	{
		// A fresh copy of the small table is taken, so the increment below cannot reach any table
		// handed out by an earlier GetSmallCharacters call.
		Dictionary<char, int[]> characters = GetSmallCharacters();
		// Enumeration visits every key exactly once, so each last field is raised exactly once.
		// The visiting order does not matter because the entries are independent arrays.
		foreach (KeyValuePair<char, int[]> entry in characters)
		{
			// Changing an element of the value array is allowed inside foreach because it alters
			// no dictionary entry. Assigning characters[entry.Key] a new array here would change
			// the collection and make the enumerator throw InvalidOperationException. Since every
			// small entry holds 0, every normal entry ends up holding 1, and fields 0 to 3 stay
			// identical to the small rectangles.
			entry.Value[4]++;
		}
		// The same dictionary object that was just modified is returned, not a copy of it.
		return characters;
	}

	/// <summary>
	/// Title glyphs come from their own sheet: 16 pixels tall, rows at y = 0, 16 and so on.
	/// </summary>
	public override Dictionary<char, int[]> GetTitleCharacters()
	{
		// Built independently rather than by scaling the small numbers, yet the widths follow one
		// fixed mapping from the small table: small widths 2, 3, 4, 5 and 6 appear here as 4, 6,
		// 8, 11 and 14.
		Dictionary<char, int[]> characters = new Dictionary<char, int[]>();
		// Trace: ' ' covers x 0 to 5, so '!' starts at 6, and being 4 wide it puts the double
		// quote at 10. A change to any one width moves every later x on the same row.
		characters.Add(' ', new int[]{0, 0, 6, 16, 0});
		characters.Add('!', new int[]{6, 0, 4, 16, 0});
		characters.Add('"', new int[]{10, 0, 8, 16, 0});
		characters.Add('#', new int[]{18, 0, 14, 16, 0});
		characters.Add('$', new int[]{32, 0, 11, 16, 0});
		characters.Add('%', new int[]{43, 0, 14, 16, 0});
		characters.Add('&', new int[]{57, 0, 14, 16, 0});
		characters.Add('\'', new int[]{71, 0, 4, 16, 0});
		characters.Add('(', new int[]{75, 0, 6, 16, 0});
		characters.Add(')', new int[]{81, 0, 6, 16, 0});
		characters.Add('*', new int[]{87, 0, 8, 16, 0});
		characters.Add('+', new int[]{95, 0, 11, 16, 0});
		characters.Add(',', new int[]{106, 0, 4, 16, 0});
		characters.Add('-', new int[]{110, 0, 8, 16, 0});
		characters.Add('.', new int[]{118, 0, 4, 16, 0});
		characters.Add('/', new int[]{122, 0, 8, 16, 0});
		characters.Add('0', new int[]{130, 0, 11, 16, 0});
		characters.Add('1', new int[]{141, 0, 11, 16, 0});
		characters.Add('2', new int[]{152, 0, 11, 16, 0});
		characters.Add('3', new int[]{163, 0, 11, 16, 0});
		characters.Add('4', new int[]{174, 0, 11, 16, 0});
		characters.Add('5', new int[]{185, 0, 11, 16, 0});
		characters.Add('6', new int[]{196, 0, 11, 16, 0});
		characters.Add('7', new int[]{207, 0, 11, 16, 0});
		characters.Add('8', new int[]{218, 0, 11, 16, 0});
		characters.Add('9', new int[]{229, 0, 11, 16, 0});
		characters.Add(':', new int[]{240, 0, 4, 16, 0});
		characters.Add(';', new int[]{244, 0, 4, 16, 0});
		characters.Add('<', new int[]{248, 0, 8, 16, 0});
		characters.Add('=', new int[]{256, 0, 8, 16, 0});
		characters.Add('>', new int[]{264, 0, 8, 16, 0});
		characters.Add('?', new int[]{272, 0, 11, 16, 0});
		characters.Add('@', new int[]{283, 0, 14, 16, 0});
		characters.Add('A', new int[]{297, 0, 11, 16, 0});
		characters.Add('B', new int[]{308, 0, 11, 16, 0});
		characters.Add('C', new int[]{319, 0, 11, 16, 0});
		characters.Add('D', new int[]{330, 0, 11, 16, 0});
		characters.Add('E', new int[]{341, 0, 11, 16, 0});
		characters.Add('F', new int[]{352, 0, 11, 16, 0});
		characters.Add('G', new int[]{363, 0, 11, 16, 0});
		characters.Add('H', new int[]{374, 0, 11, 16, 0});
		characters.Add('I', new int[]{385, 0, 11, 16, 0});
		characters.Add('J', new int[]{396, 0, 11, 16, 0});
		characters.Add('K', new int[]{407, 0, 11, 16, 0});
		characters.Add('L', new int[]{418, 0, 11, 16, 0});
		// 'M' is one of the 14-wide glyphs, so 'N' starts at 429 + 14 = 443 rather than 440.
		characters.Add('M', new int[]{429, 0, 14, 16, 0});
		characters.Add('N', new int[]{443, 0, 11, 16, 0});
		characters.Add('O', new int[]{454, 0, 11, 16, 0});
		characters.Add('P', new int[]{465, 0, 11, 16, 0});
		characters.Add('Q', new int[]{476, 0, 11, 16, 0});
		characters.Add('R', new int[]{487, 0, 11, 16, 0});
		characters.Add('S', new int[]{498, 0, 11, 16, 0});
		characters.Add('T', new int[]{509, 0, 11, 16, 0});
		characters.Add('U', new int[]{520, 0, 11, 16, 0});
		characters.Add('V', new int[]{531, 0, 11, 16, 0});
		characters.Add('W', new int[]{542, 0, 14, 16, 0});
		characters.Add('X', new int[]{556, 0, 11, 16, 0});
		characters.Add('Y', new int[]{567, 0, 11, 16, 0});
		characters.Add('Z', new int[]{578, 0, 11, 16, 0});
		characters.Add('[', new int[]{589, 0, 6, 16, 0});
		characters.Add('\\', new int[]{595, 0, 8, 16, 0});
		characters.Add(']', new int[]{603, 0, 6, 16, 0});
		characters.Add('^', new int[]{609, 0, 8, 16, 0});
		characters.Add('_', new int[]{617, 0, 11, 16, 0});
		characters.Add('`', new int[]{628, 0, 6, 16, 0});
		characters.Add('a', new int[]{634, 0, 11, 16, 0});
		characters.Add('b', new int[]{645, 0, 11, 16, 0});
		characters.Add('c', new int[]{656, 0, 11, 16, 0});
		characters.Add('d', new int[]{667, 0, 11, 16, 0});
		characters.Add('e', new int[]{678, 0, 11, 16, 0});
		characters.Add('f', new int[]{689, 0, 8, 16, 0});
		characters.Add('g', new int[]{697, 0, 11, 16, 0});
		characters.Add('h', new int[]{708, 0, 11, 16, 0});
		characters.Add('i', new int[]{719, 0, 4, 16, 0});
		characters.Add('j', new int[]{723, 0, 6, 16, 0});
		characters.Add('k', new int[]{729, 0, 11, 16, 0});
		characters.Add('l', new int[]{740, 0, 4, 16, 0});
		characters.Add('m', new int[]{744, 0, 14, 16, 0});
		characters.Add('n', new int[]{758, 0, 11, 16, 0});
		characters.Add('o', new int[]{769, 0, 11, 16, 0});
		characters.Add('p', new int[]{780, 0, 11, 16, 0});
		characters.Add('q', new int[]{791, 0, 11, 16, 0});
		characters.Add('r', new int[]{802, 0, 8, 16, 0});
		characters.Add('s', new int[]{810, 0, 11, 16, 0});
		characters.Add('t', new int[]{821, 0, 8, 16, 0});
		characters.Add('u', new int[]{829, 0, 11, 16, 0});
		characters.Add('v', new int[]{840, 0, 11, 16, 0});
		characters.Add('w', new int[]{851, 0, 14, 16, 0});
		characters.Add('x', new int[]{865, 0, 11, 16, 0});
		characters.Add('y', new int[]{876, 0, 11, 16, 0});
		characters.Add('z', new int[]{887, 0, 11, 16, 0});
		characters.Add('{', new int[]{898, 0, 6, 16, 0});
		characters.Add('|', new int[]{904, 0, 4, 16, 0});
		characters.Add('}', new int[]{908, 0, 6, 16, 0});
		characters.Add('~', new int[]{914, 0, 8, 16, 0});
		characters.Add('©', new int[]{922, 0, 14, 16, 0});
		characters.Add('Á', new int[]{936, 0, 11, 16, 0});
		characters.Add('×', new int[]{947, 0, 8, 16, 0});
		characters.Add('á', new int[]{955, 0, 11, 16, 0});
		characters.Add('ä', new int[]{966, 0, 11, 16, 0});
		characters.Add('å', new int[]{977, 0, 11, 16, 0});
		characters.Add('ç', new int[]{988, 0, 11, 16, 0});
		characters.Add('é', new int[]{999, 0, 11, 16, 0});
		characters.Add('ñ', new int[]{1010, 0, 11, 16, 0});
		// The first row ends with 'ñ' at 1010 + 11 = 1021. 'ó' starts the second row at x 0, y 16,
		// and the running sum of x restarts there, so 'ö' sits at 11. A glyph inserted into the
		// first row pushes this break point along.
		characters.Add('ó', new int[]{0, 16, 11, 16, 0});
		characters.Add('ö', new int[]{11, 16, 11, 16, 0});
		characters.Add('ń', new int[]{22, 16, 11, 16, 0});
		characters.Add('ő', new int[]{33, 16, 11, 16, 0});
		// The same Cyrillic look-alike distinction holds as in the small table, and these keys
		// match that table's keys one for one.
		characters.Add('А', new int[]{44, 16, 11, 16, 0});
		characters.Add('Г', new int[]{55, 16, 11, 16, 0});
		characters.Add('К', new int[]{66, 16, 11, 16, 0});
		characters.Add('Л', new int[]{77, 16, 11, 16, 0});
		characters.Add('О', new int[]{88, 16, 11, 16, 0});
		characters.Add('П', new int[]{99, 16, 11, 16, 0});
		characters.Add('С', new int[]{110, 16, 11, 16, 0});
		characters.Add('Т', new int[]{121, 16, 11, 16, 0});
		characters.Add('а', new int[]{132, 16, 11, 16, 0});
		characters.Add('б', new int[]{143, 16, 11, 16, 0});
		characters.Add('в', new int[]{154, 16, 11, 16, 0});
		characters.Add('г', new int[]{165, 16, 11, 16, 0});
		characters.Add('д', new int[]{176, 16, 11, 16, 0});
		characters.Add('е', new int[]{187, 16, 11, 16, 0});
		characters.Add('ж', new int[]{198, 16, 14, 16, 0});
		characters.Add('з', new int[]{212, 16, 11, 16, 0});
		characters.Add('и', new int[]{223, 16, 11, 16, 0});
		characters.Add('й', new int[]{234, 16, 11, 16, 0});
		characters.Add('к', new int[]{245, 16, 11, 16, 0});
		characters.Add('л', new int[]{256, 16, 11, 16, 0});
		characters.Add('м', new int[]{267, 16, 11, 16, 0});
		characters.Add('н', new int[]{278, 16, 11, 16, 0});
		characters.Add('о', new int[]{289, 16, 11, 16, 0});
		characters.Add('п', new int[]{300, 16, 11, 16, 0});
		characters.Add('р', new int[]{311, 16, 11, 16, 0});
		characters.Add('с', new int[]{322, 16, 11, 16, 0});
		characters.Add('т', new int[]{333, 16, 11, 16, 0});
		characters.Add('у', new int[]{344, 16, 11, 16, 0});
		characters.Add('ф', new int[]{355, 16, 14, 16, 0});
		characters.Add('х', new int[]{369, 16, 11, 16, 0});
		characters.Add('ц', new int[]{380, 16, 11, 16, 0});
		characters.Add('ч', new int[]{391, 16, 11, 16, 0});
		characters.Add('ш', new int[]{402, 16, 14, 16, 0});
		characters.Add('щ', new int[]{416, 16, 14, 16, 0});
		characters.Add('ы', new int[]{430, 16, 14, 16, 0});
		characters.Add('ь', new int[]{444, 16, 11, 16, 0});
		characters.Add('я', new int[]{455, 16, 11, 16, 0});
		characters.Add('ё', new int[]{466, 16, 11, 16, 0});
		// The arrows are 14 wide like the other broad glyphs. The second row ends with '●' at 555
		// + 11 = 566.
		characters.Add('←', new int[]{477, 16, 14, 16, 0});
		characters.Add('↑', new int[]{491, 16, 14, 16, 0});
		characters.Add('→', new int[]{505, 16, 14, 16, 0});
		characters.Add('↓', new int[]{519, 16, 14, 16, 0});
		characters.Add('■', new int[]{533, 16, 11, 16, 0});
		characters.Add('□', new int[]{544, 16, 11, 16, 0});
		characters.Add('●', new int[]{555, 16, 11, 16, 0});
		// As with the small table, the result is new on every call and shared with no other
		// caller.
		return characters;
	}

	/// <summary>
	/// Where the version text is drawn; the value Language uses before any language is set.
	/// </summary>
	public override int GetVersionHeight()
	{
		// A fixed value that does not depend on any glyph table above, so changing glyph heights
		// or sheets leaves it unchanged.
		return 53;
	}
}
