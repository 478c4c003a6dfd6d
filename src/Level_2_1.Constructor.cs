/*
 * Gives Level_2_1 an empty public constructor, silencing missing-XML-comment warnings.
 */
#pragma warning disable 1591

public partial class Level_2_1 : LevelBase
{
    public Level_2_1()
    {
    }
}
