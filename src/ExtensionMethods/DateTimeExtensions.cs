/*
 * Converts a DateTime to whole seconds since the Unix epoch in UTC, truncating the fraction: 90.9
 * seconds gives 90.
 */
using System;

namespace PelriFen.Core.ExtensionMethods
{
    public static class DateTimeExtensions
    {
        public static int ToUnixTimestamp(this DateTime value)
        {
            return (int)Math.Truncate(value.ToUniversalTime().Subtract(new DateTime(1970,1,1,0,0,0)).TotalSeconds);
        }
    }
}
