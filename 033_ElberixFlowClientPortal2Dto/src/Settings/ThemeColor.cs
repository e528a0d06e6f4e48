/*
 * Base color value that ExtendedColor and FontColor build on.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Settings;

public class ThemeColor
{
    public string Base { get; set; }

}
