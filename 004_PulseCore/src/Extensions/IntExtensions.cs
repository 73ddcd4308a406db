/*
 * Converts an int to enum T only when it matches a defined member; for example, an unmatched 99
 * yields defaultValue.
 */
namespace Pulse.Core.Extensions
{
    using System;

    public static class IntExtensions
    {
        public static T ToEnum<T>(this int intValue, T defaultValue = default(T)) 
            where T : struct
        {
            if (Enum.IsDefined(typeof(T), intValue))
            {
                return (T)Enum.ToObject(typeof(T), intValue);
            }

            return defaultValue;
        }
    }
}
