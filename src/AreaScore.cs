/*
 * Serializable highscore entry naming one or two players, each with a character, and holding one
 * score.
 */
using System;
using UnityEngine;

[Serializable]
public struct AreaScore
{
    /// <summary>
    /// Single-player entry: the second name is set to an empty string and the second character to
    /// Character.None.
    /// </summary>
    public AreaScore(string inName, Character inCharacter, int inScore)
    {
        this.name1 = inName;
        this.name2 = "";
        this.character1 = inCharacter;
        this.character2 = Character.None;
        this.score = inScore;
    }

    /// <summary>
    /// Two-player entry, where both players share the one score.
    /// </summary>
    public AreaScore(string inName1, Character inCharacter1, string inName2, Character inCharacter2, int inScore)
    {
        this.name1 = inName1;
        this.name2 = inName2;
        this.character1 = inCharacter1;
        this.character2 = inCharacter2;
        this.score = inScore;
    }

    public string name1;

    public string name2;

    public Character character1;

    public Character character2;

    public int score;
}
