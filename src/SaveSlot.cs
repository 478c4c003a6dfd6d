/*
 * Serializable save-slot summary: id, completion, player characters, difficulty, area, level and
 * last play time.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveSlot
{
    public int id;
    public int completion;
    public Character player1Character;
    public Character player2Character;
    public int difficulty;
    public int area;
    public int level;
    public DateTime lastPlay;
}
