/*
 * Presentation mode settings: an enabled flag, per-item hidden flags, an int array of carousel
 * pages, a page timeout and a carousel switch.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Settings
{
    public class PresentationModeModel
    {
        public bool Enabled { get; set; }
        public bool[] HiddenItems { get; set; }
        public int[] CarouselPages { get; set; }
        public int PageTimeout { get; set; }
        public bool PageCarouselEnabled { get; set; }
    }
}
