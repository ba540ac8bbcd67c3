using Assets.MeldeFen.Common.Utils;

namespace Assets.TK2DEasyBinding.Core
{
    /// <summary>
    /// The binding library's name for a plain class made once, on first access.
    /// </summary>
    public class EasySingleton<T> : SimpleSingleton<T> where T : class, new()
    {
    }
}
