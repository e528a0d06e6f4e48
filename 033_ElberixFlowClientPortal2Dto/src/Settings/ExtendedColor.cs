/*
 * Theme color with Light and Dark variants on top of the inherited Base.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Settings;

public class ExtendedColor : ThemeColor
{
    public string Light { get; set; }
    public string Dark { get; set; }
}
