/// <summary>
/// Mode values compared with GameManager.gameMode, which holds Constant.GetGameMode().
/// </summary>
public static class GameMode
{
    /// <summary>
    /// Level mode is normal difficulty: only there does an enemy reaching the end still pay its
    /// price.
    /// </summary>
    public const int MOD_LEVEL = (int)GAME_MODE.NORMAL;
}
