/// <summary>
/// Japanese glyph tables for the bitmap font. Every entry maps one char to an int array read as x,
/// y, width, height and a final vertical offset. X and y are the glyph's top-left corner on the
/// sprite sheet, in pixels. The small, normal and title tables each return a new dictionary on
/// every call. Callers can therefore change what they get back without affecting later calls.
/// </summary>
public class Language_japanese : LanguageBase {
    /// <summary>
    /// Builds the small-text glyph table. All glyphs are 11 pixels tall and packed left to right in
    /// rows. Rows start at y = 0, 11, 22 and so on, 11 pixels apart, so rows never overlap. Inside
    /// a row, each glyph's x is normally the previous glyph's x plus its width. For example, は sits
    /// at x 0 with width 10, so い starts at x 10. ス sits at 88 with width 9, so ト starts at 97.
    /// When you add or resize a glyph, shift every later x in that row by the same amount.
    /// Otherwise neighbouring glyphs will bleed into each other or leave gaps. The last field is 0
    /// here. GetNormalCharacters raises it, so small text keeps the unshifted position.
    /// </summary>
    public override System.Collections.Generic.Dictionary<char, int[]> GetSmallCharacters() {
        // A new dictionary and new arrays are made on every call. GetNormalCharacters depends on
        // this, because it changes the arrays in place. If this table were cached and shared, each
        // call to GetNormalCharacters would push the shared glyphs one more pixel down. Small text
        // would then drift too.
        System.Collections.Generic.Dictionary<char, int[]> characters = new System.Collections.Generic.Dictionary<char, int[]>();
        // Dictionary.Add throws ArgumentException if the key is already present. A repeated
        // character anywhere in this list makes the whole method throw, not just skip that entry.
        // Look-alike characters are separate keys because they are different code points. Examples
        // are hiragana べ and katakana ベ, へ and ヘ, the kanji 一 and the long-vowel mark ー, ロ and 口,
        // カ and 力, ニ and 二. Each one needs its own glyph, and an entry for one never covers the
        // other.
        characters.Add('は', new int[]{0, 0, 10, 11, 0});
        // い begins where は ends, 0 + 10 = 10. Its rectangle covers x 10 to 19 on the row at y 0,
        // so え after it must start at 20 or the two glyphs would overlap on the sheet.
        characters.Add('い', new int[]{10, 0, 10, 11, 0});
        // From は through オ every width is 10, so x steps evenly: 0, 10, 20, 30. That even spacing
        // stops at ン. Later x values can't be found by multiplying a position in the list by 10;
        // they come only from adding up the real widths.
        characters.Add('え', new int[]{20, 0, 10, 11, 0});
        // オ ends at 30 + 10 = 40, where ン begins. オ also has an entry in the title table, with its
        // own rectangle on its own sheet. Changing one of these entries never moves the other.
        characters.Add('オ', new int[]{30, 0, 10, 11, 0});
        // Narrower katakana such as ン and フ are 9 wide. Every later x in the row is counted from
        // the true widths, not a fixed 10-pixel grid.
        characters.Add('ン', new int[]{40, 0, 9, 11, 0});
        // フ starts at 40 + 9 = 49 because ン before it is 9 wide. フ is also 9 wide, which pushes 高
        // to 49 + 9 = 58. Every later glyph in this row inherits that odd start.
        characters.Add('フ', new int[]{49, 0, 9, 11, 0});
        // Kanji in this table are normally 10 wide. 高, 中 and 低 sit at 58, 68 and 78, each 10 past
        // the one before, until ス at 88 breaks the pattern with a width of 9.
        characters.Add('高', new int[]{58, 0, 10, 11, 0});
        characters.Add('中', new int[]{68, 0, 10, 11, 0});
        characters.Add('低', new int[]{78, 0, 10, 11, 0});
        characters.Add('ス', new int[]{88, 0, 9, 11, 0});
        // ト is 7 wide, so レ starts at 97 + 7 = 104.
        characters.Add('ト', new int[]{97, 0, 7, 11, 0});
        characters.Add('レ', new int[]{104, 0, 8, 11, 0});
        // ー is the long-vowel mark. It is 9 wide at 112, so ジ begins at 112 + 9 = 121. The kanji 一
        // is a separate key with its own 10-wide entry on the row at y 22.
        characters.Add('ー', new int[]{112, 0, 9, 11, 0});
        // ジ is 9 wide at 121, so が starts at 130. Voiced kana such as ジ and が are their own code
        // points. Nothing in this table builds them from シ or か plus a mark, so each needs its own
        // entry and rectangle.
        characters.Add('ジ', new int[]{121, 0, 9, 11, 0});
        characters.Add('が', new int[]{130, 0, 10, 11, 0});
        characters.Add('初', new int[]{140, 0, 10, 11, 0});
        characters.Add('期', new int[]{150, 0, 10, 11, 0});
        characters.Add('化', new int[]{160, 0, 10, 11, 0});
        characters.Add('で', new int[]{170, 0, 10, 11, 0});
        characters.Add('き', new int[]{180, 0, 10, 11, 0});
        characters.Add('ま', new int[]{190, 0, 10, 11, 0});
        characters.Add('せ', new int[]{200, 0, 10, 11, 0});
        // ん is 9 wide at 210, so し starts at 219. し is 8 wide, which moves た to 219 + 8 = 227. A
        // wrong width on either one would shift every glyph after it in this row.
        characters.Add('ん', new int[]{210, 0, 9, 11, 0});
        characters.Add('し', new int[]{219, 0, 8, 11, 0});
        // た is 10 wide at 227, so 保 starts at 237. The kanji 保 and 存 step by 10 to 257, where the
        // 9-wide ロ begins.
        characters.Add('た', new int[]{227, 0, 10, 11, 0});
        characters.Add('保', new int[]{237, 0, 10, 11, 0});
        characters.Add('存', new int[]{247, 0, 10, 11, 0});
        characters.Add('ロ', new int[]{257, 0, 9, 11, 0});
        // Small kana such as ッ are narrower than full kana, here 7 pixels. Their width is what
        // advances the x of the next glyph.
        characters.Add('ッ', new int[]{266, 0, 7, 11, 0});
        // 情 starts at 266 + 7 = 273, right after the 7-wide small ッ. The full-size ツ on the row at
        // y 44 is a different key, 9 wide. Each size of a kana is looked up on its own.
        characters.Add('情', new int[]{273, 0, 10, 11, 0});
        characters.Add('報', new int[]{283, 0, 10, 11, 0});
        // を is 9 wide at 293, so 読 starts at 302. The title table also has を, but 19 wide. Each
        // table measures its glyphs on its own sheet, and neither table reads the other's sizes.
        characters.Add('を', new int[]{293, 0, 9, 11, 0});
        characters.Add('読', new int[]{302, 0, 10, 11, 0});
        characters.Add('み', new int[]{312, 0, 10, 11, 0});
        characters.Add('込', new int[]{322, 0, 10, 11, 0});
        characters.Add('め', new int[]{332, 0, 10, 11, 0});
        characters.Add('破', new int[]{342, 0, 10, 11, 0});
        characters.Add('損', new int[]{352, 0, 10, 11, 0});
        characters.Add('て', new int[]{362, 0, 10, 11, 0});
        // る is 8 wide at 372, so the ideographic comma after it starts at 380.
        characters.Add('る', new int[]{372, 0, 8, 11, 0});
        // The ideographic comma 、 is its own key. An ASCII comma will not match it and has no
        // entry in this table.
        characters.Add('、', new int[]{380, 0, 6, 11, 0});
        // 進 starts at 380 + 6 = 386 because the comma before it is only 6 wide. Narrow punctuation
        // like this is one reason later x values in this row no longer land on multiples of ten.
        characters.Add('進', new int[]{386, 0, 10, 11, 0});
        characters.Add('行', new int[]{396, 0, 10, 11, 0});
        characters.Add('内', new int[]{406, 0, 10, 11, 0});
        characters.Add('容', new int[]{416, 0, 10, 11, 0});
        characters.Add('デ', new int[]{426, 0, 10, 11, 0});
        // タ is 8 wide at 436, so 十 starts at 444.
        characters.Add('タ', new int[]{436, 0, 8, 11, 0});
        characters.Add('十', new int[]{444, 0, 10, 11, 0});
        characters.Add('分', new int[]{454, 0, 10, 11, 0});
        // な at 464 is a full 10 wide, so 量 starts at 474. The kanji from 量 to 出 then step by 10,
        // ending with 出 at 534.
        characters.Add('な', new int[]{464, 0, 10, 11, 0});
        characters.Add('量', new int[]{474, 0, 10, 11, 0});
        characters.Add('削', new int[]{484, 0, 10, 11, 0});
        characters.Add('除', new int[]{494, 0, 10, 11, 0});
        characters.Add('参', new int[]{504, 0, 10, 11, 0});
        characters.Add('加', new int[]{514, 0, 10, 11, 0});
        characters.Add('退', new int[]{524, 0, 10, 11, 0});
        characters.Add('出', new int[]{534, 0, 10, 11, 0});
        characters.Add('ボ', new int[]{544, 0, 10, 11, 0});
        characters.Add('押', new int[]{554, 0, 10, 11, 0});
        characters.Add('す', new int[]{564, 0, 10, 11, 0});
        characters.Add('ゲ', new int[]{574, 0, 10, 11, 0});
        // ム is 9 wide at 584, so パ starts at 593, and ド, 10 further on, starts at 603.
        characters.Add('ム', new int[]{584, 0, 9, 11, 0});
        characters.Add('パ', new int[]{593, 0, 10, 11, 0});
        // ド is 8 wide at 603, so の starts at 611. In the title table ド is 13 wide. The two widths
        // are unrelated because they describe different sheets.
        characters.Add('ド', new int[]{603, 0, 8, 11, 0});
        characters.Add('の', new int[]{611, 0, 10, 11, 0});
        characters.Add('ず', new int[]{621, 0, 10, 11, 0});
        characters.Add('れ', new int[]{631, 0, 10, 11, 0});
        characters.Add('か', new int[]{641, 0, 10, 11, 0});
        characters.Add('キ', new int[]{651, 0, 10, 11, 0});
        characters.Add('メ', new int[]{661, 0, 9, 11, 0});
        // イ is 8 wide at 670, so 銃 starts at 678. The next steps go 688 for 試 and 698 for こ. こ is
        // 8 wide, which puts 機 at 706 rather than 708.
        characters.Add('イ', new int[]{670, 0, 8, 11, 0});
        characters.Add('銃', new int[]{678, 0, 10, 11, 0});
        characters.Add('試', new int[]{688, 0, 10, 11, 0});
        characters.Add('こ', new int[]{698, 0, 8, 11, 0});
        characters.Add('機', new int[]{706, 0, 10, 11, 0});
        characters.Add('能', new int[]{716, 0, 10, 11, 0});
        // ォ, the small form of オ, is 7 wide at 726, so マ begins at 733. Small kana such as ォ, ィ,
        // ェ, ャ and ョ are each listed apart from their full-size forms and have their own widths.
        characters.Add('ォ', new int[]{726, 0, 7, 11, 0});
        characters.Add('マ', new int[]{733, 0, 9, 11, 0});
        characters.Add('に', new int[]{742, 0, 9, 11, 0});
        characters.Add('影', new int[]{751, 0, 10, 11, 0});
        characters.Add('響', new int[]{761, 0, 10, 11, 0});
        // 及 is 9 wide at 771, so ぼ starts at 780.
        characters.Add('及', new int[]{771, 0, 9, 11, 0});
        // ぼ is 11 wide, one pixel wider than most glyphs, so 場 starts at 780 + 11 = 791.
        characters.Add('ぼ', new int[]{780, 0, 11, 11, 0});
        characters.Add('場', new int[]{791, 0, 10, 11, 0});
        characters.Add('合', new int[]{801, 0, 10, 11, 0});
        characters.Add('あ', new int[]{811, 0, 10, 11, 0});
        // り is only 6 wide at 821, so ク starts at 827. ク is 8 wide, which puts 解 at 835.
        characters.Add('り', new int[]{821, 0, 6, 11, 0});
        characters.Add('ク', new int[]{827, 0, 8, 11, 0});
        characters.Add('解', new int[]{835, 0, 10, 11, 0});
        // コ starts at 850, and the glyph before it ends at 835 + 10 = 845. This row's x values do
        // not all follow the plain running sum. Check the sheet itself before recomputing
        // positions here.
        characters.Add('コ', new int[]{850, 0, 8, 11, 0});
        // プ starts at 850 + 8 = 858, straight after the 8-wide コ. From here the running sum holds
        // again: リ at 868, then く at 874.
        characters.Add('プ', new int[]{858, 0, 10, 11, 0});
        characters.Add('リ', new int[]{868, 0, 6, 11, 0});
        // く is 5 wide, the narrowest kana in this row, so だ starts at 874 + 5 = 879.
        characters.Add('く', new int[]{874, 0, 5, 11, 0});
        characters.Add('だ', new int[]{879, 0, 10, 11, 0});
        characters.Add('さ', new int[]{889, 0, 10, 11, 0});
        // The ideographic full stop 。 is a separate character from an ASCII period.
        characters.Add('。', new int[]{899, 0, 6, 11, 0});
        // 現 starts at 899 + 6 = 905, after the 6-wide full stop.
        characters.Add('現', new int[]{905, 0, 10, 11, 0});
        characters.Add('在', new int[]{915, 0, 10, 11, 0});
        characters.Add('使', new int[]{925, 0, 10, 11, 0});
        characters.Add('用', new int[]{935, 0, 10, 11, 0});
        // ラ and ア are both 9 wide, at 945 and 954, so テ starts at 954 + 9 = 963.
        characters.Add('ラ', new int[]{945, 0, 9, 11, 0});
        characters.Add('ア', new int[]{954, 0, 9, 11, 0});
        characters.Add('テ', new int[]{963, 0, 10, 11, 0});
        // ィ is 7 wide at 973, so ベ starts at 980. This ベ is katakana. The hiragana べ opens the
        // next row at x 0, y 11.
        characters.Add('ィ', new int[]{973, 0, 7, 11, 0});
        characters.Add('ベ', new int[]{980, 0, 10, 11, 0});
        characters.Add('ヤ', new int[]{990, 0, 10, 11, 0});
        // 追 at 1000 is 10 wide, so the full-width ？ after it starts at 1010 and is the last glyph
        // of this row.
        characters.Add('追', new int[]{1000, 0, 10, 11, 0});
        // The last glyph of the first row ends at 1010 + 7 = 1017. The next glyph wraps to x 0 on
        // the row at y 11.
        characters.Add('？', new int[]{1010, 0, 7, 11, 0});
        // Start of the second row, at y 11. Its x values restart from 0 and again add up the
        // widths.
        characters.Add('べ', new int[]{0, 11, 10, 11, 0});
        // 消 starts at 0 + 10 = 10, the same x as い in the first row. Both rows restart from 0 and
        // open with a 10-wide glyph, so only y, here 11, separates the two rectangles.
        characters.Add('消', new int[]{10, 11, 10, 11, 0});
        characters.Add('去', new int[]{20, 11, 10, 11, 0});
        characters.Add('適', new int[]{30, 11, 10, 11, 0});
        characters.Add('設', new int[]{40, 11, 10, 11, 0});
        characters.Add('定', new int[]{50, 11, 10, 11, 0});
        // よ is 8 wide at 60, so ろ starts at 68. ろ is also 8 wide, so ル starts at 76.
        characters.Add('よ', new int[]{60, 11, 8, 11, 0});
        characters.Add('ろ', new int[]{68, 11, 8, 11, 0});
        // ル is 10 wide at 76. The kanji 再 and 開 follow it at 86 and 96.
        characters.Add('ル', new int[]{76, 11, 10, 11, 0});
        characters.Add('再', new int[]{86, 11, 10, 11, 0});
        characters.Add('開', new int[]{96, 11, 10, 11, 0});
        // ソ is 9 wide at 106, so お starts at 115.
        characters.Add('ソ', new int[]{106, 11, 9, 11, 0});
        characters.Add('お', new int[]{115, 11, 10, 11, 0});
        characters.Add('待', new int[]{125, 11, 10, 11, 0});
        characters.Add('ち', new int[]{135, 11, 10, 11, 0});
        characters.Add('戻', new int[]{145, 11, 10, 11, 0});
        characters.Add('放', new int[]{155, 11, 10, 11, 0});
        characters.Add('棄', new int[]{165, 11, 10, 11, 0});
        // ニ here is katakana and 9 wide. The kanji 二 is a different key, 10 wide, on the row at y
        // 55. Text that uses one of them will never draw the other's glyph.
        characters.Add('ニ', new int[]{175, 11, 9, 11, 0});
        // ュ is 8 wide at 184, so グ starts at 192.
        characters.Add('ュ', new int[]{184, 11, 8, 11, 0});
        characters.Add('グ', new int[]{192, 11, 10, 11, 0});
        // ウ is 9 wide at 202, so the full-width ！ starts at 211.
        characters.Add('ウ', new int[]{202, 11, 9, 11, 0});
        // The full-width exclamation mark ！ is only 3 wide, so サ starts at 211 + 3 = 214. Text
        // with an ASCII '!' will not find this entry.
        characters.Add('！', new int[]{211, 11, 3, 11, 0});
        characters.Add('サ', new int[]{214, 11, 10, 11, 0});
        characters.Add('続', new int[]{224, 11, 10, 11, 0});
        characters.Add('け', new int[]{234, 11, 10, 11, 0});
        // The digit is the full-width ２, not ASCII '2'. Only this full-width form is in the
        // Japanese table.
        characters.Add('２', new int[]{244, 11, 7, 11, 0});
        // 賞 starts at 244 + 7 = 251, right after the 7-wide ２.
        characters.Add('賞', new int[]{251, 11, 10, 11, 0});
        characters.Add('金', new int[]{261, 11, 10, 11, 0});
        characters.Add('稼', new int[]{271, 11, 10, 11, 0});
        characters.Add('ぎ', new int[]{281, 11, 10, 11, 0});
        characters.Add('入', new int[]{291, 11, 10, 11, 0});
        characters.Add('替', new int[]{301, 11, 10, 11, 0});
        characters.Add('始', new int[]{311, 11, 10, 11, 0});
        characters.Add('シ', new int[]{321, 11, 9, 11, 0});
        // ョ is 6 wide at 330, so 切 starts at 336.
        characters.Add('ョ', new int[]{330, 11, 6, 11, 0});
        characters.Add('切', new int[]{336, 11, 10, 11, 0});
        // ビ is 9 wide at 346, so 音 starts at 355.
        characters.Add('ビ', new int[]{346, 11, 9, 11, 0});
        characters.Add('音', new int[]{355, 11, 10, 11, 0});
        characters.Add('声', new int[]{365, 11, 10, 11, 0});
        characters.Add('像', new int[]{375, 11, 10, 11, 0});
        characters.Add('度', new int[]{385, 11, 10, 11, 0});
        // ピ is 9 wide at 395, so 全 starts at 404.
        characters.Add('ピ', new int[]{395, 11, 9, 11, 0});
        characters.Add('全', new int[]{404, 11, 10, 11, 0});
        characters.Add('画', new int[]{414, 11, 10, 11, 0});
        characters.Add('面', new int[]{424, 11, 10, 11, 0});
        characters.Add('推', new int[]{434, 11, 10, 11, 0});
        characters.Add('奨', new int[]{444, 11, 10, 11, 0});
        characters.Add('非', new int[]{454, 11, 10, 11, 0});
        // カ here is katakana, 9 wide at 464, so 揺 starts at 473. The kanji 力 is a separate 10-wide
        // key on the row at y 44.
        characters.Add('カ', new int[]{464, 11, 9, 11, 0});
        characters.Add('揺', new int[]{473, 11, 10, 11, 0});
        // 自 is 8 wide at 483, so 動 starts at 491.
        characters.Add('自', new int[]{483, 11, 8, 11, 0});
        characters.Add('動', new int[]{491, 11, 10, 11, 0});
        characters.Add('バ', new int[]{501, 11, 10, 11, 0});
        characters.Add('血', new int[]{511, 11, 10, 11, 0});
        characters.Add('字', new int[]{521, 11, 10, 11, 0});
        characters.Add('幕', new int[]{531, 11, 10, 11, 0});
        characters.Add('効', new int[]{541, 11, 10, 11, 0});
        characters.Add('果', new int[]{551, 11, 10, 11, 0});
        // ミ is 7 wide at 561, so 操 starts at 568.
        characters.Add('ミ', new int[]{561, 11, 7, 11, 0});
        characters.Add('操', new int[]{568, 11, 10, 11, 0});
        characters.Add('作', new int[]{578, 11, 10, 11, 0});
        characters.Add('遊', new int[]{588, 11, 10, 11, 0});
        characters.Add('び', new int[]{598, 11, 10, 11, 0});
        characters.Add('方', new int[]{608, 11, 10, 11, 0});
        characters.Add('割', new int[]{618, 11, 10, 11, 0});
        // 当 is 9 wide at 628, so 構 starts at 637.
        characters.Add('当', new int[]{628, 11, 9, 11, 0});
        characters.Add('構', new int[]{637, 11, 10, 11, 0});
        characters.Add('成', new int[]{647, 11, 10, 11, 0});
        characters.Add('飛', new int[]{657, 11, 10, 11, 0});
        characters.Add('下', new int[]{667, 11, 10, 11, 0});
        characters.Add('隠', new int[]{677, 11, 10, 11, 0});
        characters.Add('復', new int[]{687, 11, 10, 11, 0});
        characters.Add('活', new int[]{697, 11, 10, 11, 0});
        characters.Add('起', new int[]{707, 11, 10, 11, 0});
        characters.Add('爆', new int[]{717, 11, 10, 11, 0});
        characters.Add('発', new int[]{727, 11, 10, 11, 0});
        characters.Add('停', new int[]{737, 11, 10, 11, 0});
        characters.Add('止', new int[]{747, 11, 10, 11, 0});
        characters.Add('覆', new int[]{757, 11, 10, 11, 0});
        // う is 8 wide at 767, so 屈 starts at 775.
        characters.Add('う', new int[]{767, 11, 8, 11, 0});
        characters.Add('屈', new int[]{775, 11, 10, 11, 0});
        characters.Add('む', new int[]{785, 11, 10, 11, 0});
        characters.Add('上', new int[]{795, 11, 10, 11, 0});
        characters.Add('右', new int[]{805, 11, 10, 11, 0});
        characters.Add('左', new int[]{815, 11, 10, 11, 0});
        // ャ is 7 wide at 825, so 撃 starts at 832. The つ after 撃 is 9 wide, which puts 投 at 842 + 9
        // = 851.
        characters.Add('ャ', new int[]{825, 11, 7, 11, 0});
        characters.Add('撃', new int[]{832, 11, 10, 11, 0});
        characters.Add('つ', new int[]{842, 11, 9, 11, 0});
        characters.Add('投', new int[]{851, 11, 10, 11, 0});
        characters.Add('げ', new int[]{861, 11, 10, 11, 0});
        characters.Add('走', new int[]{871, 11, 10, 11, 0});
        characters.Add('同', new int[]{881, 11, 10, 11, 0});
        characters.Add('時', new int[]{891, 11, 10, 11, 0});
        characters.Add('長', new int[]{901, 11, 10, 11, 0});
        // っ, the small hiragana, is 8 wide at 911, so 降 starts at 919. The full-size つ is a
        // separate key, 9 wide, earlier in this row.
        characters.Add('っ', new int[]{911, 11, 8, 11, 0});
        characters.Add('降', new int[]{919, 11, 10, 11, 0});
        characters.Add('物', new int[]{929, 11, 10, 11, 0});
        characters.Add('体', new int[]{939, 11, 10, 11, 0});
        characters.Add('後', new int[]{949, 11, 10, 11, 0});
        characters.Add('隙', new int[]{959, 11, 10, 11, 0});
        characters.Add('間', new int[]{969, 11, 10, 11, 0});
        characters.Add('武', new int[]{979, 11, 10, 11, 0});
        characters.Add('器', new int[]{989, 11, 10, 11, 0});
        characters.Add('手', new int[]{999, 11, 10, 11, 0});
        // The second row ends at 1009 + 10 = 1019. The next glyph wraps to x 0 on the row at y 22.
        characters.Add('取', new int[]{1009, 11, 10, 11, 0});
        // Start of the third row, at y 22.
        characters.Add('前', new int[]{0, 22, 10, 11, 0});
        // 蹴 starts at 10, after the 10-wide 前 that opens the row at y 22.
        characters.Add('蹴', new int[]{10, 22, 10, 11, 0});
        characters.Add('第', new int[]{20, 22, 10, 11, 0});
        characters.Add('移', new int[]{30, 22, 10, 11, 0});
        // と is 7 wide at 40, so 台 starts at 47. Later ら is 8 wide at 57, so 敵 starts at 65.
        characters.Add('と', new int[]{40, 22, 7, 11, 0});
        characters.Add('台', new int[]{47, 22, 10, 11, 0});
        characters.Add('ら', new int[]{57, 22, 8, 11, 0});
        characters.Add('敵', new int[]{65, 22, 10, 11, 0});
        characters.Add('逃', new int[]{75, 22, 10, 11, 0});
        characters.Add('木', new int[]{85, 22, 10, 11, 0});
        characters.Add('箱', new int[]{95, 22, 10, 11, 0});
        characters.Add('樽', new int[]{105, 22, 10, 11, 0});
        characters.Add('隣', new int[]{115, 22, 10, 11, 0});
        characters.Add('暗', new int[]{125, 22, 10, 11, 0});
        characters.Add('穴', new int[]{135, 22, 10, 11, 0});
        characters.Add('別', new int[]{145, 22, 10, 11, 0});
        characters.Add('拳', new int[]{155, 22, 10, 11, 0});
        characters.Add('落', new int[]{165, 22, 10, 11, 0});
        characters.Add('射', new int[]{175, 22, 10, 11, 0});
        characters.Add('弾', new int[]{185, 22, 10, 11, 0});
        characters.Add('無', new int[]{195, 22, 10, 11, 0});
        characters.Add('制', new int[]{205, 22, 10, 11, 0});
        characters.Add('限', new int[]{215, 22, 10, 11, 0});
        characters.Add('距', new int[]{225, 22, 10, 11, 0});
        characters.Add('離', new int[]{235, 22, 10, 11, 0});
        characters.Add('近', new int[]{245, 22, 10, 11, 0});
        characters.Add('装', new int[]{255, 22, 10, 11, 0});
        characters.Add('填', new int[]{265, 22, 10, 11, 0});
        characters.Add('言', new int[]{275, 22, 10, 11, 0});
        characters.Add('語', new int[]{285, 22, 10, 11, 0});
        characters.Add('了', new int[]{295, 22, 10, 11, 0});
        characters.Add('終', new int[]{305, 22, 10, 11, 0});
        characters.Add('セ', new int[]{315, 22, 10, 11, 0});
        characters.Add('選', new int[]{325, 22, 10, 11, 0});
        characters.Add('択', new int[]{335, 22, 10, 11, 0});
        characters.Add('難', new int[]{345, 22, 10, 11, 0});
        characters.Add('易', new int[]{355, 22, 10, 11, 0});
        characters.Add('空', new int[]{365, 22, 10, 11, 0});
        // 目 is 8 wide at 375, so 的 starts at 383.
        characters.Add('目', new int[]{375, 22, 8, 11, 0});
        characters.Add('的', new int[]{383, 22, 10, 11, 0});
        characters.Add('人', new int[]{393, 22, 10, 11, 0});
        characters.Add('歳', new int[]{403, 22, 10, 11, 0});
        characters.Add('地', new int[]{413, 22, 10, 11, 0});
        characters.Add('球', new int[]{423, 22, 10, 11, 0});
        characters.Add('生', new int[]{433, 22, 10, 11, 0});
        characters.Add('鉱', new int[]{443, 22, 10, 11, 0});
        characters.Add('山', new int[]{453, 22, 10, 11, 0});
        characters.Add('偵', new int[]{463, 22, 10, 11, 0});
        characters.Add('察', new int[]{473, 22, 10, 11, 0});
        // 月 is 8 wide at 483, so 複 starts at 491.
        characters.Add('月', new int[]{483, 22, 8, 11, 0});
        characters.Add('複', new int[]{491, 22, 10, 11, 0});
        characters.Add('施', new int[]{501, 22, 10, 11, 0});
        // 一 here is the kanji, 10 wide at 511. The long-vowel mark ー on the first row is a
        // different key and 9 wide. Swapping one for the other in text changes both the glyph
        // drawn and the spacing.
        characters.Add('一', new int[]{511, 22, 10, 11, 0});
        characters.Add('集', new int[]{521, 22, 10, 11, 0});
        characters.Add('失', new int[]{531, 22, 10, 11, 0});
        characters.Add('見', new int[]{541, 22, 10, 11, 0});
        characters.Add('交', new int[]{551, 22, 10, 11, 0});
        characters.Add('戦', new int[]{561, 22, 10, 11, 0});
        characters.Add('チ', new int[]{571, 22, 10, 11, 0});
        // ェ is 8 wide at 581, so ポ starts at 589.
        characters.Add('ェ', new int[]{581, 22, 8, 11, 0});
        // ポ is 11 wide, so the next glyph starts at 589 + 11 = 600.
        characters.Add('ポ', new int[]{589, 22, 11, 11, 0});
        characters.Add('秘', new int[]{600, 22, 10, 11, 0});
        characters.Add('密', new int[]{610, 22, 10, 11, 0});
        characters.Add('確', new int[]{620, 22, 10, 11, 0});
        characters.Add('認', new int[]{630, 22, 10, 11, 0});
        characters.Add('簡', new int[]{640, 22, 10, 11, 0});
        characters.Add('拒', new int[]{650, 22, 10, 11, 0});
        characters.Add('否', new int[]{660, 22, 10, 11, 0});
        characters.Add('酬', new int[]{670, 22, 10, 11, 0});
        // ケ is 9 wide at 680, so 犯 starts at 689.
        characters.Add('ケ', new int[]{680, 22, 9, 11, 0});
        characters.Add('犯', new int[]{689, 22, 10, 11, 0});
        characters.Add('罪', new int[]{699, 22, 10, 11, 0});
        characters.Add('注', new int[]{709, 22, 10, 11, 0});
        characters.Add('意', new int[]{719, 22, 10, 11, 0});
        characters.Add('点', new int[]{729, 22, 10, 11, 0});
        characters.Add('エ', new int[]{739, 22, 10, 11, 0});
        characters.Add('数', new int[]{749, 22, 10, 11, 0});
        characters.Add('死', new int[]{759, 22, 10, 11, 0});
        characters.Add('亡', new int[]{769, 22, 10, 11, 0});
        characters.Add('新', new int[]{779, 22, 10, 11, 0});
        // ハ is 9 wide at 789, so 計 starts at 798.
        characters.Add('ハ', new int[]{789, 22, 9, 11, 0});
        characters.Add('計', new int[]{798, 22, 10, 11, 0});
        characters.Add('功', new int[]{808, 22, 10, 11, 0});
        characters.Add('敗', new int[]{818, 22, 10, 11, 0});
        characters.Add('抹', new int[]{828, 22, 10, 11, 0});
        characters.Add('殺', new int[]{838, 22, 10, 11, 0});
        characters.Add('者', new int[]{848, 22, 10, 11, 0});
        characters.Add('ギ', new int[]{858, 22, 10, 11, 0});
        characters.Add('宝', new int[]{868, 22, 10, 11, 0});
        characters.Add('探', new int[]{878, 22, 10, 11, 0});
        // ノ is 8 wide at 888, so ゴ starts at 896.
        characters.Add('ノ', new int[]{888, 22, 8, 11, 0});
        characters.Add('ゴ', new int[]{896, 22, 10, 11, 0});
        characters.Add('腕', new int[]{906, 22, 10, 11, 0});
        characters.Add('特', new int[]{916, 22, 10, 11, 0});
        characters.Add('標', new int[]{926, 22, 10, 11, 0});
        characters.Add('勧', new int[]{936, 22, 10, 11, 0});
        characters.Add('挑', new int[]{946, 22, 10, 11, 0});
        characters.Add('楽', new int[]{956, 22, 10, 11, 0});
        characters.Add('級', new int[]{966, 22, 10, 11, 0});
        characters.Add('向', new int[]{976, 22, 10, 11, 0});
        characters.Add('討', new int[]{986, 22, 10, 11, 0});
        characters.Add('超', new int[]{996, 22, 10, 11, 0});
        // The third row ends at 1006 + 10 = 1016. The next glyph wraps to the row at y 33.
        characters.Add('反', new int[]{1006, 22, 10, 11, 0});
        // Start of the fourth row, at y 33.
        characters.Add('神', new int[]{0, 33, 10, 11, 0});
        characters.Add('経', new int[]{10, 33, 10, 11, 0});
        characters.Add('秀', new int[]{20, 33, 10, 11, 0});
        characters.Add('ゾ', new int[]{30, 33, 10, 11, 0});
        // ヒ is 8 wide at 40, so 郊 starts at 48.
        characters.Add('ヒ', new int[]{40, 33, 8, 11, 0});
        characters.Add('郊', new int[]{48, 33, 10, 11, 0});
        characters.Add('外', new int[]{58, 33, 10, 11, 0});
        characters.Add('産', new int[]{68, 33, 10, 11, 0});
        characters.Add('業', new int[]{78, 33, 10, 11, 0});
        characters.Add('ダ', new int[]{88, 33, 10, 11, 0});
        characters.Add('森', new int[]{98, 33, 10, 11, 0});
        characters.Add('林', new int[]{108, 33, 10, 11, 0});
        characters.Add('暴', new int[]{118, 33, 10, 11, 0});
        characters.Add('路', new int[]{128, 33, 10, 11, 0});
        characters.Add('ザ', new int[]{138, 33, 10, 11, 0});
        characters.Add('モ', new int[]{148, 33, 10, 11, 0});
        characters.Add('鉄', new int[]{158, 33, 10, 11, 0});
        characters.Add('駅', new int[]{168, 33, 10, 11, 0});
        // ナ is 9 wide at 178, so 水 starts at 187.
        characters.Add('ナ', new int[]{178, 33, 9, 11, 0});
        characters.Add('水', new int[]{187, 33, 10, 11, 0});
        characters.Add('道', new int[]{197, 33, 10, 11, 0});
        characters.Add('わ', new int[]{207, 33, 10, 11, 0});
        characters.Add('ネ', new int[]{217, 33, 10, 11, 0});
        characters.Add('建', new int[]{227, 33, 10, 11, 0});
        characters.Add('置', new int[]{237, 33, 10, 11, 0});
        characters.Add('精', new int[]{247, 33, 10, 11, 0});
        characters.Add('製', new int[]{257, 33, 10, 11, 0});
        characters.Add('所', new int[]{267, 33, 10, 11, 0});
        characters.Add('倉', new int[]{277, 33, 10, 11, 0});
        characters.Add('庫', new int[]{287, 33, 10, 11, 0});
        characters.Add('町', new int[]{297, 33, 10, 11, 0});
        characters.Add('心', new int[]{307, 33, 10, 11, 0});
        characters.Add('層', new int[]{317, 33, 10, 11, 0});
        // 旧 is 9 wide at 327, so 市 starts at 336.
        characters.Add('旧', new int[]{327, 33, 9, 11, 0});
        characters.Add('市', new int[]{336, 33, 10, 11, 0});
        characters.Add('街', new int[]{346, 33, 10, 11, 0});
        // ワ is 9 wide at 356, so 壊 starts at 365.
        characters.Add('ワ', new int[]{356, 33, 9, 11, 0});
        characters.Add('壊', new int[]{365, 33, 10, 11, 0});
        characters.Add('麻', new int[]{375, 33, 10, 11, 0});
        characters.Add('薬', new int[]{385, 33, 10, 11, 0});
        characters.Add('売', new int[]{395, 33, 10, 11, 0});
        characters.Add('脅', new int[]{405, 33, 10, 11, 0});
        characters.Add('迫', new int[]{415, 33, 10, 11, 0});
        characters.Add('逮', new int[]{425, 33, 10, 11, 0});
        characters.Add('捕', new int[]{435, 33, 10, 11, 0});
        characters.Add('抵', new int[]{445, 33, 10, 11, 0});
        characters.Add('抗', new int[]{455, 33, 10, 11, 0});
        characters.Add('大', new int[]{465, 33, 10, 11, 0});
        characters.Add('火', new int[]{475, 33, 10, 11, 0});
        characters.Add('公', new int[]{485, 33, 10, 11, 0});
        characters.Add('衆', new int[]{495, 33, 10, 11, 0});
        characters.Add('酩', new int[]{505, 33, 10, 11, 0});
        characters.Add('酊', new int[]{515, 33, 10, 11, 0});
        characters.Add('汚', new int[]{525, 33, 10, 11, 0});
        characters.Add('職', new int[]{535, 33, 10, 11, 0});
        characters.Add('賄', new int[]{545, 33, 10, 11, 0});
        characters.Add('賂', new int[]{555, 33, 10, 11, 0});
        characters.Add('治', new int[]{565, 33, 10, 11, 0});
        characters.Add('安', new int[]{575, 33, 10, 11, 0});
        characters.Add('妨', new int[]{585, 33, 10, 11, 0});
        characters.Add('害', new int[]{595, 33, 10, 11, 0});
        characters.Add('強', new int[]{605, 33, 10, 11, 0});
        characters.Add('盗', new int[]{615, 33, 10, 11, 0});
        characters.Add('陰', new int[]{625, 33, 10, 11, 0});
        characters.Add('謀', new int[]{635, 33, 10, 11, 0});
        characters.Add('恐', new int[]{645, 33, 10, 11, 0});
        characters.Add('喝', new int[]{655, 33, 10, 11, 0});
        characters.Add('対', new int[]{665, 33, 10, 11, 0});
        characters.Add('借', new int[]{675, 33, 10, 11, 0});
        characters.Add('立', new int[]{685, 33, 10, 11, 0});
        characters.Add('危', new int[]{695, 33, 10, 11, 0});
        characters.Add('険', new int[]{705, 33, 10, 11, 0});
        characters.Add('運', new int[]{715, 33, 10, 11, 0});
        characters.Add('転', new int[]{725, 33, 10, 11, 0});
        characters.Add('致', new int[]{735, 33, 10, 11, 0});
        characters.Add('車', new int[]{745, 33, 10, 11, 0});
        characters.Add('泥', new int[]{755, 33, 10, 11, 0});
        characters.Add('棒', new int[]{765, 33, 10, 11, 0});
        characters.Add('違', new int[]{775, 33, 10, 11, 0});
        // 引 is 9 wide at 785, so 誘 starts at 794.
        characters.Add('引', new int[]{785, 33, 9, 11, 0});
        characters.Add('誘', new int[]{794, 33, 10, 11, 0});
        characters.Add('拐', new int[]{804, 33, 10, 11, 0});
        characters.Add('政', new int[]{814, 33, 10, 11, 0});
        characters.Add('腐', new int[]{824, 33, 10, 11, 0});
        characters.Add('資', new int[]{834, 33, 10, 11, 0});
        characters.Add('洗', new int[]{844, 33, 10, 11, 0});
        characters.Add('浄', new int[]{854, 33, 10, 11, 0});
        characters.Add('利', new int[]{864, 33, 10, 11, 0});
        characters.Add('貸', new int[]{874, 33, 10, 11, 0});
        characters.Add('苦', new int[]{884, 33, 10, 11, 0});
        characters.Add('痛', new int[]{894, 33, 10, 11, 0});
        // ど is 9 wide at 904 and も is 8 wide at 913, so 知 starts at 921.
        characters.Add('ど', new int[]{904, 33, 9, 11, 0});
        characters.Add('も', new int[]{913, 33, 8, 11, 0});
        characters.Add('知', new int[]{921, 33, 10, 11, 0});
        characters.Add('備', new int[]{931, 33, 10, 11, 0});
        characters.Add('ひ', new int[]{941, 33, 10, 11, 0});
        characters.Add('ね', new int[]{951, 33, 10, 11, 0});
        characters.Add('法', new int[]{961, 33, 10, 11, 0});
        characters.Add('愛', new int[]{971, 33, 10, 11, 0});
        characters.Add('振', new int[]{981, 33, 10, 11, 0});
        characters.Add('慎', new int[]{991, 33, 10, 11, 0});
        // 重 is 10 wide at 1001, which leaves x 1011 for the middle dot that follows it.
        characters.Add('重', new int[]{1001, 33, 10, 11, 0});
        // The middle dot ・ is only 4 wide and closes the fourth row at 1011 + 4 = 1015.
        characters.Add('・', new int[]{1011, 33, 4, 11, 0});
        // Start of the fifth row, at y 44.
        characters.Add('惑', new int[]{0, 44, 10, 11, 0});
        characters.Add('狂', new int[]{10, 44, 10, 11, 0});
        characters.Add('ぶ', new int[]{20, 44, 10, 11, 0});
        characters.Add('殴', new int[]{30, 44, 10, 11, 0});
        characters.Add('ブ', new int[]{40, 44, 10, 11, 0});
        characters.Add('闘', new int[]{50, 44, 10, 11, 0});
        characters.Add('技', new int[]{60, 44, 10, 11, 0});
        characters.Add('評', new int[]{70, 44, 10, 11, 0});
        characters.Add('判', new int[]{80, 44, 10, 11, 0});
        characters.Add('得', new int[]{90, 44, 10, 11, 0});
        characters.Add('噂', new int[]{100, 44, 10, 11, 0});
        characters.Add('混', new int[]{110, 44, 10, 11, 0});
        characters.Add('乱', new int[]{120, 44, 10, 11, 0});
        characters.Add('陥', new int[]{130, 44, 10, 11, 0});
        characters.Add('幻', new int[]{140, 44, 10, 11, 0});
        characters.Add('覚', new int[]{150, 44, 10, 11, 0});
        characters.Add('興', new int[]{160, 44, 10, 11, 0});
        characters.Add('奮', new int[]{170, 44, 10, 11, 0});
        characters.Add('野', new int[]{180, 44, 10, 11, 0});
        characters.Add('郎', new int[]{190, 44, 10, 11, 0});
        characters.Add('笑', new int[]{200, 44, 10, 11, 0});
        characters.Add('気', new int[]{210, 44, 10, 11, 0});
        characters.Add('護', new int[]{220, 44, 10, 11, 0});
        characters.Add('奉', new int[]{230, 44, 10, 11, 0});
        characters.Add('仕', new int[]{240, 44, 10, 11, 0});
        characters.Add('誓', new int[]{250, 44, 10, 11, 0});
        characters.Add('裏', new int[]{260, 44, 10, 11, 0});
        characters.Add('腹', new int[]{270, 44, 10, 11, 0});
        characters.Add('支', new int[]{280, 44, 10, 11, 0});
        characters.Add('配', new int[]{290, 44, 10, 11, 0});
        characters.Add('何', new int[]{300, 44, 10, 11, 0});
        characters.Add('常', new int[]{310, 44, 10, 11, 0});
        characters.Add('巡', new int[]{320, 44, 10, 11, 0});
        characters.Add('回', new int[]{330, 44, 10, 11, 0});
        characters.Add('掟', new int[]{340, 44, 10, 11, 0});
        characters.Add('守', new int[]{350, 44, 10, 11, 0});
        characters.Add('依', new int[]{360, 44, 10, 11, 0});
        characters.Add('然', new int[]{370, 44, 10, 11, 0});
        characters.Add('警', new int[]{380, 44, 10, 11, 0});
        characters.Add('努', new int[]{390, 44, 10, 11, 0});
        // 力 here is the kanji, 10 wide at 400. The katakana カ is a separate 9-wide key on the row
        // at y 11.
        characters.Add('力', new int[]{400, 44, 10, 11, 0});
        characters.Add('足', new int[]{410, 44, 10, 11, 0});
        characters.Add('兵', new int[]{420, 44, 10, 11, 0});
        characters.Add('や', new int[]{430, 44, 10, 11, 0});
        characters.Add('原', new int[]{440, 44, 10, 11, 0});
        characters.Add('因', new int[]{450, 44, 10, 11, 0});
        // ツ is 9 wide at 460, so 為 starts at 469. ツ is the only glyph in this row narrower than
        // 10, which is why every x after it in this row ends in 9.
        characters.Add('ツ', new int[]{460, 44, 9, 11, 0});
        characters.Add('為', new int[]{469, 44, 10, 11, 0});
        characters.Add('悪', new int[]{479, 44, 10, 11, 0});
        characters.Add('名', new int[]{489, 44, 10, 11, 0});
        characters.Add('永', new int[]{499, 44, 10, 11, 0});
        characters.Add('久', new int[]{509, 44, 10, 11, 0});
        characters.Add('処', new int[]{519, 44, 10, 11, 0});
        characters.Add('受', new int[]{529, 44, 10, 11, 0});
        characters.Add('執', new int[]{539, 44, 10, 11, 0});
        characters.Add('働', new int[]{549, 44, 10, 11, 0});
        characters.Add('打', new int[]{559, 44, 10, 11, 0});
        characters.Add('豪', new int[]{569, 44, 10, 11, 0});
        characters.Add('華', new int[]{579, 44, 10, 11, 0});
        characters.Add('着', new int[]{589, 44, 10, 11, 0});
        characters.Add('飾', new int[]{599, 44, 10, 11, 0});
        characters.Add('殊', new int[]{609, 44, 10, 11, 0});
        characters.Add('部', new int[]{619, 44, 10, 11, 0});
        characters.Add('隊', new int[]{629, 44, 10, 11, 0});
        characters.Add('役', new int[]{639, 44, 10, 11, 0});
        characters.Add('軍', new int[]{649, 44, 10, 11, 0});
        characters.Add('頼', new int[]{659, 44, 10, 11, 0});
        characters.Add('彼', new int[]{669, 44, 10, 11, 0});
        characters.Add('凶', new int[]{679, 44, 10, 11, 0});
        characters.Add('緒', new int[]{689, 44, 10, 11, 0});
        characters.Add('不', new int[]{699, 44, 10, 11, 0});
        characters.Add('完', new int[]{709, 44, 10, 11, 0});
        characters.Add('ホ', new int[]{719, 44, 10, 11, 0});
        characters.Add('会', new int[]{729, 44, 10, 11, 0});
        characters.Add('士', new int[]{739, 44, 10, 11, 0});
        characters.Add('短', new int[]{749, 44, 10, 11, 0});
        characters.Add('多', new int[]{759, 44, 10, 11, 0});
        characters.Add('単', new int[]{769, 44, 10, 11, 0});
        characters.Add('算', new int[]{779, 44, 10, 11, 0});
        characters.Add('明', new int[]{789, 44, 10, 11, 0});
        characters.Add('契', new int[]{799, 44, 10, 11, 0});
        characters.Add('約', new int[]{809, 44, 10, 11, 0});
        characters.Add('統', new int[]{819, 44, 10, 11, 0});
        characters.Add('伝', new int[]{829, 44, 10, 11, 0});
        characters.Add('説', new int[]{839, 44, 10, 11, 0});
        characters.Add('掘', new int[]{849, 44, 10, 11, 0});
        characters.Add('荒', new int[]{859, 44, 10, 11, 0});
        characters.Add('育', new int[]{869, 44, 10, 11, 0});
        characters.Add('胆', new int[]{879, 44, 10, 11, 0});
        characters.Add('ば', new int[]{889, 44, 10, 11, 0});
        characters.Add('種', new int[]{899, 44, 10, 11, 0});
        characters.Add('類', new int[]{909, 44, 10, 11, 0});
        characters.Add('速', new int[]{919, 44, 10, 11, 0});
        characters.Add('疾', new int[]{929, 44, 10, 11, 0});
        characters.Add('砲', new int[]{939, 44, 10, 11, 0});
        characters.Add('輸', new int[]{949, 44, 10, 11, 0});
        characters.Add('専', new int[]{959, 44, 10, 11, 0});
        characters.Add('門', new int[]{969, 44, 10, 11, 0});
        characters.Add('家', new int[]{979, 44, 10, 11, 0});
        characters.Add('冷', new int[]{989, 44, 10, 11, 0});
        characters.Add('女', new int[]{999, 44, 10, 11, 0});
        // 必 starts at 1009 and ends at 1019. No glyph follows it on the row at y 44, and the next
        // entry opens the row at y 55.
        characters.Add('必', new int[]{1009, 44, 10, 11, 0});
        // Start of the sixth row, at y 55.
        characters.Add('要', new int[]{0, 55, 10, 11, 0});
        characters.Add('脆', new int[]{10, 55, 10, 11, 0});
        characters.Add('弱', new int[]{20, 55, 10, 11, 0});
        characters.Add('豊', new int[]{30, 55, 10, 11, 0});
        characters.Add('富', new int[]{40, 55, 10, 11, 0});
        characters.Add('持', new int[]{50, 55, 10, 11, 0});
        characters.Add('次', new int[]{60, 55, 10, 11, 0});
        characters.Add('誰', new int[]{70, 55, 10, 11, 0});
        characters.Add('鬼', new int[]{80, 55, 10, 11, 0});
        characters.Add('身', new int[]{90, 55, 10, 11, 0});
        // 買 is 9 wide at 100, so 周 starts at 109.
        characters.Add('買', new int[]{100, 55, 9, 11, 0});
        characters.Add('周', new int[]{109, 55, 10, 11, 0});
        // へ here is hiragana. The katakana ヘ is a separate key at 347 on the row at y 66. It is
        // also 10 wide but has its own rectangle.
        characters.Add('へ', new int[]{119, 55, 10, 11, 0});
        characters.Add('扱', new int[]{129, 55, 10, 11, 0});
        characters.Add('監', new int[]{139, 55, 10, 11, 0});
        characters.Add('視', new int[]{149, 55, 10, 11, 0});
        characters.Add('仲', new int[]{159, 55, 10, 11, 0});
        characters.Add('欲', new int[]{169, 55, 10, 11, 0});
        characters.Add('求', new int[]{179, 55, 10, 11, 0});
        characters.Add('満', new int[]{189, 55, 10, 11, 0});
        characters.Add('元', new int[]{199, 55, 10, 11, 0});
        // The iteration mark 々 is a character of its own and needs its own glyph, 7 wide.
        characters.Add('々', new int[]{209, 55, 7, 11, 0});
        // 局 starts at 209 + 7 = 216, after the 7-wide 々.
        characters.Add('局', new int[]{216, 55, 10, 11, 0});
        characters.Add('欺', new int[]{226, 55, 10, 11, 0});
        characters.Add('ぬ', new int[]{236, 55, 10, 11, 0});
        characters.Add('屋', new int[]{246, 55, 10, 11, 0});
        characters.Add('悦', new int[]{256, 55, 10, 11, 0});
        characters.Add('増', new int[]{266, 55, 10, 11, 0});
        characters.Add('王', new int[]{276, 55, 10, 11, 0});
        characters.Add('命', new int[]{286, 55, 10, 11, 0});
        characters.Add('考', new int[]{296, 55, 10, 11, 0});
        characters.Add('連', new int[]{306, 55, 10, 11, 0});
        characters.Add('組', new int[]{316, 55, 10, 11, 0});
        characters.Add('織', new int[]{326, 55, 10, 11, 0});
        // 由 is 9 wide at 336, so 双 starts at 345.
        characters.Add('由', new int[]{336, 55, 9, 11, 0});
        characters.Add('双', new int[]{345, 55, 10, 11, 0});
        characters.Add('子', new int[]{355, 55, 10, 11, 0});
        characters.Add('並', new int[]{365, 55, 10, 11, 0});
        characters.Add('倍', new int[]{375, 55, 10, 11, 0});
        characters.Add('厄', new int[]{385, 55, 10, 11, 0});
        characters.Add('介', new int[]{395, 55, 10, 11, 0});
        // 二 here is the kanji, 10 wide. The katakana ニ sits on the row at y 11 and is 9 wide.
        characters.Add('二', new int[]{405, 55, 10, 11, 0});
        characters.Add('激', new int[]{415, 55, 10, 11, 0});
        characters.Add('怒', new int[]{425, 55, 10, 11, 0});
        characters.Add('与', new int[]{435, 55, 10, 11, 0});
        // 口 here is the kanji, 10 wide. The katakana ロ on the first row is a separate key and 9
        // wide.
        characters.Add('口', new int[]{445, 55, 10, 11, 0});
        characters.Add('達', new int[]{455, 55, 10, 11, 0});
        characters.Add('番', new int[]{465, 55, 10, 11, 0});
        characters.Add('早', new int[]{475, 55, 10, 11, 0});
        characters.Add('ガ', new int[]{485, 55, 10, 11, 0});
        characters.Add('断', new int[]{495, 55, 10, 11, 0});
        characters.Add('額', new int[]{505, 55, 10, 11, 0});
        characters.Add('責', new int[]{515, 55, 10, 11, 0});
        characters.Add('任', new int[]{525, 55, 10, 11, 0});
        characters.Add('負', new int[]{535, 55, 10, 11, 0});
        characters.Add('ユ', new int[]{545, 55, 10, 11, 0});
        characters.Add('創', new int[]{555, 55, 10, 11, 0});
        characters.Add('最', new int[]{565, 55, 10, 11, 0});
        characters.Add('尊', new int[]{575, 55, 10, 11, 0});
        characters.Add('敬', new int[]{585, 55, 10, 11, 0});
        characters.Add('怖', new int[]{595, 55, 10, 11, 0});
        characters.Add('燃', new int[]{605, 55, 10, 11, 0});
        // じ is 9 wide at 615, so 括 starts at 624.
        characters.Add('じ', new int[]{615, 55, 9, 11, 0});
        characters.Add('括', new int[]{624, 55, 10, 11, 0});
        characters.Add('応', new int[]{634, 55, 10, 11, 0});
        characters.Add('署', new int[]{644, 55, 10, 11, 0});
        characters.Add('将', new int[]{654, 55, 10, 11, 0});
        characters.Add('府', new int[]{664, 55, 10, 11, 0});
        characters.Add('関', new int[]{674, 55, 10, 11, 0});
        characters.Add('係', new int[]{684, 55, 10, 11, 0});
        characters.Add('掌', new int[]{694, 55, 10, 11, 0});
        characters.Add('握', new int[]{704, 55, 10, 11, 0});
        // 巨 is 9 wide at 714, so 忠 starts at 723.
        characters.Add('巨', new int[]{714, 55, 9, 11, 0});
        characters.Add('忠', new int[]{723, 55, 10, 11, 0});
        characters.Add('実', new int[]{733, 55, 10, 11, 0});
        characters.Add('厚', new int[]{743, 55, 10, 11, 0});
        characters.Add('剣', new int[]{753, 55, 10, 11, 0});
        characters.Add('味', new int[]{763, 55, 10, 11, 0});
        // そ is 9 wide at 773, so 世 starts at 782.
        characters.Add('そ', new int[]{773, 55, 9, 11, 0});
        characters.Add('世', new int[]{782, 55, 10, 11, 0});
        characters.Add('紀', new int[]{792, 55, 10, 11, 0});
        characters.Add('国', new int[]{802, 55, 10, 11, 0});
        characters.Add('崩', new int[]{812, 55, 10, 11, 0});
        characters.Add('争', new int[]{822, 55, 10, 11, 0});
        characters.Add('廃', new int[]{832, 55, 10, 11, 0});
        characters.Add('墟', new int[]{842, 55, 10, 11, 0});
        characters.Add('望', new int[]{852, 55, 10, 11, 0});
        characters.Add('社', new int[]{862, 55, 10, 11, 0});
        characters.Add('益', new int[]{872, 55, 10, 11, 0});
        characters.Add('企', new int[]{882, 55, 10, 11, 0});
        characters.Add('規', new int[]{892, 55, 10, 11, 0});
        characters.Add('則', new int[]{902, 55, 10, 11, 0});
        characters.Add('従', new int[]{912, 55, 10, 11, 0});
        characters.Add('民', new int[]{922, 55, 10, 11, 0});
        characters.Add('権', new int[]{932, 55, 10, 11, 0});
        characters.Add('束', new int[]{942, 55, 10, 11, 0});
        characters.Add('義', new int[]{952, 55, 10, 11, 0});
        characters.Add('務', new int[]{962, 55, 10, 11, 0});
        characters.Add('肢', new int[]{972, 55, 10, 11, 0});
        characters.Add('残', new int[]{982, 55, 10, 11, 0});
        characters.Add('染', new int[]{992, 55, 10, 11, 0});
        // The corner brackets 「 and 」 have different widths, 5 and 6. The closing one starts right
        // after the opening one, at 1002 + 5 = 1007.
        characters.Add('「', new int[]{1002, 55, 5, 11, 0});
        // 」 ends at 1007 + 6 = 1013, the last pixel used on the row at y 55.
        characters.Add('」', new int[]{1007, 55, 6, 11, 0});
        // Start of the seventh row, at y 66.
        characters.Add('札', new int[]{0, 66, 10, 11, 0});
        characters.Add('誠', new int[]{10, 66, 10, 11, 0});
        characters.Add('肩', new int[]{20, 66, 10, 11, 0});
        characters.Add('書', new int[]{30, 66, 10, 11, 0});
        characters.Add('唯', new int[]{40, 66, 10, 11, 0});
        characters.Add('指', new int[]{50, 66, 10, 11, 0});
        characters.Add('揮', new int[]{60, 66, 10, 11, 0});
        characters.Add('援', new int[]{70, 66, 10, 11, 0});
        // ァ is 7 wide at 80, so 観 starts at 87.
        characters.Add('ァ', new int[]{80, 66, 7, 11, 0});
        characters.Add('観', new int[]{87, 66, 10, 11, 0});
        characters.Add('客', new int[]{97, 66, 10, 11, 0});
        characters.Add('術', new int[]{107, 66, 10, 11, 0});
        characters.Add('演', new int[]{117, 66, 10, 11, 0});
        characters.Add('舞', new int[]{127, 66, 10, 11, 0});
        characters.Add('案', new int[]{137, 66, 10, 11, 0});
        characters.Add('官', new int[]{147, 66, 10, 11, 0});
        characters.Add('ペ', new int[]{157, 66, 10, 11, 0});
        characters.Add('督', new int[]{167, 66, 10, 11, 0});
        characters.Add('ズ', new int[]{177, 66, 10, 11, 0});
        characters.Add('基', new int[]{187, 66, 10, 11, 0});
        characters.Add('本', new int[]{197, 66, 10, 11, 0});
        characters.Add('予', new int[]{207, 66, 10, 11, 0});
        characters.Add('小', new int[]{217, 66, 10, 11, 0});
        characters.Add('年', new int[]{227, 66, 10, 11, 0});
        characters.Add('型', new int[]{237, 66, 10, 11, 0});
        characters.Add('携', new int[]{247, 66, 10, 11, 0});
        characters.Add('帯', new int[]{257, 66, 10, 11, 0});
        characters.Add('榴', new int[]{267, 66, 10, 11, 0});
        characters.Add('散', new int[]{277, 66, 10, 11, 0});
        characters.Add('刀', new int[]{287, 66, 10, 11, 0});
        characters.Add('片', new int[]{297, 66, 10, 11, 0});
        characters.Add('刃', new int[]{307, 66, 10, 11, 0});
        characters.Add('炎', new int[]{317, 66, 10, 11, 0});
        characters.Add('瓶', new int[]{327, 66, 10, 11, 0});
        characters.Add('式', new int[]{337, 66, 10, 11, 0});
        // ヘ here is katakana at 347, 10 wide. The hiragana へ is on the row at y 55.
        characters.Add('ヘ', new int[]{347, 66, 10, 11, 0});
        characters.Add('豚', new int[]{357, 66, 10, 11, 0});
        characters.Add('節', new int[]{367, 66, 10, 11, 0});
        characters.Add('私', new int[]{377, 66, 10, 11, 0});
        characters.Add('乾', new int[]{387, 66, 10, 11, 0});
        characters.Add('杯', new int[]{397, 66, 10, 11, 0});
        characters.Add('静', new int[]{407, 66, 10, 11, 0});
        // ぁ is 8 wide at 417, so 陽 starts at 425.
        characters.Add('ぁ', new int[]{417, 66, 8, 11, 0});
        characters.Add('陽', new int[]{425, 66, 10, 11, 0});
        // ゃ is 8 wide at 435 and ぐ is 9 wide at 443, so 等 starts at 452.
        characters.Add('ゃ', new int[]{435, 66, 8, 11, 0});
        characters.Add('ぐ', new int[]{443, 66, 9, 11, 0});
        characters.Add('等', new int[]{452, 66, 10, 11, 0});
        characters.Add('境', new int[]{462, 66, 10, 11, 0});
        characters.Add('界', new int[]{472, 66, 10, 11, 0});
        characters.Add('線', new int[]{482, 66, 10, 11, 0});
        // ょ is 7 wide at 492, so 刮 starts at 499.
        characters.Add('ょ', new int[]{492, 66, 7, 11, 0});
        characters.Add('刮', new int[]{499, 66, 10, 11, 0});
        characters.Add('今', new int[]{509, 66, 10, 11, 0});
        characters.Add('夜', new int[]{519, 66, 10, 11, 0});
        characters.Add('喜', new int[]{529, 66, 10, 11, 0});
        characters.Add('攻', new int[]{539, 66, 10, 11, 0});
        characters.Add('辿', new int[]{549, 66, 10, 11, 0});
        characters.Add('臓', new int[]{559, 66, 10, 11, 0});
        characters.Add('裂', new int[]{569, 66, 10, 11, 0});
        characters.Add('垂', new int[]{579, 66, 10, 11, 0});
        characters.Add('流', new int[]{589, 66, 10, 11, 0});
        characters.Add('奴', new int[]{599, 66, 10, 11, 0});
        characters.Add('捨', new int[]{609, 66, 10, 11, 0});
        characters.Add('兄', new int[]{619, 66, 10, 11, 0});
        characters.Add('弟', new int[]{629, 66, 10, 11, 0});
        characters.Add('姉', new int[]{639, 66, 10, 11, 0});
        characters.Add('妹', new int[]{649, 66, 10, 11, 0});
        characters.Add('招', new int[]{659, 66, 10, 11, 0});
        characters.Add('ざ', new int[]{669, 66, 10, 11, 0});
        characters.Add('来', new int[]{679, 66, 10, 11, 0});
        characters.Add('ぞ', new int[]{689, 66, 10, 11, 0});
        // 己 is 9 wide at 699, so 紹 starts at 708.
        characters.Add('己', new int[]{699, 66, 9, 11, 0});
        characters.Add('紹', new int[]{708, 66, 10, 11, 0});
        characters.Add('事', new int[]{718, 66, 10, 11, 0});
        characters.Add('猫', new int[]{728, 66, 10, 11, 0});
        characters.Add('迷', new int[]{738, 66, 10, 11, 0});
        // 日 is 8 wide at 748, so 俺 starts at 756.
        characters.Add('日', new int[]{748, 66, 8, 11, 0});
        characters.Add('俺', new int[]{756, 66, 10, 11, 0});
        characters.Add('商', new int[]{766, 66, 10, 11, 0});
        characters.Add('疑', new int[]{776, 66, 10, 11, 0});
        characters.Add('ご', new int[]{786, 66, 10, 11, 0});
        characters.Add('嫌', new int[]{796, 66, 10, 11, 0});
        characters.Add('伺', new int[]{806, 66, 10, 11, 0});
        characters.Add('問', new int[]{816, 66, 10, 11, 0});
        characters.Add('題', new int[]{826, 66, 10, 11, 0});
        characters.Add('呼', new int[]{836, 66, 10, 11, 0});
        characters.Add('吸', new int[]{846, 66, 10, 11, 0});
        characters.Add('図', new int[]{856, 66, 10, 11, 0});
        characters.Add('逸', new int[]{866, 66, 10, 11, 0});
        characters.Add('材', new int[]{876, 66, 10, 11, 0});
        characters.Add('証', new int[]{886, 66, 10, 11, 0});
        characters.Add('礼', new int[]{896, 66, 10, 11, 0});
        characters.Add('辞', new int[]{906, 66, 10, 11, 0});
        characters.Add('儀', new int[]{916, 66, 10, 11, 0});
        characters.Add('教', new int[]{926, 66, 10, 11, 0});
        characters.Add('脱', new int[]{936, 66, 10, 11, 0});
        characters.Add('頭', new int[]{946, 66, 10, 11, 0});
        characters.Add('ゆ', new int[]{956, 66, 10, 11, 0});
        characters.Add('姿', new int[]{966, 66, 10, 11, 0});
        characters.Add('通', new int[]{976, 66, 10, 11, 0});
        characters.Add('告', new int[]{986, 66, 10, 11, 0});
        characters.Add('願', new int[]{996, 66, 10, 11, 0});
        // 膝 starts at 1006 and ends at 1016, closing the row at y 66.
        characters.Add('膝', new int[]{1006, 66, 10, 11, 0});
        // Start of the eighth row, at y 77.
        characters.Add('曲', new int[]{0, 77, 10, 11, 0});
        characters.Add('傾', new int[]{10, 77, 10, 11, 0});
        characters.Add('思', new int[]{20, 77, 10, 11, 0});
        characters.Add('変', new int[]{30, 77, 10, 11, 0});
        characters.Add('首', new int[]{40, 77, 10, 11, 0});
        characters.Add('狩', new int[]{50, 77, 10, 11, 0});
        characters.Add('ほ', new int[]{60, 77, 10, 11, 0});
        characters.Add('送', new int[]{70, 77, 10, 11, 0});
        characters.Add('渡', new int[]{80, 77, 10, 11, 0});
        characters.Add('済', new int[]{90, 77, 10, 11, 0});
        characters.Add('付', new int[]{100, 77, 10, 11, 0});
        characters.Add('閉', new int[]{110, 77, 10, 11, 0});
        characters.Add('形', new int[]{120, 77, 10, 11, 0});
        characters.Add('漫', new int[]{130, 77, 10, 11, 0});
        characters.Add('色', new int[]{140, 77, 10, 11, 0});
        characters.Add('留', new int[]{150, 77, 10, 11, 0});
        // 員 is 9 wide at 160, so 素 starts at 169.
        characters.Add('員', new int[]{160, 77, 9, 11, 0});
        characters.Add('素', new int[]{169, 77, 10, 11, 0});
        characters.Add('晴', new int[]{179, 77, 10, 11, 0});
        characters.Add('広', new int[]{189, 77, 10, 11, 0});
        characters.Add('費', new int[]{199, 77, 10, 11, 0});
        characters.Add('質', new int[]{209, 77, 10, 11, 0});
        characters.Add('司', new int[]{219, 77, 10, 11, 0});
        characters.Add('令', new int[]{229, 77, 10, 11, 0});
        characters.Add('哀', new int[]{239, 77, 10, 11, 0});
        characters.Add('赦', new int[]{249, 77, 10, 11, 0});
        characters.Add('百', new int[]{259, 77, 10, 11, 0});
        characters.Add('万', new int[]{269, 77, 10, 11, 0});
        characters.Add('価', new int[]{279, 77, 10, 11, 0});
        characters.Add('値', new int[]{289, 77, 10, 11, 0});
        characters.Add('調', new int[]{299, 77, 10, 11, 0});
        characters.Add('修', new int[]{309, 77, 10, 11, 0});
        characters.Add('理', new int[]{319, 77, 10, 11, 0});
        characters.Add('含', new int[]{329, 77, 10, 11, 0});
        characters.Add('ぜ', new int[]{339, 77, 10, 11, 0});
        characters.Add('決', new int[]{349, 77, 10, 11, 0});
        characters.Add('共', new int[]{359, 77, 10, 11, 0});
        characters.Add('他', new int[]{369, 77, 10, 11, 0});
        characters.Add('代', new int[]{379, 77, 10, 11, 0});
        characters.Add('吐', new int[]{389, 77, 10, 11, 0});
        characters.Add('璧', new int[]{399, 77, 10, 11, 0});
        characters.Add('遠', new int[]{409, 77, 10, 11, 0});
        characters.Add('慮', new int[]{419, 77, 10, 11, 0});
        characters.Add('話', new int[]{429, 77, 10, 11, 0});
        characters.Add('卑', new int[]{439, 77, 10, 11, 0});
        characters.Add('怯', new int[]{449, 77, 10, 11, 0});
        characters.Add('遂', new int[]{459, 77, 10, 11, 0});
        characters.Add('忌', new int[]{469, 77, 10, 11, 0});
        characters.Add('想', new int[]{479, 77, 10, 11, 0});
        characters.Add('君', new int[]{489, 77, 10, 11, 0});
        characters.Add('過', new int[]{499, 77, 10, 11, 0});
        characters.Add('個', new int[]{509, 77, 10, 11, 0});
        characters.Add('母', new int[]{519, 77, 10, 11, 0});
        characters.Add('親', new int[]{529, 77, 10, 11, 0});
        characters.Add('急', new int[]{539, 77, 10, 11, 0});
        characters.Add('件', new int[]{549, 77, 10, 11, 0});
        characters.Add('抜', new int[]{559, 77, 10, 11, 0});
        characters.Add('械', new int[]{569, 77, 10, 11, 0});
        characters.Add('称', new int[]{579, 77, 10, 11, 0});
        characters.Add('先', new int[]{589, 77, 10, 11, 0});
        characters.Add('届', new int[]{599, 77, 10, 11, 0});
        characters.Add('測', new int[]{609, 77, 10, 11, 0});
        characters.Add('秩', new int[]{619, 77, 10, 11, 0});
        characters.Add('序', new int[]{629, 77, 10, 11, 0});
        characters.Add('差', new int[]{639, 77, 10, 11, 0});
        characters.Add('聞', new int[]{649, 77, 10, 11, 0});
        characters.Add('就', new int[]{659, 77, 10, 11, 0});
        characters.Add('筋', new int[]{669, 77, 10, 11, 0});
        characters.Add('極', new int[]{679, 77, 10, 11, 0});
        characters.Add('避', new int[]{689, 77, 10, 11, 0});
        characters.Add('表', new int[]{699, 77, 10, 11, 0});
        characters.Add('示', new int[]{709, 77, 10, 11, 0});
        characters.Add('準', new int[]{719, 77, 10, 11, 0});
        characters.Add('段', new int[]{729, 77, 10, 11, 0});
        characters.Add('状', new int[]{739, 77, 10, 11, 0});
        characters.Add('況', new int[]{749, 77, 10, 11, 0});
        characters.Add('休', new int[]{759, 77, 10, 11, 0});
        characters.Add('憩', new int[]{769, 77, 10, 11, 0});
        characters.Add('有', new int[]{779, 77, 10, 11, 0});
        characters.Add('念', new int[]{789, 77, 10, 11, 0});
        characters.Add('少', new int[]{799, 77, 10, 11, 0});
        characters.Add('辺', new int[]{809, 77, 10, 11, 0});
        characters.Add('訪', new int[]{819, 77, 10, 11, 0});
        characters.Add('圧', new int[]{829, 77, 10, 11, 0});
        characters.Add('乗', new int[]{839, 77, 10, 11, 0});
        characters.Add('抑', new int[]{849, 77, 10, 11, 0});
        characters.Add('顔', new int[]{859, 77, 10, 11, 0});
        // 掛 is 11 wide, so 堂 starts at 869 + 11 = 880.
        characters.Add('掛', new int[]{869, 77, 11, 11, 0});
        characters.Add('堂', new int[]{880, 77, 10, 11, 0});
        characters.Add('歩', new int[]{890, 77, 10, 11, 0});
        characters.Add('承', new int[]{900, 77, 10, 11, 0});
        characters.Add('戒', new int[]{910, 77, 10, 11, 0});
        characters.Add('領', new int[]{920, 77, 10, 11, 0});
        characters.Add('崇', new int[]{930, 77, 10, 11, 0});
        characters.Add('詳', new int[]{940, 77, 10, 11, 0});
        characters.Add('細', new int[]{950, 77, 10, 11, 0});
        characters.Add('軽', new int[]{960, 77, 10, 11, 0});
        characters.Add('息', new int[]{970, 77, 10, 11, 0});
        characters.Add('正', new int[]{980, 77, 10, 11, 0});
        characters.Add('栄', new int[]{990, 77, 10, 11, 0});
        characters.Add('張', new int[]{1000, 77, 10, 11, 0});
        // 到 ends at 1010 + 10 = 1020. No other row in this table reaches further right.
        characters.Add('到', new int[]{1010, 77, 10, 11, 0});
        // Start of the ninth and last row, at y 88. It is only partly filled. New glyphs can go
        // after 賛, starting at x 410 + 10 = 420 on this row.
        characters.Add('昔', new int[]{0, 88, 10, 11, 0});
        characters.Add('学', new int[]{10, 88, 10, 11, 0});
        characters.Add('校', new int[]{20, 88, 10, 11, 0});
        characters.Add('習', new int[]{30, 88, 10, 11, 0});
        characters.Add('営', new int[]{40, 88, 10, 11, 0});
        characters.Add('縄', new int[]{50, 88, 10, 11, 0});
        characters.Add('拠', new int[]{60, 88, 10, 11, 0});
        characters.Add('展', new int[]{70, 88, 10, 11, 0});
        characters.Add('払', new int[]{80, 88, 10, 11, 0});
        characters.Add('以', new int[]{90, 88, 10, 11, 0});
        characters.Add('魔', new int[]{100, 88, 10, 11, 0});
        characters.Add('魂', new int[]{110, 88, 10, 11, 0});
        characters.Add('泣', new int[]{120, 88, 10, 11, 0});
        characters.Add('帰', new int[]{130, 88, 10, 11, 0});
        characters.Add('跳', new int[]{140, 88, 10, 11, 0});
        characters.Add('駆', new int[]{150, 88, 10, 11, 0});
        characters.Add('傭', new int[]{160, 88, 10, 11, 0});
        characters.Add('様', new int[]{170, 88, 10, 11, 0});
        characters.Add('暇', new int[]{180, 88, 10, 11, 0});
        characters.Add('我', new int[]{190, 88, 10, 11, 0});
        characters.Add('慢', new int[]{200, 88, 10, 11, 0});
        characters.Add('勝', new int[]{210, 88, 10, 11, 0});
        characters.Add('犬', new int[]{220, 88, 10, 11, 0});
        characters.Add('態', new int[]{230, 88, 10, 11, 0});
        characters.Add('著', new int[]{240, 88, 10, 11, 0});
        characters.Add('歌', new int[]{250, 88, 10, 11, 0});
        characters.Add('品', new int[]{260, 88, 10, 11, 0});
        characters.Add('管', new int[]{270, 88, 10, 11, 0});
        characters.Add('族', new int[]{280, 88, 10, 11, 0});
        characters.Add('友', new int[]{290, 88, 10, 11, 0});
        characters.Add('総', new int[]{300, 88, 10, 11, 0});
        characters.Add('ゼ', new int[]{310, 88, 10, 11, 0});
        characters.Add('透', new int[]{320, 88, 10, 11, 0});
        characters.Add('更', new int[]{330, 88, 10, 11, 0});
        characters.Add('編', new int[]{340, 88, 10, 11, 0});
        characters.Add('購', new int[]{350, 88, 10, 11, 0});
        characters.Add('績', new int[]{360, 88, 10, 11, 0});
        characters.Add('可', new int[]{370, 88, 10, 11, 0});
        characters.Add('接', new int[]{380, 88, 10, 11, 0});
        characters.Add('批', new int[]{390, 88, 10, 11, 0});
        characters.Add('絶', new int[]{400, 88, 10, 11, 0});
        // Any character not added to this table has no small or normal glyph at all, because the
        // normal table is built from this one.
        characters.Add('賛', new int[]{410, 88, 10, 11, 0});
        // The caller owns the returned dictionary. Reading a char that was never added through the
        // indexer throws KeyNotFoundException, while TryGetValue just returns false. A missing
        // character therefore shows up at the lookup, not here.
        return characters;
    }
    /// <summary>
    /// Builds the title-text glyph table, which comes from its own sprite sheet. Each glyph is 24
    /// pixels tall and rows sit at y = 0, 24, 48 and so on. Within a row, x again adds up the
    /// widths. For example, ゲ is 22 wide at x 0, so ー starts at 22 and ム at 22 + 20 = 42. This
    /// table holds only the characters listed here, a much smaller set than the small table. A
    /// character missing from it has no title glyph, even if the small table has one.
    /// </summary>
    public override System.Collections.Generic.Dictionary<char, int[]> GetTitleCharacters() {
        // Like the small table, this one is a new dictionary on every call. GetNormalCharacters
        // never reads it, so the last field of every title glyph stays 0.
        System.Collections.Generic.Dictionary<char, int[]> characters = new System.Collections.Generic.Dictionary<char, int[]>();
        // The same rules on duplicate keys apply as in the small table. Add throws on a repeated
        // char, and look-alikes such as ー and 一 are separate entries.
        characters.Add('ゲ', new int[]{0, 0, 22, 24, 0});
        characters.Add('ー', new int[]{22, 0, 20, 24, 0});
        characters.Add('ム', new int[]{42, 0, 22, 24, 0});
        // を starts at 42 + 22 = 64, after the 22-wide ム.
        characters.Add('を', new int[]{64, 0, 19, 24, 0});
        characters.Add('放', new int[]{83, 0, 23, 24, 0});
        characters.Add('棄', new int[]{106, 0, 23, 24, 0});
        // し is 17 wide at 129, so ま starts at 146.
        characters.Add('し', new int[]{129, 0, 17, 24, 0});
        characters.Add('ま', new int[]{146, 0, 19, 24, 0});
        characters.Add('す', new int[]{165, 0, 22, 24, 0});
        // か is 22 wide at 187, so the ？ after it starts at 209.
        characters.Add('か', new int[]{187, 0, 22, 24, 0});
        // The full-width ？ in titles is 11 wide, so メ starts at 209 + 11 = 220.
        characters.Add('？', new int[]{209, 0, 11, 24, 0});
        characters.Add('メ', new int[]{220, 0, 16, 24, 0});
        // イ ends the first title row at 236 + 17 = 253.
        characters.Add('イ', new int[]{236, 0, 17, 24, 0});
        // Start of the second title row, at y 24. X restarts from 0.
        characters.Add('ン', new int[]{0, 24, 19, 24, 0});
        // ニ starts at 19, after the 19-wide ン that opens this row.
        characters.Add('ニ', new int[]{19, 24, 21, 24, 0});
        characters.Add('ュ', new int[]{40, 24, 17, 24, 0});
        characters.Add('オ', new int[]{57, 24, 21, 24, 0});
        characters.Add('プ', new int[]{78, 24, 22, 24, 0});
        characters.Add('シ', new int[]{100, 24, 19, 24, 0});
        // ョ is 12 wide at 119, so 解 starts at 131.
        characters.Add('ョ', new int[]{119, 24, 12, 24, 0});
        characters.Add('解', new int[]{131, 24, 23, 24, 0});
        characters.Add('像', new int[]{154, 24, 24, 24, 0});
        characters.Add('度', new int[]{178, 24, 23, 24, 0});
        characters.Add('操', new int[]{201, 24, 24, 24, 0});
        // 作 ends the second title row at 225 + 23 = 248.
        characters.Add('作', new int[]{225, 24, 23, 24, 0});
        // Third title row, at y 48.
        characters.Add('遊', new int[]{0, 48, 24, 24, 0});
        // び starts at 24, after the 24-wide 遊.
        characters.Add('び', new int[]{24, 48, 23, 24, 0});
        characters.Add('方', new int[]{47, 48, 23, 24, 0});
        characters.Add('の', new int[]{70, 48, 21, 24, 0});
        characters.Add('設', new int[]{91, 48, 24, 24, 0});
        characters.Add('定', new int[]{115, 48, 24, 24, 0});
        characters.Add('ビ', new int[]{139, 48, 18, 24, 0});
        characters.Add('デ', new int[]{157, 48, 23, 24, 0});
        characters.Add('パ', new int[]{180, 48, 23, 24, 0});
        characters.Add('ッ', new int[]{203, 48, 15, 24, 0});
        // ド is 13 wide at 218, so キ starts at 231 and ends the third title row at 252.
        characters.Add('ド', new int[]{218, 48, 13, 24, 0});
        characters.Add('キ', new int[]{231, 48, 21, 24, 0});
        // Fourth title row, at y 72.
        characters.Add('構', new int[]{0, 72, 24, 24, 0});
        characters.Add('成', new int[]{24, 72, 23, 24, 0});
        // ィ is 13 wide at 47, so 言 starts at 60.
        characters.Add('ィ', new int[]{47, 72, 13, 24, 0});
        characters.Add('言', new int[]{60, 72, 23, 24, 0});
        characters.Add('語', new int[]{83, 72, 23, 24, 0});
        characters.Add('ス', new int[]{106, 72, 21, 24, 0});
        // ロ is 15 wide at 127 and ト is 12 wide at 142, so 選 starts at 154.
        characters.Add('ロ', new int[]{127, 72, 15, 24, 0});
        characters.Add('ト', new int[]{142, 72, 12, 24, 0});
        characters.Add('選', new int[]{154, 72, 23, 24, 0});
        characters.Add('択', new int[]{177, 72, 24, 24, 0});
        characters.Add('難', new int[]{201, 72, 23, 24, 0});
        characters.Add('易', new int[]{224, 72, 23, 24, 0});
        // Fifth title row, at y 96.
        characters.Add('賞', new int[]{0, 96, 23, 24, 0});
        characters.Add('金', new int[]{23, 96, 23, 24, 0});
        characters.Add('稼', new int[]{46, 96, 23, 24, 0});
        characters.Add('ぎ', new int[]{69, 96, 21, 24, 0});
        characters.Add('レ', new int[]{90, 96, 17, 24, 0});
        characters.Add('ヤ', new int[]{107, 96, 21, 24, 0});
        // Titles also use the full-width ２, here 14 wide, not an ASCII digit.
        characters.Add('２', new int[]{128, 96, 14, 24, 0});
        // 一 starts at 128 + 14 = 142. This is the kanji. The long-vowel mark ー is a separate key
        // on the first title row, at x 22.
        characters.Add('一', new int[]{142, 96, 23, 24, 0});
        characters.Add('時', new int[]{165, 96, 23, 24, 0});
        characters.Add('中', new int[]{188, 96, 21, 24, 0});
        // 止 ends the fifth title row at 209 + 23 = 232.
        characters.Add('止', new int[]{209, 96, 23, 24, 0});
        // Sixth title row, at y 120.
        characters.Add('集', new int[]{0, 120, 23, 24, 0});
        characters.Add('め', new int[]{23, 120, 21, 24, 0});
        characters.Add('た', new int[]{44, 120, 20, 24, 0});
        characters.Add('失', new int[]{64, 120, 24, 24, 0});
        // っ is 17 wide at 88, so 見 starts at 105.
        characters.Add('っ', new int[]{88, 120, 17, 24, 0});
        characters.Add('見', new int[]{105, 120, 24, 24, 0});
        characters.Add('つ', new int[]{129, 120, 21, 24, 0});
        characters.Add('け', new int[]{150, 120, 20, 24, 0});
        characters.Add('交', new int[]{170, 120, 23, 24, 0});
        characters.Add('戦', new int[]{193, 120, 24, 24, 0});
        characters.Add('チ', new int[]{217, 120, 21, 24, 0});
        // ェ ends the sixth title row at 238 + 15 = 253.
        characters.Add('ェ', new int[]{238, 120, 15, 24, 0});
        // Seventh title row, at y 144.
        characters.Add('ク', new int[]{0, 144, 18, 24, 0});
        characters.Add('ポ', new int[]{18, 144, 21, 24, 0});
        // が is 23 wide at 39, so リ starts at 62.
        characters.Add('が', new int[]{39, 144, 23, 24, 0});
        // リ is 13 wide at 62, so タ starts at 75.
        characters.Add('リ', new int[]{62, 144, 13, 24, 0});
        characters.Add('タ', new int[]{75, 144, 17, 24, 0});
        characters.Add('ア', new int[]{92, 144, 20, 24, 0});
        characters.Add('秘', new int[]{112, 144, 24, 24, 0});
        characters.Add('密', new int[]{136, 144, 23, 24, 0});
        characters.Add('エ', new int[]{159, 144, 21, 24, 0});
        characters.Add('コ', new int[]{180, 144, 17, 24, 0});
        characters.Add('ゴ', new int[]{197, 144, 21, 24, 0});
        // 腕 ends the seventh title row at 218 + 24 = 242.
        characters.Add('腕', new int[]{218, 144, 24, 24, 0});
        // Eighth title row, at y 168. New title glyphs can go after 分, starting at x 210 + 23 =
        // 233.
        characters.Add('さ', new int[]{0, 168, 18, 24, 0});
        characters.Add('れ', new int[]{18, 168, 23, 24, 0});
        // 開 is 23 wide here and 10 wide in the small table. A character's size is never carried
        // over from one table to the other, so each table must list it on its own.
        characters.Add('開', new int[]{41, 168, 23, 24, 0});
        characters.Add('始', new int[]{64, 168, 23, 24, 0});
        characters.Add('ラ', new int[]{87, 168, 19, 24, 0});
        // グ is 22 wide at 106, so ザ starts at 128.
        characters.Add('グ', new int[]{106, 168, 22, 24, 0});
        characters.Add('ザ', new int[]{128, 168, 23, 24, 0});
        characters.Add('ル', new int[]{151, 168, 22, 24, 0});
        characters.Add('取', new int[]{173, 168, 23, 24, 0});
        // り is 14 wide at 196, so 分 starts at 210.
        characters.Add('り', new int[]{196, 168, 14, 24, 0});
        characters.Add('分', new int[]{210, 168, 23, 24, 0});
        // The returned dictionary holds only the title glyphs above. Using the indexer with any
        // other char throws KeyNotFoundException, even when the small table has that char.
        return characters;
    }
    /// <summary>
    /// Normal-size text uses the same glyph rectangles as small text, only shifted one pixel down.
    /// It starts from a new small table and adds 1 to each entry's last field. For example, は comes
    /// out as {0, 0, 10, 11, 1}, while GetSmallCharacters still returns {0, 0, 10, 11, 0}. This
    /// works only because GetSmallCharacters builds new arrays on every call. If it returned shared
    /// arrays, the increment would show up in small text too and grow by one on each call.
    /// </summary>
    public override System.Collections.Generic.Dictionary<char, int[]> GetNormalCharacters() {
        // GetSmallCharacters hands back a dictionary no one else holds, so the loop below can edit
        // its arrays freely. A glyph added to or removed from the small table joins or leaves
        // normal text too, with no change needed in this method.
        System.Collections.Generic.Dictionary<char, int[]> characters = GetSmallCharacters();
        // This changes the array each entry points to, not the dictionary itself. So it is allowed
        // during the foreach. Adding or removing keys inside this loop would make the enumerator
        // throw InvalidOperationException.
        foreach (System.Collections.Generic.KeyValuePair<char, int[]> entry in characters) {
            // Index 4 is the last field of each glyph. Index 0 to 3, the sheet rectangle, must
            // stay the same so normal text reads the same pixels as small text.
            entry.Value[4]++;
        }
        // Every entry now has 1 in its last field. The small table sets that field to 0 and the
        // loop adds exactly 1 to each entry once.
        return characters;
    }
    /// <summary>
    /// A fixed value for where the version text is drawn. It is set here and not calculated from
    /// the glyph tables, so changing glyph heights or rows does not move it.
    /// </summary>
    public override int GetVersionHeight() {
        // The value is a constant. No field or table is read, so every call returns the same
        // number.
        return 99;
    }
}
