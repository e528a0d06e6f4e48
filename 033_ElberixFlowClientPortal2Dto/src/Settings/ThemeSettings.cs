/*
 * Names a theme and flags whether it is extended.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Settings;

public class ThemeSettings
{
    public string Name { get; set; }
    public bool IsExtended { get; set; }
}
