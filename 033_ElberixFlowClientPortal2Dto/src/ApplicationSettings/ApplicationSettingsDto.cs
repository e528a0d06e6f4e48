/*
 * Holds two application flags: whether login is forced and whether single sign-on is enabled.
 */
namespace Elberix.Flow.Client.Portal2.Dto.ApplicationSettings;

public class ApplicationSettingsDto
{
    public bool ForceLogin { get; set; }
    public bool EnableSSO { get; set; }
}
