/// <summary>
/// Difficulty chosen in the menu and saved as an int in pref "game_mode"; 1 is normal.
/// </summary>
public enum GAME_MODE
{
    NORMAL = 1,
    IMPOSSIBLE
}
