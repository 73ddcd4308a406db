namespace Pulse.Core.Utilities
{
    /// <summary>
    /// Parses stored text, falling back to a default when the text is missing or not valid.
    /// </summary>
    public static class Conversion
    {
        public static int StringToInt(string value, int defaultValue)
        {
            return int.TryParse(value, out var result) ? result : defaultValue;
        }

        public static bool StringToBool(string value, bool defaultValue)
        {
            return bool.TryParse(value, out var result) ? result : defaultValue;
        }
    }
}
