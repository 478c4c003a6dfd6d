/*
 * Builds the Chinese glyph tables for a LanguageBase subclass. Each table is a new dictionary that
 * maps a char to a five-int rectangle {x, y, width, height, spacing} in a font image. The small
 * table is written out entry by entry, with absolute positions in rows 11 units apart. The normal
 * table is a freshly built small table with the fifth value of every entry raised by one. The
 * title table lists its own rectangles for a larger image, in 24-unit rows at y 0 to 168. The
 * class holds no fields, so the methods share no state and may be called in any order and any
 * number of times.
 */
using System.Collections.Generic;
using System.Collections.Generic;

/// <summary>
/// Overrides the four LanguageBase members below and declares nothing else. With no fields, every
/// table handed out is rebuilt from the literals on each call. That means one new array per glyph
/// every time, and no caller ever sees changes another caller made to its copy.
/// </summary>
public class Language_chinese :LanguageBase {
/// <summary>
/// Small glyph table. Each entry is {x, y, width, height, spacing}, in units of the font image.
/// Glyphs are 11 units tall and packed left to right in rows at y = 0, 11, 22 and so on. For
/// example, '否' starts at x 10 because '是' sits at x 0 and is 10 wide.
/// </summary>
public override   Dictionary<char, int[]> GetSmallCharacters ()
	{
		
		// Each call builds a fresh dictionary with fresh arrays. GetNormalCharacters relies on
		// this when it changes the spacing value in place.
		var result= new Dictionary<char, int[]>();
// Add throws ArgumentException on a duplicate key, so each character may appear only once in this
// list. A repeated entry breaks the whole table at runtime, not just that one glyph.
result.Add ('是', new int[] {0,0,10,11,0});
result.Add ('否', new int[] {10,0,10,11,0});
result.Add ('好', new int[] {20,0,10,11,0});
// Widths vary from glyph to glyph. '开' is 9 wide, so '关' on the next line starts at 30 + 9 = 39,
// and '关' at 7 wide puts '高' at 46. Editing a width here changes only this rectangle, because the
// next x is a literal and does not move. The width and the following x must be kept in step by
// hand with the image.
result.Add ('开', new int[] {30,0,9,11,0});
result.Add ('关', new int[] {39,0,7,11,0});
result.Add ('高', new int[] {46,0,10,11,0});
result.Add ('中', new int[] {56,0,10,11,0});
result.Add ('低', new int[] {66,0,10,11,0});
result.Add ('无', new int[] {76,0,10,11,0});
// '法' also has a title entry, {162, 24, 23, 24, 0}. The small, normal and title tables are
// independent dictionaries, so a character can have unrelated rectangles in each one. Changing
// this line never moves its title glyph.
result.Add ('法', new int[] {86,0,10,11,0});
result.Add ('初', new int[] {96,0,10,11,0});
result.Add ('始', new int[] {106,0,10,11,0});
result.Add ('化', new int[] {116,0,10,11,0});
result.Add ('存', new int[] {126,0,10,11,0});
result.Add ('储', new int[] {136,0,8,11,0});
result.Add ('加', new int[] {144,0,10,11,0});
result.Add ('载', new int[] {154,0,8,11,0});
result.Add ('档', new int[] {162,0,10,11,0});
result.Add ('记', new int[] {172,0,8,11,0});
result.Add ('录', new int[] {180,0,7,11,0});
result.Add ('信', new int[] {187,0,10,11,0});
result.Add ('息', new int[] {197,0,10,11,0});
result.Add ('失', new int[] {207,0,10,11,0});
result.Add ('败', new int[] {217,0,8,11,0});
// This key is the fullwidth comma, a different char from the ASCII ','. A string that uses the
// ASCII comma finds no entry for it in this table. The glyph is 6 wide, so '已' follows at 225 + 6
// = 231.
result.Add ('，', new int[] {225,0,6,11,0});
result.Add ('已', new int[] {231,0,9,11,0});
result.Add ('损', new int[] {240,0,7,11,0});
result.Add ('坏', new int[] {247,0,10,11,0});
result.Add ('保', new int[] {257,0,10,11,0});
result.Add ('进', new int[] {267,0,9,11,0});
result.Add ('度', new int[] {276,0,10,11,0});
result.Add ('数', new int[] {286,0,10,11,0});
result.Add ('据', new int[] {296,0,10,11,0});
result.Add ('空', new int[] {306,0,10,11,0});
result.Add ('间', new int[] {316,0,7,11,0});
result.Add ('不', new int[] {323,0,10,11,0});
result.Add ('足', new int[] {333,0,10,11,0});
// The ideographic full stop is its own key, separate from the ASCII '.', which is not listed here.
// At 6 wide it ends at 343 + 6 = 349, where '删' begins.
result.Add ('。', new int[] {343,0,6,11,0});
result.Add ('删', new int[] {349,0,8,11,0});
result.Add ('除', new int[] {357,0,10,11,0});
result.Add ('玩', new int[] {367,0,10,11,0});
result.Add ('家', new int[] {377,0,10,11,0});
result.Add ('入', new int[] {387,0,10,11,0});
// The fullwidth colon is 4 wide, narrower than any glyph before it in this row, and 397 + 4 = 401
// gives the x of '离'. Narrow punctuation like this is one reason x cannot be worked out from a
// fixed cell size of 10.
result.Add ('：', new int[] {397,0,4,11,0});
result.Add ('离', new int[] {401,0,8,11,0});
result.Add ('按', new int[] {409,0,10,11,0});
result.Add ('钮', new int[] {419,0,8,11,0});
// '控' is 10 wide here at x 427 in row 0. In the title table it sits at {46, 24, 23, 24, 0}. The
// two entries share only the key, so a title lookup and a small lookup for the same character
// return arrays with nothing in common.
result.Add ('控', new int[] {427,0,10,11,0});
result.Add ('制', new int[] {437,0,10,11,0});
result.Add ('器', new int[] {447,0,10,11,0});
result.Add ('上', new int[] {457,0,10,11,0});
result.Add ('的', new int[] {467,0,10,11,0});
result.Add ('任', new int[] {477,0,10,11,0});
// This key is the ideograph for one. It is a different char from the em dash '—' listed further
// down at x 430, y 88. The two can look alike on screen, but they are separate keys with separate
// rectangles, and text must use the exact char to reach the intended one.
result.Add ('一', new int[] {487,0,10,11,0});
result.Add ('意', new int[] {497,0,10,11,0});
result.Add ('键', new int[] {507,0,9,11,0});
result.Add ('尝', new int[] {516,0,7,11,0});
result.Add ('试', new int[] {523,0,8,11,0});
result.Add ('主', new int[] {531,0,10,11,0});
result.Add ('枪', new int[] {541,0,9,11,0});
result.Add ('此', new int[] {550,0,10,11,0});
result.Add ('功', new int[] {560,0,10,11,0});
result.Add ('能', new int[] {570,0,10,11,0});
result.Add ('可', new int[] {580,0,10,11,0});
result.Add ('会', new int[] {590,0,10,11,0});
result.Add ('影', new int[] {600,0,10,11,0});
result.Add ('响', new int[] {610,0,8,11,0});
// '游' and '戏' on the next line both have title entries too: '游' at {46, 0, 23, 24, 0} and '戏' at
// {69, 0, 24, 24, 0}. In the title table '戏' is one unit wider than '游', while here '戏' is one
// unit narrower (9 against 10). Widths in one table say nothing about the other.
result.Add ('游', new int[] {618,0,10,11,0});
result.Add ('戏', new int[] {628,0,9,11,0});
result.Add ('性', new int[] {637,0,10,11,0});
result.Add ('完', new int[] {647,0,10,11,0});
result.Add ('成', new int[] {657,0,10,11,0});
// The x value jumps from 667 to 672 here, leaving a 5-unit gap after '成'. The x of each glyph is
// read from this table, not worked out from the width of the glyph before it.
result.Add ('来', new int[] {672,0,10,11,0});
// After the 5-unit gap, packing resumes normally. '来' starts at 672 and is 10 wide, so '解' starts
// at 682, and '解' at 10 wide puts '锁' at 692. '解' appears in the title table as well, at {24, 144,
// 23, 24, 0}.
result.Add ('解', new int[] {682,0,10,11,0});
result.Add ('锁', new int[] {692,0,9,11,0});
result.Add ('这', new int[] {701,0,8,11,0});
result.Add ('个', new int[] {709,0,10,11,0});
result.Add ('当', new int[] {719,0,9,11,0});
result.Add ('前', new int[] {728,0,10,11,0});
result.Add ('使', new int[] {738,0,10,11,0});
result.Add ('用', new int[] {748,0,10,11,0});
result.Add ('跳', new int[] {758,0,10,11,0});
result.Add ('过', new int[] {768,0,9,11,0});
result.Add ('激', new int[] {777,0,10,11,0});
result.Add ('活', new int[] {787,0,10,11,0});
result.Add ('添', new int[] {797,0,10,11,0});
result.Add ('吗', new int[] {807,0,7,11,0});
// The fullwidth question mark is 7 wide here, with 814 + 7 = 821 giving the x of '所'. The title
// table gives the same char a width of 11 at x 93 in its first row. An ASCII '?' matches neither
// entry.
result.Add ('？', new int[] {814,0,7,11,0});
result.Add ('所', new int[] {821,0,10,11,0});
result.Add ('有', new int[] {831,0,10,11,0});
result.Add ('将', new int[] {841,0,10,11,0});
result.Add ('丢', new int[] {851,0,7,11,0});
result.Add ('未', new int[] {858,0,10,11,0});
result.Add ('应', new int[] {868,0,8,11,0});
result.Add ('设', new int[] {876,0,7,11,0});
result.Add ('置', new int[] {883,0,10,11,0});
result.Add ('你', new int[] {893,0,9,11,0});
result.Add ('确', new int[] {902,0,8,11,0});
result.Add ('定', new int[] {910,0,10,11,0});
result.Add ('卡', new int[] {920,0,7,11,0});
result.Add ('重', new int[] {927,0,10,11,0});
result.Add ('新', new int[] {937,0,10,11,0});
result.Add ('正', new int[] {947,0,10,11,0});
result.Add ('在', new int[] {957,0,10,11,0});
result.Add ('源', new int[] {967,0,10,11,0});
result.Add ('请', new int[] {977,0,8,11,0});
result.Add ('耐', new int[] {985,0,10,11,0});
result.Add ('心', new int[] {995,0,10,11,0});
// '等' closes the first row, ending at 1005 + 10 = 1015. The next entry does not continue at x
// 1015; it moves down to y 11 and starts again at x 0.
result.Add ('等', new int[] {1005,0,10,11,0});
// A new row begins at y 11 with x back at 0. Row starts must match the font image exactly, because
// x positions are absolute.
result.Add ('待', new int[] {0,11,10,11,0});
result.Add ('返', new int[] {10,11,10,11,0});
result.Add ('回', new int[] {20,11,10,11,0});
result.Add ('地', new int[] {30,11,10,11,0});
result.Add ('图', new int[] {40,11,7,11,0});
result.Add ('放', new int[] {47,11,10,11,0});
result.Add ('弃', new int[] {57,11,10,11,0});
result.Add ('到', new int[] {67,11,10,11,0});
// '菜' is {77, 11, 10, 11} in this row and {127, 0, 24, 24} in the title table. The title cell is
// more than twice as wide and tall, and the two positions have no arithmetic link, so each must be
// read from its own image.
result.Add ('菜', new int[] {77,11,10,11,0});
result.Add ('单', new int[] {87,11,7,11,0});
result.Add ('登', new int[] {94,11,10,11,0});
result.Add ('出', new int[] {104,11,10,11,0});
// The fullwidth exclamation mark is listed as 3 wide, the narrowest width in this row, and '以'
// starts at 114 + 3 = 117. An ASCII '!' has no entry here.
result.Add ('！', new int[] {114,11,3,11,0});
result.Add ('以', new int[] {117,11,10,11,0});
result.Add ('继', new int[] {127,11,8,11,0});
result.Add ('续', new int[] {135,11,9,11,0});
result.Add ('踢', new int[] {144,11,8,11,0});
result.Add ('切', new int[] {152,11,10,11,0});
result.Add ('换', new int[] {162,11,8,11,0});
result.Add ('赏', new int[] {170,11,7,11,0});
result.Add ('金', new int[] {177,11,10,11,0});
result.Add ('猎', new int[] {187,11,8,11,0});
result.Add ('人', new int[] {195,11,10,11,0});
result.Add ('双', new int[] {205,11,10,11,0});
result.Add ('作', new int[] {215,11,10,11,0});
result.Add ('团', new int[] {225,11,7,11,0});
result.Add ('队', new int[] {232,11,8,11,0});
result.Add ('名', new int[] {240,11,10,11,0});
result.Add ('选', new int[] {250,11,7,11,0});
result.Add ('项', new int[] {257,11,7,11,0});
result.Add ('资', new int[] {264,11,7,11,0});
result.Add ('料', new int[] {271,11,10,11,0});
result.Add ('视', new int[] {281,11,9,11,0});
result.Add ('频', new int[] {290,11,9,11,0});
result.Add ('音', new int[] {299,11,10,11,0});
result.Add ('分', new int[] {309,11,10,11,0});
result.Add ('辨', new int[] {319,11,10,11,0});
result.Add ('率', new int[] {329,11,10,11,0});
result.Add ('裁', new int[] {339,11,10,11,0});
result.Add ('剪', new int[] {349,11,10,11,0});
result.Add ('垂', new int[] {359,11,10,11,0});
result.Add ('直', new int[] {369,11,10,11,0});
result.Add ('黑', new int[] {379,11,9,11,0});
result.Add ('边', new int[] {388,11,8,11,0});
result.Add ('模', new int[] {396,11,10,11,0});
result.Add ('式', new int[] {406,11,10,11,0});
result.Add ('宽', new int[] {416,11,7,11,0});
result.Add ('银', new int[] {423,11,9,11,0});
result.Add ('幕', new int[] {432,11,10,11,0});
result.Add ('窗', new int[] {442,11,10,11,0});
result.Add ('口', new int[] {452,11,10,11,0});
result.Add ('全', new int[] {462,11,10,11,0});
result.Add ('屏', new int[] {472,11,10,11,0});
result.Add ('推', new int[] {482,11,10,11,0});
result.Add ('荐', new int[] {492,11,10,11,0});
result.Add ('镜', new int[] {502,11,9,11,0});
result.Add ('头', new int[] {511,11,7,11,0});
result.Add ('抖', new int[] {518,11,10,11,0});
result.Add ('动', new int[] {528,11,7,11,0});
result.Add ('自', new int[] {535,11,8,11,0});
result.Add ('覆', new int[] {543,11,10,11,0});
result.Add ('盖', new int[] {553,11,10,11,0});
result.Add ('血', new int[] {563,11,10,11,0});
result.Add ('量', new int[] {573,11,10,11,0});
result.Add ('字', new int[] {583,11,10,11,0});
result.Add ('声', new int[] {593,11,10,11,0});
result.Add ('乐', new int[] {603,11,7,11,0});
result.Add ('滤', new int[] {610,11,9,11,0});
result.Add ('盘', new int[] {619,11,7,11,0});
result.Add ('配', new int[] {626,11,10,11,0});
result.Add ('下', new int[] {636,11,10,11,0});
result.Add ('找', new int[] {646,11,10,11,0});
result.Add ('掩', new int[] {656,11,10,11,0});
result.Add ('护', new int[] {666,11,7,11,0});
result.Add ('复', new int[] {673,11,7,11,0});
result.Add ('启', new int[] {680,11,8,11,0});
result.Add ('引', new int[] {688,11,9,11,0});
result.Add ('爆', new int[] {697,11,10,11,0});
// '暂' is 8 wide at x 707, so '停' starts at 715. Both characters also have title entries, at x 138
// and 161 in the title row at y 72, where each is 23 wide. Their order matches in both tables, but
// their spacing does not.
result.Add ('暂', new int[] {707,11,8,11,0});
result.Add ('停', new int[] {715,11,10,11,0});
result.Add ('移', new int[] {725,11,10,11,0});
result.Add ('蹲', new int[] {735,11,10,11,0});
result.Add ('右', new int[] {745,11,10,11,0});
result.Add ('左', new int[] {755,11,10,11,0});
result.Add ('跃', new int[] {765,11,9,11,0});
result.Add ('射', new int[] {774,11,10,11,0});
result.Add ('击', new int[] {784,11,7,11,0});
result.Add ('投', new int[] {791,11,10,11,0});
result.Add ('掷', new int[] {801,11,9,11,0});
result.Add ('行', new int[] {810,11,10,11,0});
result.Add ('奔', new int[] {820,11,10,11,0});
result.Add ('跑', new int[] {830,11,9,11,0});
result.Add ('同', new int[] {839,11,10,11,0});
result.Add ('时', new int[] {849,11,7,11,0});
result.Add ('然', new int[] {856,11,10,11,0});
result.Add ('后', new int[] {866,11,10,11,0});
result.Add ('再', new int[] {876,11,10,11,0});
result.Add ('长', new int[] {886,11,7,11,0});
result.Add ('或', new int[] {893,11,10,11,0});
result.Add ('并', new int[] {903,11,10,11,0});
result.Add ('向', new int[] {913,11,10,11,0});
result.Add ('滑', new int[] {923,11,10,11,0});
result.Add ('躲', new int[] {933,11,7,11,0});
result.Add ('物', new int[] {940,11,10,11,0});
result.Add ('体', new int[] {950,11,10,11,0});
result.Add ('面', new int[] {960,11,10,11,0});
result.Add ('缝', new int[] {970,11,9,11,0});
result.Add ('隙', new int[] {979,11,10,11,0});
result.Add ('捡', new int[] {989,11,8,11,0});
result.Add ('起', new int[] {997,11,10,11,0});
// '武' ends the second row at 1007 + 10 = 1017, two units further right than the first row's last
// glyph. Rows differ in length, so one row's end cannot be taken from another's.
result.Add ('武', new int[] {1007,11,10,11,0});
// The third row starts here: x returns to 0 and y rises by 11 to 22, matching the height of 11 in
// each entry. Rows are exactly 11 apart and each glyph is 11 tall, so y must be one of 0, 11, 22
// and so on up to 110 for a rectangle to cover a single row.
result.Add ('次', new int[] {0,22,10,11,0});
result.Add ('要', new int[] {10,22,10,11,0});
result.Add ('更', new int[] {20,22,10,11,0});
result.Add ('方', new int[] {30,22,10,11,0});
result.Add ('和', new int[] {40,22,10,11,0});
result.Add ('从', new int[] {50,22,10,11,0});
result.Add ('平', new int[] {60,22,10,11,0});
result.Add ('台', new int[] {70,22,10,11,0});
result.Add ('落', new int[] {80,22,10,11,0});
result.Add ('避', new int[] {90,22,10,11,0});
result.Add ('敌', new int[] {100,22,8,11,0});
result.Add ('炮', new int[] {108,22,10,11,0});
result.Add ('火', new int[] {118,22,10,11,0});
result.Add ('箱', new int[] {128,22,10,11,0});
result.Add ('子', new int[] {138,22,10,11,0});
result.Add ('旁', new int[] {148,22,10,11,0});
result.Add ('桶', new int[] {158,22,10,11,0});
result.Add ('洞', new int[] {168,22,10,11,0});
result.Add ('寻', new int[] {178,22,7,11,0});
result.Add ('侧', new int[] {185,22,7,11,0});
result.Add ('身', new int[] {192,22,10,11,0});
result.Add ('姿', new int[] {202,22,10,11,0});
result.Add ('势', new int[] {212,22,8,11,0});
result.Add ('扔', new int[] {220,22,8,11,0});
result.Add ('掉', new int[] {228,22,10,11,0});
result.Add ('力', new int[] {238,22,10,11,0});
result.Add ('臂', new int[] {248,22,10,11,0});
result.Add ('限', new int[] {258,22,10,11,0});
result.Add ('弹', new int[] {268,22,9,11,0});
result.Add ('药', new int[] {277,22,8,11,0});
result.Add ('接', new int[] {285,22,10,11,0});
result.Add ('近', new int[] {295,22,10,11,0});
result.Add ('蓄', new int[] {305,22,10,11,0});
result.Add ('为', new int[] {315,22,8,11,0});
result.Add ('默', new int[] {323,22,10,11,0});
result.Add ('认', new int[] {333,22,7,11,0});
result.Add ('语', new int[] {340,22,7,11,0});
result.Add ('言', new int[] {347,22,10,11,0});
result.Add ('情', new int[] {357,22,10,11,0});
result.Add ('报', new int[] {367,22,7,11,0});
result.Add ('了', new int[] {374,22,10,11,0});
result.Add ('退', new int[] {384,22,10,11,0});
result.Add ('至', new int[] {394,22,10,11,0});
result.Add ('桌', new int[] {404,22,9,11,0});
result.Add ('取', new int[] {413,22,10,11,0});
result.Add ('消', new int[] {423,22,10,11,0});
result.Add ('择', new int[] {433,22,9,11,0});
result.Add ('难', new int[] {442,22,8,11,0});
result.Add ('目', new int[] {450,22,8,11,0});
result.Add ('标', new int[] {458,22,8,11,0});
result.Add ('类', new int[] {466,22,7,11,0});
result.Add ('岁', new int[] {473,22,7,11,0});
result.Add ('凡', new int[] {480,22,10,11,0});
result.Add ('赛', new int[] {490,22,7,11,0});
result.Add ('博', new int[] {497,22,10,11,0});
result.Add ('格', new int[] {507,22,10,11,0});
result.Add ('铱', new int[] {517,22,9,11,0});
result.Add ('矿', new int[] {526,22,7,11,0});
result.Add ('侦', new int[] {533,22,8,11,0});
result.Add ('查', new int[] {541,22,8,11,0});
result.Add ('机', new int[] {549,22,10,11,0});
result.Add ('月', new int[] {559,22,8,11,0});
result.Add ('球', new int[] {567,22,10,11,0});
result.Add ('基', new int[] {577,22,10,11,0});
result.Add ('收', new int[] {587,22,10,11,0});
result.Add ('集', new int[] {597,22,10,11,0});
// '藏' and the '匿' after it open the title row at y 96 (x 0 and 23) but sit mid-row here at x 607
// and 617. The two images lay out their characters in different orders, so neighbours in one table
// need not be neighbours in the other.
result.Add ('藏', new int[] {607,22,10,11,0});
result.Add ('匿', new int[] {617,22,10,11,0});
result.Add ('发', new int[] {627,22,9,11,0});
result.Add ('现', new int[] {636,22,8,11,0});
result.Add ('检', new int[] {644,22,8,11,0});
result.Add ('点', new int[] {652,22,10,11,0});
result.Add ('秘', new int[] {662,22,10,11,0});
result.Add ('密', new int[] {672,22,10,11,0});
result.Add ('得', new int[] {682,22,10,11,0});
result.Add ('看', new int[] {692,22,10,11,0});
result.Add ('简', new int[] {702,22,7,11,0});
result.Add ('拒', new int[] {709,22,10,11,0});
result.Add ('绝', new int[] {719,22,9,11,0});
result.Add ('奖', new int[] {728,22,8,11,0});
result.Add ('励', new int[] {736,22,10,11,0});
result.Add ('币', new int[] {746,22,7,11,0});
result.Add ('犯', new int[] {753,22,10,11,0});
result.Add ('罪', new int[] {763,22,10,11,0});
result.Add ('备', new int[] {773,22,8,11,0});
result.Add ('注', new int[] {781,22,10,11,0});
result.Add ('区', new int[] {791,22,10,11,0});
result.Add ('域', new int[] {801,22,10,11,0});
result.Add ('杀', new int[] {811,22,7,11,0});
result.Add ('阵', new int[] {818,22,7,11,0});
result.Add ('亡', new int[] {825,22,10,11,0});
result.Add ('最', new int[] {835,22,10,11,0});
result.Add ('总', new int[] {845,22,7,11,0});
result.Add ('灭', new int[] {852,22,7,11,0});
result.Add ('追', new int[] {859,22,10,11,0});
result.Add ('随', new int[] {869,22,10,11,0});
result.Add ('者', new int[] {879,22,10,11,0});
result.Add ('幸', new int[] {889,22,10,11,0});
result.Add ('命', new int[] {899,22,10,11,0});
result.Add ('通', new int[] {909,22,10,11,0});
result.Add ('索', new int[] {919,22,10,11,0});
result.Add ('帮', new int[] {929,22,8,11,0});
result.Add ('派', new int[] {937,22,10,11,0});
result.Add ('事', new int[] {947,22,10,11,0});
result.Add ('件', new int[] {957,22,10,11,0});
result.Add ('普', new int[] {967,22,10,11,0});
result.Add ('困', new int[] {977,22,10,11,0});
result.Add ('极', new int[] {987,22,9,11,0});
result.Add ('适', new int[] {996,22,9,11,0});
// '合' ends the third row at 1005 + 10 = 1015, the same right edge as the first row.
result.Add ('合', new int[] {1005,22,10,11,0});
// The fourth row, at y 33, begins at x 0 with '需'. '证' after it is 7 wide, so '明' lands at 10 + 7
// = 17.
result.Add ('需', new int[] {0,33,10,11,0});
result.Add ('证', new int[] {10,33,7,11,0});
result.Add ('明', new int[] {17,33,10,11,0});
result.Add ('己', new int[] {27,33,9,11,0});
result.Add ('休', new int[] {36,33,10,11,0});
result.Add ('闲', new int[] {46,33,7,11,0});
result.Add ('验', new int[] {53,33,8,11,0});
result.Add ('带', new int[] {61,33,8,11,0});
result.Add ('具', new int[] {69,33,10,11,0});
result.Add ('挑', new int[] {79,33,10,11,0});
result.Add ('战', new int[] {89,33,7,11,0});
result.Add ('综', new int[] {96,33,9,11,0});
result.Add ('经', new int[] {105,33,8,11,0});
result.Add ('丰', new int[] {113,33,7,11,0});
result.Add ('富', new int[] {120,33,10,11,0});
result.Add ('底', new int[] {130,33,10,11,0});
result.Add ('竞', new int[] {140,33,8,11,0});
result.Add ('技', new int[] {148,33,10,11,0});
result.Add ('精', new int[] {158,33,10,11,0});
result.Add ('神', new int[] {168,33,10,11,0});
result.Add ('受', new int[] {178,33,10,11,0});
result.Add ('虐', new int[] {188,33,10,11,0});
result.Add ('郊', new int[] {198,33,10,11,0});
result.Add ('工', new int[] {208,33,10,11,0});
result.Add ('业', new int[] {218,33,7,11,0});
result.Add ('园', new int[] {225,33,8,11,0});
result.Add ('市', new int[] {233,33,10,11,0});
result.Add ('绿', new int[] {243,33,7,11,0});
result.Add ('暴', new int[] {250,33,10,11,0});
result.Add ('乱', new int[] {260,33,10,11,0});
result.Add ('街', new int[] {270,33,10,11,0});
result.Add ('环', new int[] {280,33,8,11,0});
result.Add ('线', new int[] {288,33,8,11,0});
result.Add ('燃', new int[] {296,33,10,11,0});
result.Add ('烧', new int[] {306,33,9,11,0});
result.Add ('院', new int[] {315,33,10,11,0});
result.Add ('购', new int[] {325,33,9,11,0});
result.Add ('商', new int[] {334,33,10,11,0});
result.Add ('场', new int[] {344,33,7,11,0});
result.Add ('铁', new int[] {351,33,9,11,0});
result.Add ('站', new int[] {360,33,10,11,0});
result.Add ('维', new int[] {370,33,8,11,0});
result.Add ('轴', new int[] {378,33,7,11,0});
result.Add ('水', new int[] {385,33,10,11,0});
result.Add ('道', new int[] {395,33,10,11,0});
result.Add ('废', new int[] {405,33,9,11,0});
result.Add ('隧', new int[] {414,33,10,11,0});
result.Add ('速', new int[] {424,33,10,11,0});
result.Add ('公', new int[] {434,33,10,11,0});
result.Add ('路', new int[] {444,33,10,11,0});
result.Add ('炼', new int[] {454,33,9,11,0});
result.Add ('油', new int[] {463,33,10,11,0});
result.Add ('厂', new int[] {473,33,10,11,0});
result.Add ('仓', new int[] {483,33,7,11,0});
result.Add ('库', new int[] {490,33,8,11,0});
result.Add ('城', new int[] {498,33,10,11,0});
result.Add ('核', new int[] {508,33,10,11,0});
result.Add ('摩', new int[] {518,33,10,11,0});
result.Add ('天', new int[] {528,33,10,11,0});
result.Add ('大', new int[] {538,33,10,11,0});
result.Add ('楼', new int[] {548,33,10,11,0});
result.Add ('老', new int[] {558,33,10,11,0});
result.Add ('镇', new int[] {568,33,8,11,0});
result.Add ('赌', new int[] {576,33,9,11,0});
result.Add ('塔', new int[] {585,33,10,11,0});
result.Add ('攻', new int[] {595,33,10,11,0});
// The ideographic comma '、' is a separate key from the fullwidth comma '，' in the first row. Both
// are 6 wide but sit at different positions; this one covers 605 to 611.
result.Add ('、', new int[] {605,33,6,11,0});
result.Add ('肆', new int[] {611,33,10,11,0});
result.Add ('破', new int[] {621,33,10,11,0});
result.Add ('贩', new int[] {631,33,9,11,0});
result.Add ('毒', new int[] {640,33,10,11,0});
result.Add ('袭', new int[] {650,33,8,11,0});
result.Add ('殴', new int[] {658,33,10,11,0});
result.Add ('打', new int[] {668,33,10,11,0});
result.Add ('捕', new int[] {678,33,10,11,0});
result.Add ('谋', new int[] {688,33,7,11,0});
result.Add ('屠', new int[] {695,33,10,11,0});
result.Add ('纵', new int[] {705,33,9,11,0});
result.Add ('共', new int[] {714,33,10,11,0});
result.Add ('酗', new int[] {724,33,8,11,0});
result.Add ('酒', new int[] {732,33,10,11,0});
result.Add ('腐', new int[] {742,33,10,11,0});
result.Add ('贿', new int[] {752,33,8,11,0});
result.Add ('赂', new int[] {760,33,9,11,0});
result.Add ('扰', new int[] {769,33,9,11,0});
result.Add ('治', new int[] {778,33,10,11,0});
result.Add ('安', new int[] {788,33,10,11,0});
result.Add ('抢', new int[] {798,33,9,11,0});
result.Add ('劫', new int[] {807,33,10,11,0});
result.Add ('阴', new int[] {817,33,8,11,0});
result.Add ('财', new int[] {825,33,8,11,0});
result.Add ('勒', new int[] {833,33,10,11,0});
result.Add ('反', new int[] {843,33,10,11,0});
result.Add ('讨', new int[] {853,33,7,11,0});
result.Add ('债', new int[] {860,33,8,11,0});
result.Add ('驾', new int[] {868,33,7,11,0});
result.Add ('车', new int[] {875,33,7,11,0});
result.Add ('汽', new int[] {882,33,10,11,0});
result.Add ('偷', new int[] {892,33,7,11,0});
result.Add ('窃', new int[] {899,33,10,11,0});
result.Add ('超', new int[] {909,33,10,11,0});
result.Add ('卖', new int[] {919,33,7,11,0});
result.Add ('交', new int[] {926,33,10,11,0});
result.Add ('易', new int[] {936,33,10,11,0});
result.Add ('辆', new int[] {946,33,9,11,0});
result.Add ('绑', new int[] {955,33,9,11,0});
result.Add ('架', new int[] {964,33,10,11,0});
result.Add ('政', new int[] {974,33,10,11,0});
result.Add ('洗', new int[] {984,33,10,11,0});
// '钱' is 9 wide at x 994, so '贷' starts at 1003. The title table lists '钱' as its last entry, at
// {139, 168, 24, 24, 0}. That entry is independent of this one and is the only title glyph in its
// row's seventh slot.
result.Add ('钱', new int[] {994,33,9,11,0});
result.Add ('贷', new int[] {1003,33,9,11,0});
// '吉' starts at 1012 and is 10 wide, so it ends at 1022. That is the same right edge as the row at
// y 88, and no row in this table reaches further right.
result.Add ('吉', new int[] {1012,33,10,11,0});
// Row five starts at y 44. '尔' is 7 wide, so '知' begins at 7 rather than 10. A row's second x
// depends on its first width, just like anywhere else in the table.
result.Add ('尔', new int[] {0,44,7,11,0});
result.Add ('知', new int[] {7,44,10,11,0});
result.Add ('何', new int[] {17,44,10,11,0});
result.Add ('痛', new int[] {27,44,10,11,0});
result.Add ('苦', new int[] {37,44,10,11,0});
result.Add ('因', new int[] {47,44,10,11,0});
result.Add ('都', new int[] {57,44,10,11,0});
result.Add ('他', new int[] {67,44,10,11,0});
result.Add ('手', new int[] {77,44,10,11,0});
result.Add ('造', new int[] {87,44,10,11,0});
result.Add ('持', new int[] {97,44,10,11,0});
result.Add ('链', new int[] {107,44,9,11,0});
result.Add ('条', new int[] {116,44,10,11,0});
result.Add ('刀', new int[] {126,44,10,11,0});
result.Add ('狡', new int[] {136,44,10,11,0});
result.Add ('猾', new int[] {146,44,10,11,0});
result.Add ('违', new int[] {156,44,9,11,0});
result.Add ('没', new int[] {165,44,10,11,0});
result.Add ('仁', new int[] {175,44,10,11,0});
result.Add ('慈', new int[] {185,44,10,11,0});
result.Add ('之', new int[] {195,44,10,11,0});
result.Add ('谨', new int[] {205,44,8,11,0});
result.Add ('慎', new int[] {213,44,10,11,0});
result.Add ('对', new int[] {223,44,8,11,0});
result.Add ('锡', new int[] {231,44,8,11,0});
result.Add ('德', new int[] {239,44,9,11,0});
result.Add ('哈', new int[] {248,44,10,11,0});
result.Add ('逊', new int[] {258,44,8,11,0});
result.Add ('姆', new int[] {266,44,10,11,0});
result.Add ('外', new int[] {276,44,10,11,0});
result.Add ('表', new int[] {286,44,10,11,0});
result.Add ('蒙', new int[] {296,44,10,11,0});
result.Add ('骗', new int[] {306,44,8,11,0});
result.Add ('拳', new int[] {314,44,10,11,0});
result.Add ('很', new int[] {324,44,10,11,0});
result.Add ('凶', new int[] {334,44,10,11,0});
result.Add ('悍', new int[] {344,44,10,11,0});
result.Add ('想', new int[] {354,44,10,11,0});
result.Add ('鲍', new int[] {364,44,9,11,0});
result.Add ('勃', new int[] {373,44,10,11,0});
result.Add ('其', new int[] {383,44,10,11,0});
result.Add ('斗', new int[] {393,44,10,11,0});
result.Add ('流', new int[] {403,44,10,11,0});
result.Add ('氓', new int[] {413,44,10,11,0});
result.Add ('偶', new int[] {423,44,10,11,0});
result.Add ('颇', new int[] {433,44,9,11,0});
result.Add ('望', new int[] {442,44,10,11,0});
result.Add ('传', new int[] {452,44,8,11,0});
result.Add ('说', new int[] {460,44,8,11,0});
result.Add ('输', new int[] {468,44,8,11,0});
result.Add ('比', new int[] {476,44,10,11,0});
result.Add ('毫', new int[] {486,44,10,11,0});
result.Add ('淘', new int[] {496,44,10,11,0});
result.Add ('气', new int[] {506,44,10,11,0});
result.Add ('鬼', new int[] {516,44,10,11,0});
result.Add ('被', new int[] {526,44,10,11,0});
result.Add ('变', new int[] {536,44,9,11,0});
result.Add ('处', new int[] {545,44,7,11,0});
result.Add ('迷', new int[] {552,44,10,11,0});
result.Add ('幻', new int[] {562,44,10,11,0});
result.Add ('泛', new int[] {572,44,10,11,0});
result.Add ('滥', new int[] {582,44,7,11,0});
result.Add ('种', new int[] {589,44,8,11,0});
result.Add ('扭', new int[] {597,44,9,11,0});
result.Add ('曲', new int[] {606,44,10,11,0});
result.Add ('病', new int[] {616,44,10,11,0});
result.Add ('患', new int[] {626,44,10,11,0});
result.Add ('做', new int[] {636,44,10,11,0});
result.Add ('荒', new int[] {646,44,10,11,0});
result.Add ('唐', new int[] {656,44,10,11,0});
result.Add ('笑', new int[] {666,44,10,11,0});
result.Add ('特', new int[] {676,44,10,11,0});
result.Add ('洛', new int[] {686,44,10,11,0});
result.Add ('伊', new int[] {696,44,10,11,0});
result.Add ('劳', new int[] {706,44,7,11,0});
result.Add ('曼', new int[] {713,44,10,11,0});
result.Add ('背', new int[] {723,44,10,11,0});
result.Add ('众', new int[] {733,44,9,11,0});
result.Add ('服', new int[] {742,44,10,11,0});
result.Add ('务', new int[] {752,44,8,11,0});
result.Add ('誓', new int[] {760,44,10,11,0});
result.Add ('执', new int[] {770,44,9,11,0});
result.Add ('段', new int[] {779,44,10,11,0});
result.Add ('致', new int[] {789,44,10,11,0});
result.Add ('也', new int[] {799,44,10,11,0});
result.Add ('捉', new int[] {809,44,10,11,0});
result.Add ('摸', new int[] {819,44,10,11,0});
result.Add ('黄', new int[] {829,44,10,11,0});
result.Add ('色', new int[] {839,44,10,11,0});
result.Add ('炸', new int[] {849,44,10,11,0});
result.Add ('兰', new int[] {859,44,7,11,0});
result.Add ('迪', new int[] {866,44,10,11,0});
result.Add ('仍', new int[] {876,44,10,11,0});
result.Add ('逍', new int[] {886,44,10,11,0});
result.Add ('遥', new int[] {896,44,10,11,0});
result.Add ('原', new int[] {906,44,10,11,0});
result.Add ('员', new int[] {916,44,7,11,0});
result.Add ('尽', new int[] {923,44,10,11,0});
result.Add ('而', new int[] {933,44,10,11,0});
result.Add ('拥', new int[] {943,44,8,11,0});
result.Add ('湛', new int[] {951,44,10,11,0});
result.Add ('巧', new int[] {961,44,10,11,0});
// '别' is listed as 6 wide, narrow for an ideograph in this table, so '搞' follows at 971 + 6 = 977.
result.Add ('别', new int[] {971,44,6,11,0});
result.Add ('搞', new int[] {977,44,9,11,0});
result.Add ('砸', new int[] {986,44,7,11,0});
result.Add ('遵', new int[] {993,44,10,11,0});
// '守' ends the fifth row at 1003 + 10 = 1013.
result.Add ('守', new int[] {1003,44,10,11,0});
// Row six starts here at x 0, y 55.
result.Add ('育', new int[] {0,55,10,11,0});
result.Add ('臭', new int[] {10,55,10,11,0});
result.Add ('昭', new int[] {20,55,10,11,0});
result.Add ('著', new int[] {30,55,10,11,0});
result.Add ('永', new int[] {40,55,10,11,0});
result.Add ('久', new int[] {50,55,10,11,0});
result.Add ('吊', new int[] {60,55,10,11,0});
result.Add ('销', new int[] {70,55,8,11,0});
result.Add ('娜', new int[] {78,55,10,11,0});
result.Add ('嘉', new int[] {88,55,10,11,0});
result.Add ('恶', new int[] {98,55,7,11,0});
result.Add ('棍', new int[] {105,55,10,11,0});
result.Add ('办', new int[] {115,55,8,11,0});
result.Add ('狼', new int[] {123,55,10,11,0});
result.Add ('藉', new int[] {133,55,10,11,0});
result.Add ('狗', new int[] {143,55,10,11,0});
result.Add ('腿', new int[] {153,55,10,11,0});
result.Add ('计', new int[] {163,55,7,11,0});
result.Add ('施', new int[] {170,55,10,11,0});
result.Add ('第', new int[] {180,55,10,11,0});
result.Add ('三', new int[] {190,55,10,11,0});
result.Add ('世', new int[] {200,55,10,11,0});
result.Add ('界', new int[] {210,55,10,11,0});
result.Add ('英', new int[] {220,55,10,11,0});
result.Add ('部', new int[] {230,55,10,11,0});
result.Add ('兵', new int[] {240,55,10,11,0});
result.Add ('多', new int[] {250,55,10,11,0});
result.Add ('克', new int[] {260,55,10,11,0});
result.Add ('们', new int[] {270,55,8,11,0});
result.Add ('依', new int[] {278,55,10,11,0});
result.Add ('靠', new int[] {288,55,10,11,0});
result.Add ('肯', new int[] {298,55,10,11,0});
result.Add ('狂', new int[] {308,55,10,11,0});
result.Add ('躁', new int[] {318,55,10,11,0});
result.Add ('错', new int[] {328,55,9,11,0});
result.Add ('且', new int[] {337,55,9,11,0});
result.Add ('副', new int[] {346,55,10,11,0});
result.Add ('装', new int[] {356,55,10,11,0});
result.Add ('位', new int[] {366,55,10,11,0});
result.Add ('邪', new int[] {376,55,10,11,0});
result.Add ('戈', new int[] {386,55,10,11,0});
result.Add ('利', new int[] {396,55,10,11,0});
result.Add ('助', new int[] {406,55,10,11,0});
result.Add ('脾', new int[] {416,55,10,11,0});
result.Add ('材', new int[] {426,55,10,11,0});
result.Add ('税', new int[] {436,55,10,11,0});
result.Add ('仅', new int[] {446,55,9,11,0});
result.Add ('搭', new int[] {455,55,10,11,0});
result.Add ('获', new int[] {465,55,7,11,0});
result.Add ('奇', new int[] {472,55,10,11,0});
result.Add ('般', new int[] {482,55,10,11,0});
result.Add ('谣', new int[] {492,55,8,11,0});
result.Add ('满', new int[] {500,55,8,11,0});
result.Add ('掠', new int[] {508,55,10,11,0});
result.Add ('夺', new int[] {518,55,8,11,0});
result.Add ('突', new int[] {526,55,10,11,0});
result.Add ('野', new int[] {536,55,10,11,0});
result.Add ('胆', new int[] {546,55,10,11,0});
result.Add ('常', new int[] {556,55,10,11,0});
result.Add ('骑', new int[] {566,55,8,11,0});
result.Add ('着', new int[] {574,55,10,11,0});
// '飞' is 6 wide, giving 584 + 6 = 590 for '托'. '托' also appears in the title table at {24, 168,
// 23, 24, 0}, unrelated to this row.
result.Add ('飞', new int[] {584,55,6,11,0});
result.Add ('托', new int[] {590,55,10,11,0});
result.Add ('生', new int[] {600,55,10,11,0});
result.Add ('快', new int[] {610,55,10,11,0});
result.Add ('慢', new int[] {620,55,10,11,0});
result.Add ('掏', new int[] {630,55,10,11,0});
result.Add ('她', new int[] {640,55,9,11,0});
result.Add ('走', new int[] {649,55,10,11,0});
result.Add ('私', new int[] {659,55,10,11,0});
result.Add ('冷', new int[] {669,55,10,11,0});
result.Add ('刺', new int[] {679,55,10,11,0});
result.Add ('客', new int[] {689,55,10,11,0});
result.Add ('擅', new int[] {699,55,10,11,0});
result.Add ('于', new int[] {709,55,10,11,0});
// '门' is 6 wide, which gives '运' its x of 719 + 6 = 725.
result.Add ('门', new int[] {719,55,6,11,0});
result.Add ('运', new int[] {725,55,9,11,0});
result.Add ('薄', new int[] {734,55,10,11,0});
result.Add ('弱', new int[] {744,55,10,11,0});
result.Add ('节', new int[] {754,55,7,11,0});
result.Add ('留', new int[] {761,55,10,11,0});
result.Add ('些', new int[] {771,55,10,11,0});
result.Add ('残', new int[] {781,55,10,11,0});
result.Add ('酷', new int[] {791,55,10,11,0});
result.Add ('监', new int[] {801,55,7,11,0});
result.Add ('督', new int[] {808,55,10,11,0});
result.Add ('非', new int[] {818,55,10,11,0});
result.Add ('周', new int[] {828,55,10,11,0});
result.Add ('围', new int[] {838,55,7,11,0});
result.Add ('就', new int[] {845,55,10,11,0});
result.Add ('连', new int[] {855,55,8,11,0});
result.Add ('畏', new int[] {863,55,10,11,0});
result.Add ('惧', new int[] {873,55,10,11,0});
result.Add ('渴', new int[] {883,55,8,11,0});
result.Add ('远', new int[] {891,55,9,11,0});
result.Add ('热', new int[] {900,55,7,11,0});
result.Add ('局', new int[] {907,55,10,11,0});
result.Add ('恐', new int[] {917,55,10,11,0});
result.Add ('怖', new int[] {927,55,10,11,0});
result.Add ('旦', new int[] {937,55,10,11,0});
result.Add ('忘', new int[] {947,55,10,11,0});
result.Add ('形', new int[] {957,55,10,11,0});
result.Add ('增', new int[] {967,55,9,11,0});
result.Add ('支', new int[] {976,55,10,11,0});
result.Add ('王', new int[] {986,55,10,11,0});
result.Add ('亲', new int[] {996,55,7,11,0});
// '先' closes row six at 1003 + 10 = 1013, matching the fifth row's end.
result.Add ('先', new int[] {1003,55,10,11,0});
// Row seven, at y 66, begins at x 0 with '提'.
result.Add ('提', new int[] {0,66,10,11,0});
result.Add ('供', new int[] {10,66,10,11,0});
result.Add ('林', new int[] {20,66,10,11,0});
result.Add ('组', new int[] {30,66,8,11,0});
result.Add ('织', new int[] {38,66,9,11,0});
result.Add ('瘫', new int[] {47,66,8,11,0});
result.Add ('痪', new int[] {55,66,9,11,0});
result.Add ('胞', new int[] {64,66,10,11,0});
result.Add ('胎', new int[] {74,66,10,11,0});
result.Add ('肩', new int[] {84,66,10,11,0});
result.Add ('杜', new int[] {94,66,10,11,0});
result.Add ('森', new int[] {104,66,10,11,0});
result.Add ('刃', new int[] {114,66,10,11,0});
result.Add ('两', new int[] {124,66,8,11,0});
result.Add ('巨', new int[] {132,66,9,11,0});
result.Add ('威', new int[] {141,66,10,11,0});
result.Add ('胁', new int[] {151,66,8,11,0});
result.Add ('够', new int[] {159,66,7,11,0});
result.Add ('倍', new int[] {166,66,10,11,0});
result.Add ('伤', new int[] {176,66,8,11,0});
result.Add ('害', new int[] {184,66,10,11,0});
result.Add ('愤', new int[] {194,66,8,11,0});
result.Add ('怒', new int[] {202,66,10,11,0});
// '马' is listed at 6 wide, putting '健' at 212 + 6 = 218.
result.Add ('马', new int[] {212,66,6,11,0});
result.Add ('健', new int[] {218,66,10,11,0});
result.Add ('谈', new int[] {228,66,8,11,0});
result.Add ('让', new int[] {236,66,7,11,0});
result.Add ('额', new int[] {243,66,8,11,0});
result.Add ('警', new int[] {251,66,10,11,0});
result.Add ('察', new int[] {261,66,10,11,0});
result.Add ('雄', new int[] {271,66,10,11,0});
result.Add ('师', new int[] {281,66,8,11,0});
result.Add ('号', new int[] {289,66,10,11,0});
result.Add ('创', new int[] {299,66,7,11,0});
result.Add ('尊', new int[] {306,66,10,11,0});
result.Add ('敬', new int[] {316,66,10,11,0});
result.Add ('令', new int[] {326,66,10,11,0});
result.Add ('敏', new int[] {336,66,10,11,0});
result.Add ('捷', new int[] {346,66,10,11,0});
result.Add ('屁', new int[] {356,66,10,11,0});
result.Add ('股', new int[] {366,66,10,11,0});
result.Add ('花', new int[] {376,66,10,11,0});
result.Add ('西', new int[] {386,66,10,11,0});
result.Add ('拉', new int[] {396,66,10,11,0});
result.Add ('夜', new int[] {406,66,10,11,0});
result.Add ('只', new int[] {416,66,10,11,0});
result.Add ('听', new int[] {426,66,10,11,0});
result.Add ('府', new int[] {436,66,10,11,0});
result.Add ('军', new int[] {446,66,7,11,0});
result.Add ('爱', new int[] {453,66,7,11,0});
result.Add ('干', new int[] {460,66,10,11,0});
result.Add ('净', new int[] {470,66,7,11,0});
result.Add ('职', new int[] {477,66,7,11,0});
result.Add ('鲜', new int[] {484,66,9,11,0});
result.Add ('虚', new int[] {493,66,10,11,0});
result.Add ('签', new int[] {503,66,8,11,0});
result.Add ('甚', new int[] {511,66,10,11,0});
result.Add ('渗', new int[] {521,66,9,11,0});
result.Add ('透', new int[] {530,66,10,11,0});
result.Add ('内', new int[] {540,66,10,11,0});
result.Add ('片', new int[] {550,66,10,11,0});
result.Add ('型', new int[] {560,66,10,11,0});
result.Add ('械', new int[] {570,66,10,11,0});
result.Add ('剑', new int[] {580,66,7,11,0});
result.Add ('与', new int[] {587,66,10,11,0});
result.Add ('忠', new int[] {597,66,10,11,0});
result.Add ('诚', new int[] {607,66,8,11,0});
result.Add ('徒', new int[] {615,66,10,11,0});
result.Add ('盟', new int[] {625,66,10,11,0});
result.Add ('友', new int[] {635,66,10,11,0});
result.Add ('清', new int[] {645,66,10,11,0});
result.Add ('楚', new int[] {655,66,10,11,0});
result.Add ('二', new int[] {665,66,10,11,0});
result.Add ('十', new int[] {675,66,10,11,0});
result.Add ('纪', new int[] {685,66,8,11,0});
result.Add ('国', new int[] {693,66,10,11,0});
result.Add ('瓦', new int[] {703,66,10,11,0});
result.Add ('争', new int[] {713,66,10,11,0});
result.Add ('墟', new int[] {723,66,10,11,0});
result.Add ('滋', new int[] {733,66,10,11,0});
result.Add ('充', new int[] {743,66,10,11,0});
result.Add ('贪', new int[] {753,66,7,11,0});
result.Add ('婪', new int[] {760,66,10,11,0});
result.Add ('欲', new int[] {770,66,10,11,0});
result.Add ('社', new int[] {780,66,10,11,0});
result.Add ('霸', new int[] {790,66,10,11,0});
result.Add ('司', new int[] {800,66,10,11,0});
result.Add ('策', new int[] {810,66,10,11,0});
result.Add ('民', new int[] {820,66,10,11,0});
result.Add ('份', new int[] {830,66,9,11,0});
result.Add ('又', new int[] {839,66,10,11,0});
result.Add ('履', new int[] {849,66,10,11,0});
result.Add ('义', new int[] {859,66,7,11,0});
result.Add ('另', new int[] {866,66,7,11,0});
result.Add ('途', new int[] {873,66,10,11,0});
result.Add ('径', new int[] {883,66,10,11,0});
result.Add ('断', new int[] {893,66,10,11,0});
// The curly opening quote is a distinct key from the ASCII '"', which has no entry here, and from
// the closing quote on the next line. Each quote is 7 wide: 903 + 7 = 910 and 910 + 7 = 917.
result.Add ('“', new int[] {903,66,7,11,0});
// Text that uses a matched pair needs both this entry and the one above it. Removing either leaves
// that mark with no rectangle in this table.
result.Add ('”', new int[] {910,66,7,11,0});
result.Add ('权', new int[] {917,66,7,11,0});
result.Add ('但', new int[] {924,66,10,11,0});
result.Add ('系', new int[] {934,66,10,11,0});
// '兴' is listed at width 5, so '趣' begins at 944 + 5 = 949.
result.Add ('兴', new int[] {944,66,5,11,0});
result.Add ('趣', new int[] {949,66,10,11,0});
result.Add ('价', new int[] {959,66,10,11,0});
result.Add ('效', new int[] {969,66,10,11,0});
result.Add ('称', new int[] {979,66,10,11,0});
// The horizontal ellipsis is a single char and takes one 9-wide cell from 989 to 998. Three ASCII
// full stops are three different chars, none of them listed here, so they never match this entry.
result.Add ('…', new int[] {989,66,9,11,0});
result.Add ('唯', new int[] {998,66,10,11,0});
// '还' ends row seven at 1008 + 9 = 1017.
result.Add ('还', new int[] {1008,66,9,11,0});
// Row eight, at y 77, starts at x 0.
result.Add ('止', new int[] {0,77,10,11,0});
result.Add ('首', new int[] {10,77,10,11,0});
result.Add ('席', new int[] {20,77,10,11,0});
result.Add ('程', new int[] {30,77,10,11,0});
result.Add ('序', new int[] {40,77,10,11,0});
result.Add ('导', new int[] {50,77,7,11,0});
result.Add ('故', new int[] {57,77,10,11,0});
result.Add ('美', new int[] {67,77,10,11,0});
result.Add ('术', new int[] {77,77,7,11,0});
result.Add ('画', new int[] {84,77,10,11,0});
result.Add ('像', new int[] {94,77,10,11,0});
result.Add ('理', new int[] {104,77,10,11,0});
result.Add ('封', new int[] {114,77,10,11,0});
result.Add ('约', new int[] {124,77,7,11,0});
result.Add ('撰', new int[] {131,77,10,11,0});
result.Add ('稿', new int[] {141,77,10,11,0});
result.Add ('岛', new int[] {151,77,7,11,0});
result.Add ('本', new int[] {158,77,10,11,0});
result.Add ('播', new int[] {168,77,10,11,0});
result.Add ('熔', new int[] {178,77,10,11,0});
result.Add ('统', new int[] {188,77,9,11,0});
result.Add ('观', new int[] {197,77,9,11,0});
result.Add ('演', new int[] {206,77,10,11,0});
result.Add ('递', new int[] {216,77,8,11,0});
result.Add ('遇', new int[] {224,77,10,11,0});
result.Add ('样', new int[] {234,77,8,11,0});
result.Add ('测', new int[] {242,77,7,11,0});
result.Add ('感', new int[] {249,77,10,11,0});
result.Add ('谢', new int[] {259,77,7,11,0});
result.Add ('鸣', new int[] {266,77,7,11,0});
result.Add ('甜', new int[] {273,77,10,11,0});
result.Add ('俊', new int[] {283,77,10,11,0});
result.Add ('小', new int[] {293,77,10,11,0});
result.Add ('疯', new int[] {303,77,9,11,0});
result.Add ('泰', new int[] {312,77,10,11,0});
result.Add ('恩', new int[] {322,77,10,11,0});
result.Add ('丹', new int[] {332,77,10,11,0});
result.Add ('狙', new int[] {342,77,10,11,0});
result.Add ('苏', new int[] {352,77,7,11,0});
result.Add ('琪', new int[] {359,77,9,11,0});
result.Add ('鸡', new int[] {368,77,9,11,0});
result.Add ('尼', new int[] {377,77,10,11,0});
result.Add ('罗', new int[] {387,77,7,11,0});
result.Add ('霰', new int[] {394,77,10,11,0});
result.Add ('冲', new int[] {404,77,10,11,0});
result.Add ('锋', new int[] {414,77,8,11,0});
result.Add ('福', new int[] {422,77,10,11,0});
result.Add ('短', new int[] {432,77,10,11,0});
result.Add ('筒', new int[] {442,77,10,11,0});
result.Add ('箭', new int[] {452,77,10,11,0});
result.Add ('喷', new int[] {462,77,7,11,0});
result.Add ('榴', new int[] {469,77,10,11,0});
result.Add ('棒', new int[] {479,77,10,11,0});
result.Add ('撬', new int[] {489,77,9,11,0});
result.Add ('宾', new int[] {498,77,7,11,0});
result.Add ('磅', new int[] {505,77,10,11,0});
result.Add ('携', new int[] {515,77,10,11,0});
result.Add ('波', new int[] {525,77,10,11,0});
result.Add ('星', new int[] {535,77,10,11,0});
result.Add ('扳', new int[] {545,77,9,11,0});
result.Add ('束', new int[] {554,77,10,11,0});
result.Add ('里', new int[] {564,77,10,11,0});
result.Add ('略', new int[] {574,77,10,11,0});
result.Add ('毁', new int[] {584,77,9,11,0});
result.Add ('哨', new int[] {593,77,10,11,0});
result.Add ('士', new int[] {603,77,10,11,0});
result.Add ('古', new int[] {613,77,10,11,0});
result.Add ('代', new int[] {623,77,10,11,0});
result.Add ('抬', new int[] {633,77,10,11,0});
result.Add ('蛇', new int[] {643,77,10,11,0});
result.Add ('旋', new int[] {653,77,10,11,0});
result.Add ('镖', new int[] {663,77,9,11,0});
result.Add ('斧', new int[] {672,77,10,11,0});
result.Add ('猪', new int[] {682,77,10,11,0});
result.Add ('终', new int[] {692,77,8,11,0});
result.Add ('我', new int[] {700,77,10,11,0});
result.Add ('指', new int[] {710,77,10,11,0});
result.Add ('痒', new int[] {720,77,10,11,0});
result.Add ('您', new int[] {730,77,9,11,0});
result.Add ('赖', new int[] {739,77,9,11,0});
result.Add ('味', new int[] {748,77,10,11,0});
result.Add ('狱', new int[] {758,77,9,11,0});
result.Add ('给', new int[] {767,77,8,11,0});
result.Add ('焰', new int[] {775,77,9,11,0});
result.Add ('吧', new int[] {784,77,9,11,0});
result.Add ('悄', new int[] {793,77,10,11,0});
result.Add ('男', new int[] {803,77,10,11,0});
result.Add ('孩', new int[] {813,77,10,11,0});
result.Add ('照', new int[] {823,77,10,11,0});
result.Add ('亮', new int[] {833,77,10,11,0});
result.Add ('少', new int[] {843,77,10,11,0});
result.Add ('粉', new int[] {853,77,10,11,0});
result.Add ('丝', new int[] {863,77,7,11,0});
result.Add ('见', new int[] {870,77,8,11,0});
result.Add ('今', new int[] {878,77,10,11,0});
result.Add ('晚', new int[] {888,77,9,11,0});
result.Add ('召', new int[] {897,77,10,11,0});
result.Add ('惯', new int[] {907,77,8,11,0});
result.Add ('例', new int[] {915,77,10,11,0});
result.Add ('抵', new int[] {925,77,10,11,0});
result.Add ('达', new int[] {935,77,9,11,0});
result.Add ('属', new int[] {944,77,10,11,0});
result.Add ('那', new int[] {954,77,10,11,0});
result.Add ('撕', new int[] {964,77,10,11,0});
result.Add ('裂', new int[] {974,77,10,11,0});
result.Add ('脏', new int[] {984,77,8,11,0});
result.Add ('由', new int[] {992,77,9,11,0});
result.Add ('躺', new int[] {1001,77,8,11,0});
// '阻' ends row eight at 1009 + 10 = 1019.
result.Add ('阻', new int[] {1009,77,10,11,0});
// Row nine starts at y 88 with '怎'. '么' after it is 8 wide, so '嗯' starts at 10 + 8 = 18.
result.Add ('怎', new int[] {0,88,10,11,0});
result.Add ('么', new int[] {10,88,8,11,0});
result.Add ('嗯', new int[] {18,88,8,11,0});
result.Add ('兄', new int[] {26,88,10,11,0});
result.Add ('弟', new int[] {36,88,10,11,0});
result.Add ('姐', new int[] {46,88,10,11,0});
result.Add ('妹', new int[] {56,88,10,11,0});
result.Add ('介', new int[] {66,88,10,11,0});
result.Add ('绍', new int[] {76,88,8,11,0});
// '什' is 11 wide, the only small glyph wider than 10.
result.Add ('什', new int[] {84,88,11,11,0});
// '呢' begins at 84 + 11 = 95, taking the extra unit of '什' into account. If '什' were narrowed to
// 10, this x would still read 95 and leave a one-unit gap, because positions are literals.
result.Add ('呢', new int[] {95,88,9,11,0});
result.Add ('猫', new int[] {104,88,10,11,0});
result.Add ('撞', new int[] {114,88,10,11,0});
result.Add ('狮', new int[] {124,88,9,11,0});
result.Add ('窝', new int[] {133,88,7,11,0});
result.Add ('宝', new int[] {140,88,10,11,0});
result.Add ('贝', new int[] {150,88,7,11,0});
result.Add ('算', new int[] {157,88,10,11,0});
result.Add ('户', new int[] {167,88,8,11,0});
result.Add ('文', new int[] {175,88,10,11,0});
result.Add ('值', new int[] {185,88,8,11,0});
result.Add ('擎', new int[] {193,88,9,11,0});
result.Add ('真', new int[] {202,88,10,11,0});
result.Add ('麻', new int[] {212,88,10,11,0});
result.Add ('烦', new int[] {222,88,8,11,0});
result.Add ('杰', new int[] {230,88,10,11,0});
result.Add ('夫', new int[] {240,88,10,11,0});
result.Add ('拿', new int[] {250,88,10,11,0});
result.Add ('漩', new int[] {260,88,9,11,0});
result.Add ('涡', new int[] {269,88,8,11,0});
result.Add ('示', new int[] {277,88,10,11,0});
result.Add ('如', new int[] {287,88,10,11,0});
result.Add ('果', new int[] {297,88,10,11,0});
result.Add ('疼', new int[] {307,88,10,11,0});
result.Add ('呼', new int[] {317,88,10,11,0});
result.Add ('吸', new int[] {327,88,10,11,0});
result.Add ('优', new int[] {337,88,9,11,0});
result.Add ('质', new int[] {346,88,8,11,0});
result.Add ('才', new int[] {354,88,10,11,0});
result.Add ('俯', new int[] {364,88,10,11,0});
result.Add ('臣', new int[] {374,88,10,11,0});
result.Add ('告', new int[] {384,88,10,11,0});
result.Add ('诉', new int[] {394,88,7,11,0});
result.Add ('脱', new int[] {401,88,10,11,0});
result.Add ('甲', new int[] {411,88,9,11,0});
result.Add ('它', new int[] {420,88,10,11,0});
// The em dash is its own key, distinct from the ASCII hyphen '-' and from the ideograph '一' in the
// first row at x 487. It is 6 wide, so '顶' starts at 430 + 6 = 436.
result.Add ('—', new int[] {430,88,6,11,0});
result.Add ('顶', new int[] {436,88,7,11,0});
result.Add ('丑', new int[] {443,88,10,11,0});
result.Add ('陋', new int[] {453,88,10,11,0});
result.Add ('希', new int[] {463,88,10,11,0});
result.Add ('早', new int[] {473,88,10,11,0});
result.Add ('日', new int[] {483,88,8,11,0});
result.Add ('跪', new int[] {491,88,10,11,0});
result.Add ('倾', new int[] {501,88,7,11,0});
result.Add ('婊', new int[] {508,88,8,11,0});
result.Add ('盔', new int[] {516,88,9,11,0});
result.Add ('改', new int[] {525,88,10,11,0});
result.Add ('砍', new int[] {535,88,9,11,0});
result.Add ('脑', new int[] {544,88,8,11,0});
result.Add ('袋', new int[] {552,88,10,11,0});
result.Add ('享', new int[] {562,88,10,11,0});
result.Add ('狩', new int[] {572,88,10,11,0});
result.Add ('遗', new int[] {582,88,8,11,0});
result.Add ('死', new int[] {590,88,10,11,0});
result.Add ('状', new int[] {600,88,10,11,0});
result.Add ('契', new int[] {610,88,10,11,0});
result.Add ('闭', new int[] {620,88,7,11,0});
result.Add ('啊', new int[] {627,88,8,11,0});
result.Add ('根', new int[] {635,88,10,11,0});
result.Add ('把', new int[] {645,88,10,11,0});
result.Add ('眼', new int[] {655,88,10,11,0});
result.Add ('光', new int[] {665,88,10,11,0});
result.Add ('立', new int[] {675,88,10,11,0});
result.Add ('刻', new int[] {685,88,10,11,0});
result.Add ('散', new int[] {695,88,10,11,0});
result.Add ('喜', new int[] {705,88,10,11,0});
result.Add ('欢', new int[] {715,88,9,11,0});
result.Add ('耶', new int[] {724,88,10,11,0});
result.Add ('太', new int[] {734,88,10,11,0});
result.Add ('每', new int[] {744,88,8,11,0});
result.Add ('送', new int[] {752,88,10,11,0});
result.Add ('谅', new int[] {762,88,7,11,0});
result.Add ('估', new int[] {769,88,10,11,0});
result.Add ('去', new int[] {779,88,10,11,0});
result.Add ('腰', new int[] {789,88,10,11,0});
result.Add ('该', new int[] {799,88,7,11,0});
result.Add ('付', new int[] {806,88,10,11,0});
result.Add ('费', new int[] {816,88,7,11,0});
result.Add ('雇', new int[] {823,88,10,11,0});
result.Add ('佣', new int[] {833,88,8,11,0});
result.Add ('往', new int[] {841,88,10,11,0});
result.Add ('问', new int[] {851,88,7,11,0});
result.Add ('题', new int[] {858,88,9,11,0});
result.Add ('候', new int[] {867,88,10,11,0});
result.Add ('电', new int[] {877,88,8,11,0});
result.Add ('话', new int[] {885,88,7,11,0});
result.Add ('悲', new int[] {892,88,10,11,0});
result.Add ('卫', new int[] {902,88,7,11,0});
result.Add ('软', new int[] {909,88,8,11,0});
result.Add ('百', new int[] {917,88,10,11,0});
result.Add ('万', new int[] {927,88,10,11,0});
result.Add ('赚', new int[] {937,88,8,11,0});
result.Add ('概', new int[] {945,88,10,11,0});
result.Add ('牛', new int[] {955,88,10,11,0});
result.Add ('仔', new int[] {965,88,10,11,0});
result.Add ('荣', new int[] {975,88,9,11,0});
result.Add ('包', new int[] {984,88,10,11,0});
result.Add ('括', new int[] {994,88,10,11,0});
result.Add ('修', new int[] {1004,88,10,11,0});
result.Add ('结', new int[] {1014,88,8,11,0});
// A new row begins at y 99. The glyph before it, '结', sits at x 1014 and is 8 wide, so it ends at
// x 1022.
result.Add ('细', new int[] {0,99,8,11,0});
// '细' at x 0 is 8 wide, so the second glyph of this row starts at 8, and '板' at 10 wide puts '象'
// at 18.
result.Add ('板', new int[] {8,99,10,11,0});
result.Add ('象', new int[] {18,99,10,11,0});
result.Add ('妈', new int[] {28,99,9,11,0});
result.Add ('厉', new int[] {37,99,7,11,0});
result.Add ('傻', new int[] {44,99,9,11,0});
result.Add ('瓜', new int[] {53,99,10,11,0});
result.Add ('唱', new int[] {63,99,10,11,0});
result.Add ('鳍', new int[] {73,99,9,11,0});
result.Add ('笨', new int[] {82,99,10,11,0});
result.Add ('蛋', new int[] {92,99,10,11,0});
result.Add ('协', new int[] {102,99,7,11,0});
result.Add ('议', new int[] {109,99,7,11,0});
result.Add ('智', new int[] {116,99,10,11,0});
result.Add ('卑', new int[] {126,99,10,11,0});
result.Add ('鄙', new int[] {136,99,10,11,0});
result.Add ('承', new int[] {146,99,10,11,0});
result.Add ('救', new int[] {156,99,10,11,0});
result.Add ('援', new int[] {166,99,10,11,0});
result.Add ('垃', new int[] {176,99,9,11,0});
result.Add ('圾', new int[] {185,99,9,11,0});
result.Add ('专', new int[] {194,99,7,11,0});
result.Add ('嘿', new int[] {201,99,9,11,0});
result.Add ('逃', new int[] {210,99,10,11,0});
result.Add ('五', new int[] {220,99,10,11,0});
result.Add ('康', new int[] {230,99,10,11,0});
result.Add ('翰', new int[] {240,99,10,11,0});
result.Add ('割', new int[] {250,99,10,11,0});
result.Add ('迎', new int[] {260,99,10,11,0});
result.Add ('申', new int[] {270,99,9,11,0});
result.Add ('相', new int[] {279,99,10,11,0});
result.Add ('愿', new int[] {289,99,10,11,0});
result.Add ('莫', new int[] {299,99,10,11,0});
result.Add ('母', new int[] {309,99,10,11,0});
result.Add ('紧', new int[] {319,99,7,11,0});
result.Add ('急', new int[] {326,99,10,11,0});
result.Add ('骚', new int[] {336,99,8,11,0});
result.Add ('叫', new int[] {344,99,10,11,0});
result.Add ('胜', new int[] {354,99,8,11,0});
result.Add ('穿', new int[] {362,99,10,11,0});
result.Add ('防', new int[] {372,99,10,11,0});
result.Add ('显', new int[] {382,99,7,11,0});
result.Add ('决', new int[] {389,99,10,11,0});
result.Add ('附', new int[] {399,99,10,11,0});
result.Add ('转', new int[] {409,99,7,11,0});
result.Add ('恢', new int[] {416,99,10,11,0});
result.Add ('秩', new int[] {426,99,10,11,0});
result.Add ('骄', new int[] {436,99,9,11,0});
result.Add ('傲', new int[] {445,99,10,11,0});
result.Add ('领', new int[] {455,99,8,11,0});
result.Add ('聚', new int[] {463,99,10,11,0});
result.Add ('强', new int[] {473,99,7,11,0});
result.Add ('烈', new int[] {480,99,10,11,0});
result.Add ('建', new int[] {490,99,10,11,0});
result.Add ('预', new int[] {500,99,8,11,0});
result.Add ('轮', new int[] {508,99,7,11,0});
result.Add ('挥', new int[] {515,99,8,11,0});
result.Add ('必', new int[] {523,99,10,11,0});
result.Add ('须', new int[] {533,99,7,11,0});
result.Add ('劲', new int[] {540,99,8,11,0});
result.Add ('杠', new int[] {548,99,10,11,0});
result.Add ('若', new int[] {558,99,10,11,0});
result.Add ('冰', new int[] {568,99,10,11,0});
result.Add ('熟', new int[] {578,99,10,11,0});
result.Add ('悉', new int[] {588,99,10,11,0});
result.Add ('况', new int[] {598,99,10,11,0});
result.Add ('罚', new int[] {608,99,7,11,0});
result.Add ('款', new int[] {615,99,10,11,0});
result.Add ('逸', new int[] {625,99,10,11,0});
result.Add ('脆', new int[] {635,99,10,11,0});
result.Add ('微', new int[] {645,99,10,11,0});
result.Add ('期', new int[] {655,99,10,11,0});
result.Add ('降', new int[] {665,99,10,11,0});
result.Add ('烂', new int[] {675,99,8,11,0});
result.Add ('摊', new int[] {683,99,8,11,0});
result.Add ('憾', new int[] {691,99,10,11,0});
result.Add ('蠢', new int[] {701,99,10,11,0});
result.Add ('绰', new int[] {711,99,9,11,0});
result.Add ('管', new int[] {720,99,10,11,0});
result.Add ('整', new int[] {730,99,10,11,0});
result.Add ('论', new int[] {740,99,7,11,0});
result.Add ('酬', new int[] {747,99,10,11,0});
result.Add ('哦', new int[] {757,99,10,11,0});
result.Add ('倒', new int[] {767,99,10,11,0});
result.Add ('析', new int[] {777,99,10,11,0});
result.Add ('块', new int[] {787,99,8,11,0});
result.Add ('异', new int[] {795,99,7,11,0});
result.Add ('顺', new int[] {802,99,8,11,0});
result.Add ('昌', new int[] {810,99,9,11,0});
result.Add ('逆', new int[] {819,99,10,11,0});
result.Add ('展', new int[] {829,99,10,11,0});
result.Add ('似', new int[] {839,99,10,11,0});
result.Add ('乎', new int[] {849,99,10,11,0});
result.Add ('惊', new int[] {859,99,9,11,0});
result.Add ('土', new int[] {868,99,10,11,0});
result.Add ('几', new int[] {878,99,10,11,0});
result.Add ('铲', new int[] {888,99,8,11,0});
result.Add ('白', new int[] {896,99,9,11,0});
result.Add ('律', new int[] {905,99,10,11,0});
result.Add ('严', new int[] {915,99,8,11,0});
result.Add ('课', new int[] {923,99,8,11,0});
result.Add ('炫', new int[] {931,99,9,11,0});
result.Add ('耀', new int[] {940,99,10,11,0});
result.Add ('教', new int[] {950,99,10,11,0});
result.Add ('训', new int[] {960,99,7,11,0});
result.Add ('怀', new int[] {967,99,8,11,0});
result.Add ('疑', new int[] {975,99,10,11,0});
result.Add ('狠', new int[] {985,99,10,11,0});
result.Add ('揍', new int[] {995,99,8,11,0});
result.Add ('即', new int[] {1003,99,10,11,0});
// '层' starts at 1013 and is 8 wide, so it ends this row at 1021.
result.Add ('层', new int[] {1013,99,8,11,0});
// The last row, at y 110, starts at x 0. It is the deepest row in this table.
result.Add ('占', new int[] {0,110,8,11,0});
result.Add ('参', new int[] {8,110,10,11,0});
result.Add ('悬', new int[] {18,110,7,11,0});
result.Add ('恨', new int[] {25,110,10,11,0});
result.Add ('欠', new int[] {35,110,10,11,0});
result.Add ('则', new int[] {45,110,7,11,0});
result.Add ('婆', new int[] {52,110,10,11,0});
result.Add ('补', new int[] {62,110,7,11,0});
result.Add ('偿', new int[] {69,110,8,11,0});
result.Add ('魔', new int[] {77,110,10,11,0});
result.Add ('啦', new int[] {87,110,9,11,0});
result.Add ('呜', new int[] {96,110,7,11,0});
result.Add ('哇', new int[] {103,110,10,11,0});
result.Add ('儿', new int[] {113,110,10,11,0});
result.Add ('步', new int[] {123,110,7,11,0});
result.Add ('帧', new int[] {130,110,7,11,0});
result.Add ('秒', new int[] {137,110,10,11,0});
result.Add ('危', new int[] {147,110,10,11,0});
result.Add ('险', new int[] {157,110,7,11,0});
result.Add ('猛', new int[] {164,110,10,11,0});
result.Add ('彩', new int[] {174,110,10,11,0});
result.Add ('鼻', new int[] {184,110,10,11,0});
result.Add ('叼', new int[] {194,110,7,11,0});
result.Add ('骨', new int[] {201,110,10,11,0});
result.Add ('鸭', new int[] {211,110,8,11,0});
result.Add ('牙', new int[] {219,110,10,11,0});
result.Add ('坚', new int[] {229,110,7,11,0});
result.Add ('懈', new int[] {236,110,10,11,0});
result.Add ('杯', new int[] {246,110,10,11,0});
result.Add ('烟', new int[] {256,110,10,11,0});
result.Add ('坑', new int[] {266,110,10,11,0});
result.Add ('摧', new int[] {276,110,10,11,0});
result.Add ('剩', new int[] {286,110,10,11,0});
result.Add ('版', new int[] {296,110,10,11,0});
result.Add ('歌', new int[] {306,110,10,11,0});
result.Add ('怪', new int[] {316,110,10,11,0});
result.Add ('弊', new int[] {326,110,10,11,0});
result.Add ('隐', new int[] {336,110,7,11,0});
result.Add ('朋', new int[] {343,110,10,11,0});
result.Add ('升', new int[] {353,110,10,11,0});
result.Add ('营', new int[] {363,110,7,11,0});
result.Add ('振', new int[] {370,110,10,11,0});
result.Add ('产', new int[] {380,110,8,11,0});
result.Add ('品', new int[] {388,110,10,11,0});
result.Add ('轻', new int[] {398,110,8,11,0});
result.Add ('触', new int[] {406,110,10,11,0});
result.Add ('风', new int[] {416,110,9,11,0});
result.Add ('准', new int[] {425,110,10,11,0});
result.Add ('红', new int[] {435,110,7,11,0});
result.Add ('蓝', new int[] {442,110,7,11,0});
result.Add ('翻', new int[] {449,110,10,11,0});
result.Add ('拖', new int[] {459,110,9,11,0});
result.Add ('调', new int[] {468,110,7,11,0});
result.Add ('剧', new int[] {475,110,8,11,0});
result.Add ('排', new int[] {483,110,10,11,0});
result.Add ('榜', new int[] {493,110,10,11,0});
result.Add ('姓', new int[] {503,110,10,11,0});
result.Add ('典', new int[] {513,110,10,11,0});
result.Add ('冒', new int[] {523,110,9,11,0});
result.Add ('越', new int[] {532,110,10,11,0});
result.Add ('买', new int[] {542,110,7,11,0});
result.Add ('评', new int[] {549,110,8,11,0});
result.Add ('赞', new int[] {557,110,7,11,0});
// '扬' is the last entry and ends at 564 + 9 = 573, so this row stops far short of the others,
// which all reach x 1013 or beyond. A glyph appended below still needs its own x and y written in;
// nothing here computes a position from the previous entry.
result.Add ('扬', new int[] {564,110,9,11,0});

		// The caller receives the only reference to this dictionary and to every array in it.
		// GetNormalCharacters depends on that, since it changes the arrays in place and passes the
		// same dictionary on.
		return result;
	}
/// <summary>
/// Title glyphs use a separate, larger image: cells are 24 units tall and the x positions restart
/// at 0 on each new row. Only the characters listed here can be drawn in title style.
/// </summary>
public override   Dictionary<char, int[]> GetTitleCharacters ()
	{
		// The collection initializer calls Add, so a character listed twice throws
		// ArgumentException when this method runs. A new dictionary is built on every call.
		return new Dictionary<char, int[]>
			{
				{'放', new int[]{   0   , 0    , 23   , 24,  0}},
{'弃', new int[]{  23    ,0  ,  23  , 24,  0}},
{'游', new int[]{  46  ,  0  ,  23  , 24,  0}},
{'戏', new int[]{  69  ,  0  ,  24  , 24,  0}},
{'？', new int[]{  93  ,  0  ,  11  , 24,  0}},
{'主', new int[]{ 104  ,  0  ,  23  , 24,  0}},
{'菜', new int[]{ 127  ,  0  ,  24  , 24,  0}},
{'单', new int[]{ 151  ,  0  ,  23  , 24,  0}},
{'选', new int[]{ 174  ,  0  ,  24  , 24,  0}},
{'项', new int[]{ 198  ,  0  ,  24  , 24,  0}},
{'分', new int[]{ 222  ,  0  ,  23  , 24,  0}},
{'辨', new int[]{   0  , 24  ,  23  , 24,  0}},
{'率', new int[]{  23  , 24  ,23    ,24 ,0}},
{'控', new int[]{  46  , 24  ,  23  ,24 ,0}},
{'制', new int[]{  69  , 24  ,  23  ,24 ,0}},
{'设', new int[]{  92  , 24  ,  23  ,24 ,0}},
{'置', new int[]{ 115  , 24  ,  23  ,24 ,0}},
{'玩', new int[]{ 138  , 24  ,  24  ,24 ,0}},
{'法', new int[]{ 162  , 24  ,  23  ,24 ,0}},
{'视', new int[]{ 185  , 24  ,  24  ,24 ,0}},
{'频', new int[]{ 209  , 24  ,  24  ,24 ,0}},
{'器', new int[]{   0  , 48  ,  24  ,24 ,0}},
{'按', new int[]{  24  , 48  ,  23  ,24 ,0}},
{'键', new int[]{  47  , 48  ,  25  ,24 ,0}},
{'音', new int[]{  72  , 48  ,  23  ,24 ,0}},
{'语', new int[]{  95  , 48  ,  23  ,24 ,0}},
{'言', new int[]{ 118  , 48  ,  23  ,24 ,0}},
{'择', new int[]{ 141  , 48  ,  24  ,24 ,0}},
{'记', new int[]{ 165  , 48  ,  23  ,24 ,0}},
{'录', new int[]{ 188  , 48  , 24   ,24 ,0}},
{'难', new int[]{ 212  , 48  ,23    ,24 ,0}},
{'度', new int[]{   0  , 72  , 23   ,24 ,0}},
{'赏', new int[]{  23  , 72  , 23   ,24 ,0}},
{'金', new int[]{  46  , 72  , 23   ,24 ,0}},
{'猎', new int[]{  69  , 72  , 23   ,24 ,0}},
{'人', new int[]{  92  , 72  , 23   ,24 ,0}},
{'家', new int[]{ 115  , 72  , 23   ,24 ,0}},
{'暂', new int[]{ 138  , 72  , 23   ,24 ,0}},
{'停', new int[]{ 161  , 72  , 23   ,24 ,0}},
{'已', new int[]{ 184  , 72  , 23   ,24 ,0}},
{'收', new int[]{ 207  , 72  , 24   ,24 ,0}},
{'集', new int[]{ 231  , 72  , 23   ,24 ,0}},
{'藏', new int[]{   0  , 96  , 23   ,24 ,0}},
{'匿', new int[]{  23  , 96  , 23   ,24 ,0}},
{'物', new int[]{  46  , 96  , 23   ,24 ,0}},
{'丢', new int[]{  69  , 96  , 23   ,24 ,0}},
{'失', new int[]{  92  , 96  , 24   ,24 ,0}},
{'发', new int[]{ 116  , 96  , 24   ,24 ,0}},
{'现', new int[]{ 140  , 96  , 23   ,24 ,0}},
{'开', new int[]{ 163  , 96  , 23   ,24 ,0}},
{'始', new int[]{ 186  , 96  , 23   ,24 ,0}},
{'检', new int[]{ 209  , 96  , 23   ,24 ,0}},
{'查', new int[]{   0  , 120  ,24    ,24 ,0}},
{'点', new int[]{  24  , 120  ,23    ,24 ,0}},
{'退', new int[]{  47  , 120  ,23    ,24 ,0}},
{'出', new int[]{  70  , 120  ,21    ,24 ,0}},
{'秘', new int[]{  91  , 120  ,24    ,24 ,0}},
{'密', new int[]{ 115  , 120  ,23    ,24 ,0}},
{'区', new int[]{ 138  , 120  ,23    ,24 ,0}},
{'域', new int[]{ 161  , 120  ,24    ,24 ,0}},
{'完', new int[]{ 185  , 120  ,23    ,24 ,0}},
{'成', new int[]{ 208  , 120  ,23    ,24 ,0}},
{'极', new int[]{   0  , 144  ,24    ,24 ,0}},
{'解', new int[]{  24  , 144  ,23    ,24 ,0}},
{'锁', new int[]{  47  , 144  ,23    ,24 ,0}},
{'作', new int[]{  70  , 144  ,23    ,24 ,0}},
{'弊', new int[]{  93  , 144  ,23    ,24 ,0}},
{'排', new int[]{ 116  , 144  ,23    ,24 ,0}},
{'行', new int[]{ 139  , 144  ,23    ,24 ,0}},
{'榜', new int[]{ 162  , 144  ,23    ,24 ,0}},
{'得', new int[]{ 185  , 144  ,23    ,24 ,0}},
{'结', new int[]{ 208  , 144  ,23    ,24 ,0}},
{'果', new int[]{   0  , 168  ,24    ,24 ,0}},
{'托', new int[]{  24  , 168  ,23    ,24 ,0}},
{'尼', new int[]{  47  , 168  ,23    ,24 ,0}},
{'的', new int[]{  70  , 168  ,23    ,24 ,0}},
{'那', new int[]{  93  , 168  ,23    ,24 ,0}},
{'份', new int[]{ 116  , 168  ,23    ,24 ,0}},
{'钱', new int[]{ 139  , 168  ,24    ,24 ,0}}

			};

	}
/// <summary>
/// Normal glyphs are the small table with the fifth entry of every glyph raised by one, so normal
/// text gets one extra unit of spacing over small text. Each call builds a fresh small table first,
/// so the increment never accumulates across calls and never alters a table returned earlier by
/// GetSmallCharacters.
/// </summary>
public override   Dictionary<char, int[]> GetNormalCharacters ()
	{
		// This must stay a new dictionary built by GetSmallCharacters. If that method ever
		// returned a shared or cached table, the loop below would raise the spacing of small text
		// too and add one more unit on every call.
		var chars = GetSmallCharacters ();
		// The loop reads index 4 of every array, so each small entry must hold at least five
		// values. A shorter array would throw IndexOutOfRangeException here, not when the small
		// table is built, since that method never checks lengths. Enumeration order does not
		// matter, because every entry is raised exactly once whatever order it comes in.
		foreach(var c in chars)
		{
			// This writes into the int array held by the dictionary entry, which is allowed while
			// enumerating because no key is added or removed. A small glyph with 0 here comes out
			// as 1 in the normal table.
			c.Value [4]++;
		}
		// The returned dictionary has exactly the small table's keys and the same x, y, width and
		// height; only the fifth value differs. For example, '什' {84, 88, 11, 11, 0} in the small
		// table is {84, 88, 11, 11, 1} here, and '：' {397, 0, 4, 11, 0} becomes {397, 0, 4, 11,
		// 1}. A character missing from the small table is therefore missing from the normal one
		// too.
		return chars;
	}
/// <summary>
/// Height used for the version label in this language.
/// </summary>
public override   int GetVersionHeight ()
	{
		// This is a constant: the same value on every call, and not computed from any glyph table
		// in this class, so editing the small or title tables leaves it unchanged.
		return 121;
	}
}
