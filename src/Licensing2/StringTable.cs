// Placeholder for the licensing engine's hidden strings. The encoded string data is not part of
// these sources and stays hidden: each lookup answers the number it was asked for, as decimal text.
namespace Licensing2.StringTable
{
    internal static class Messages
    {
        public static string GetString(int id)
        {
            return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
