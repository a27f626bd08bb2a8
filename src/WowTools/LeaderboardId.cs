namespace WowTools
{
    /// <summary>
    /// The leaderboards a level can post to.
    /// </summary>
    public enum LeaderboardId
    {
        None
    }
}
