/// <summary>
/// Client-side copy of a leaderboard row, as the server sends it.
/// </summary>
public class Game_Leaderboard_Client
{
    public uint score;
    public string userId;
    public string username;
    public string game;
}
