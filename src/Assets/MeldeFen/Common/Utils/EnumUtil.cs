using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.MeldeFen.Common.Utils
{
    public static class EnumUtil
    {
        /// <summary>
        /// The values in declaration order.
        /// </summary>
        public static IEnumerable<T> GetValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
    }
}
