public static class data_rank
{
    /// <summary>
    /// Named ranks.
    /// </summary>
    public static class Type
    {
        /// <summary>
        /// Web event quests start above this rank, as the event panel does (base_rank above 0).
        /// </summary>
        public const int ward = 0;
    }
}
