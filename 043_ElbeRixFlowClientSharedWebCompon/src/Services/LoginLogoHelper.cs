/*
 * Supplies the login logo stored in FlowIcons under the fixed name "elberixflow_logo". GetLogo
 * indexes the library without checking, so it depends on HasLogo being true.
 */
using ElbeRix.Flow.Client.SharedWebComponents.Models;
using ElbeRix.Flow.Client.Web.Svgs;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

public class LoginLogoHelper(FlowIcons library) : ILoginLogoHelper
{
    private readonly FlowIcons _library = library;
    private const string LogoIconName = "elberixflow_logo";

    public bool HasLogo()
    {
        return _library.Icons.ContainsKey(LogoIconName);
    }

    public IconSvgInformation GetLogo()
    {
        return new IconSvgInformation(_library.Icons[LogoIconName], IconComponent.Main);
    }

    public IconSvgStyle GetStyle()
    {
        // Takes no colour or size: the width is fixed at 298px and the height follows the
        // container.
        return new IconSvgStyle($"fill: none; width: 298px; height: 100%; position: relative;");
    }
}
