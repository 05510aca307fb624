// Placeholder for the library's hidden strings. The encoded string data is not part of these
// sources and stays hidden: each lookup answers the number it was asked for, as decimal text.
namespace StringResources
{
    internal static class Lookup
    {
        public static string GetString(int id)
        {
            return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
