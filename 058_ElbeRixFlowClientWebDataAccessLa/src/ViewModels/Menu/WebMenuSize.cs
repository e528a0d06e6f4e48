/*
 * String names for three menu icon sizes, alongside integer limits of 4 and 40.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu
{
    public static class WebMenuSize
    {
        public const string SmallIcons = "small";
        public const string MediumIcons = "medium";
        public const string LargeIcons = "large";

        public const int SmallLimit = 4;

        public const int MediumLimit = 40;
    }
}
