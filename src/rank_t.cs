/// <summary>
/// Rank bounds.
/// </summary>
public static class rank_t
{
    /// <summary>
    /// Interstitial ads stay off up to this base rank, as the promotion popup does below rank 2.
    /// </summary>
    public const int ant_min = 1;
}
