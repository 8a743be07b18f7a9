namespace ValviLix.UnityDatabase
{
    public static class IdGenerator
    {
        /// <summary>
        /// Invalid id. Set to -1.
        /// </summary>
        public const int INVALID_ID = -1;
    }
}
