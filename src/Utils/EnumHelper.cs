using System;
using System.Collections.Generic;
using System.Linq;

namespace PelriFen.Core.Utils
{
    public static class EnumHelper
    {
        /// <summary>
        /// All values of the enum in the order of their numbers.
        /// </summary>
        public static IEnumerable<T> GetEnumAsEnumarable<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
    }
}
