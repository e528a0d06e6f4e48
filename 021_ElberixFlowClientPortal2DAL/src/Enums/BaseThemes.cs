/*
 * Holds three base theme names as static readonly strings, and the third contains spaces.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Enums
{
	public static class BaseThemes
	{
        public static readonly string Elberix = "Elberix";
        public static readonly string Dark = "Dark";
        public static readonly string ElberixRoyalBlue = "Elberix Royal Blue";
    }
}
