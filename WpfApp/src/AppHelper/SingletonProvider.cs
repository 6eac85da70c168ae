namespace AppHelper
{
    /// <summary>The one instance of T, made on first use.</summary>
    public class SingletonProvider<T> where T : new()
    {
        private static readonly object sync = new object();
        private static T instance;

        public static T CreateInstance()
        {
            lock (sync)
            {
                if (instance == null)
                    instance = new T();
                return instance;
            }
        }
    }
}
