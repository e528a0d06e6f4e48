/*
 * Three colour hex code strings, for the banner, the header and buttons.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels
{
    public class WebSharedTheme
    {
        public string ColorHexCodeBanner { get; set; }
        public string ColorHexCodeHeader { get; set; }
        public string ColorHexCodeButton { get; set; }
    }
}
