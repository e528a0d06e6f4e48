/*
 * Plain data holder for an icon: two string properties and one boolean flag, with no behavior of
 * its own.
 */
namespace ElbeRix.Flow.Client.Web.Svgs {
    public class SvgIconData {
        public string ViewBox { get; set; }
        public string Paths { get; set; }
        public bool HasFilledToReplace { get; set; }
    }
}
