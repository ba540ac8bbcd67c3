namespace Assets.MeldeFen.Common.Utils
{
    /// <summary>
    /// A plain class made once, on first access.
    /// </summary>
    public class SimpleSingleton<T> where T : class, new()
    {
        private static T instance;

        public static T Instance
        {
            get { return instance ?? (instance = new T()); }
        }
    }
}
