/*
 * Reads typed values from XML attributes, each falling back to a caller default when the attribute
 * is missing or its text will not parse. String and number attributes go to Conversion helpers,
 * while dates, enums and GUIDs use the framework TryParse methods.
 */
namespace Pulse.Core.Extensions
{
    using System;
    using System.Xml.Linq;
    using Pulse.Core.Utilities;

    public static class XElementExtensions
    {
        public static string GetStringAttribute(this XElement element, string attributeName, string defaultValue = "")
        {
            // The string cast of a missing attribute is null, so the default replaces it; an
            // attribute that is present but empty stays empty.
            return (string) element.Attribute(attributeName) ?? defaultValue;
        }

        public static int GetIntAttribute(this XElement element, string attributeName, int defaultValue = 0)
        {
            return Conversion.StringToInt((string)element.Attribute(attributeName), defaultValue);
        }

        public static bool GetBoolAttribute(this XElement element, string attributeName, bool defaultValue = false)
        {
            return Conversion.StringToBool((string)element.Attribute(attributeName), defaultValue);
        }

        public static DateTime? GetDateTimeAttribute(this XElement element, string attributeName, DateTime? defaultValue)
        {
            // A missing attribute gives a null string, which TryParse rejects, so the default is
            // returned; parsing follows the current culture.
            if (DateTime.TryParse((string) element.Attribute(attributeName), out DateTime value))
            {
                return value;
            }

            return defaultValue;
        }

        public static DateTime GetDateTimeAttribute(this XElement element, string attributeName, DateTime defaultValue)
        {
            if (DateTime.TryParse((string)element.Attribute(attributeName), out var value))
            {
                return value;
            }

            return defaultValue;
        }

 
        public static T GetEnumAttribute<T>(this XElement element, string attributeName, T defaultValue) where T : struct
        {
            // Matching ignores case, so "info" and "Info" give the same member, and Enum.TryParse
            // also accepts a numeric string.
            if (Enum.TryParse((string) element.Attribute(attributeName), true, out T result))
            {
                return result;
            }

            return defaultValue;
        }

        public static Guid GetGuidAttribute(this XElement element, string attributeName, Guid defaultValue)
        {
            if (Guid.TryParse((string) element.Attribute(attributeName), out Guid result))
            {
                return result;
            }

            return defaultValue;
        }
    }
}
