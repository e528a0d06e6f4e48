/*
 * Reports whether a login logo exists and supplies its SVG information and style.
 */
using ElbeRix.Flow.Client.SharedWebComponents.Models;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services
{
    public interface ILoginLogoHelper
    {
        bool HasLogo();

        IconSvgInformation GetLogo();

        IconSvgStyle GetStyle();
    }
}
