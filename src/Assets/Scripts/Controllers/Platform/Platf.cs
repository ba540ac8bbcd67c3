/*
 * Lazily creates one platform instance on first access: WinEditorPlatform inside the editor,
 * AndroidPlatform otherwise.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.Platform
{
    public class Platf
    {
        private static AbstractPlatform _inst = null;
        public static AbstractPlatform Inst
        {
            get
            {
                if (_inst == null)
                {
                    if (Application.isEditor)
                        _inst = new WinEditorPlatform();
                    else
                        _inst = new AndroidPlatform();
                }
                return _inst;
            }
        }


        /// <summary>
        /// Returns null when the current platform is not a T, because the cast uses as.
        /// </summary>
        public static T InstSpecific<T>() where T : AbstractPlatform
        {
            return Inst as T;
        }
    }
}
