namespace UnityLibrary.Additions
{
    /// <summary>
    /// One instance per type, made on first access and kept for the process.
    /// </summary>
    public static class Singletone<T> where T : class, new()
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new T();
                }
                return instance;
            }
        }
    }
}
