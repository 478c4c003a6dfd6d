namespace Hurt
{
    /// <summary>
    /// Who caused a hurt. Players are cast from their player number (1 and 2), and values from
    /// hostile on (3 and up) are not players.
    /// </summary>
    public enum Source
    {
        undefined = 0,
        player1 = 1,
        player2 = 2,
        hostile = 3,
        enemy2 = 4
    }

    /// <summary>
    /// Who a hurt may damage: everyone, only the players, or only the other objects.
    /// </summary>
    public enum Target
    {
        everyone,
        players,
        nonPlayers
    }
}
