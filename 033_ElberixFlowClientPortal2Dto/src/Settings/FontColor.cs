/*
 * Font color with Medium and Light shades on top of the inherited Base.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Settings;

public class FontColor : ThemeColor
{
    public string Medium { get; set; }
    public string Light { get; set; }
}
