/*
 * Resolves an icon spec such as "truck-check" into SVG data from the FlowIcons library and builds
 * inline CSS for drawing it. The first dash-separated part names the main icon and the second an
 * optional small overlay. When the overlay exists in the library, the main icon switches to its
 * "-bg" variant and is shifted, while the overlay is drawn at half size and offset. Missing main
 * icons fall back to "default", and icons flagged for filling have their black fill and stroke
 * recoloured with the contrast colour from IColorHelper.
 */
using ElbeRix.Flow.Client.SharedWebComponents.Models;
using ElbeRix.Flow.Client.Web.Svgs;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

public class IconSvgHelper : IIconSvgHelper
{
    private readonly FlowIcons _library;
    private readonly IColorHelper _colorHelper;
    private const string FallbackIcon = "default";

    public IconSvgHelper(FlowIcons library, IColorHelper colorHelper)
    {
        _library = library;
        _colorHelper = colorHelper;
    }

    public IconSvgInformation GetIconMain(string icon, string color)
    {
        // Splitting "a-b-c" gives three parts, but only the first two are ever used; a blank icon
        // yields no parts, which leads to the fallback icon.
        var parts = string.IsNullOrWhiteSpace(icon) ? [] : icon.Split('-');
        // The overlay lookup here only decides the component: if "small-b" exists, the main icon
        // becomes MainBg so that the "-bg" artwork is requested.
        var mainComponent = GetSecondaryIcon(parts, color).IsSome() 
            ? IconComponent.MainBg 
            : IconComponent.Main;

        return new IconSvgInformation(GetMainIcon(parts, mainComponent, color), mainComponent);
    }

    public IMaybe<IconSvgInformation> GetIconSecondary(string icon, string color)
    {
        var parts = string.IsNullOrWhiteSpace(icon) ? [] : icon.Split('-');
        return GetSecondaryIcon(parts, color).Match(
            (data) => new IconSvgInformation(data, IconComponent.Secondary).ToSome(),
            Actually.No<IconSvgInformation>);
    }

    /// <summary>
    /// The stroke uses the same contrast colour that recolours the paths, and the transform offsets
    /// MainBg and Secondary so the two layers overlap.
    /// </summary>
    public IconSvgStyle GetStyle(IconComponent component, string color, int size = 64)
    {
        var adjustedColor = _colorHelper.GetContrastRgbColor(color);
        var transformStyle = GetTransformStyle(component);
        
        var style = $"fill: none; stroke: {adjustedColor}; height: {size}px; width: {size}px; {transformStyle}";
        
        return new IconSvgStyle(style);
    }

    private string GetTransformStyle(IconComponent component)
    {
        return component switch
        {
            IconComponent.MainBg => "transform: translate(-5%, -5%);",
            IconComponent.Secondary => "transform: translate(20%, 20%) scale(0.5);",
            _ => string.Empty
        };
    }

    /// <summary>
    /// For "a-b", Main gives "a", MainBg gives "a-bg" and Secondary gives "small-b".
    /// </summary>
    private IMaybe<string> IconName(string[] iconParts, IconComponent component)
    {
        IMaybe<string> iconName = IconNamePart(iconParts, component);
        
        // Determine if secondary icon.
        if (component == IconComponent.Secondary)
        {
            return iconName.Match(
                (iconName) => $"small-{iconName}".ToSome(),
                Actually.No<string>);
        }
        
        if (component == IconComponent.MainBg)
        {
            return iconName.Match(
                (iconName) => $"{iconName}-bg".ToSome(),
                Actually.No<string>);
        }

        return iconName;
    }

    private IMaybe<string> IconNamePart(string[] iconParts, IconComponent component)
    {
        var count = iconParts.Length;
        return component switch
        {
            IconComponent.Main when count > 0 => iconParts[0].ToSome(),
            IconComponent.MainBg when count > 0 => iconParts[0].ToSome(),
            IconComponent.Secondary when count > 1 => iconParts[1].ToSome(),
            _ => Actually.No<string>()
        };
    }

    private SvgIconData GetMainIcon(string[] iconParts, IconComponent component, string color)
    {
        // If "a-bg" is not in the library, the fallback is "default", not plain "a".
        return IconName(iconParts, component).Match(
            (icon) => !_library.Icons.ContainsKey(icon) 
                ? GetIconData(FallbackIcon, color) 
                : GetIconData(icon, color),
            () => GetIconData(FallbackIcon, color));
    }

    private IMaybe<SvgIconData> GetSecondaryIcon(string[] iconParts, string color)
    {
        // Unlike the main icon, an unknown overlay name gives None, so no overlay is drawn and the
        // main icon keeps its plain variant.
        return IconName(iconParts, IconComponent.Secondary).Match(
            (icon) => _library.Icons.ContainsKey(icon) 
                ? GetIconData(icon, color).ToSome()
                : Actually.No<SvgIconData>(),
            Actually.No<SvgIconData>);
    }

    /// <summary>
    /// Indexes the library without checking, so the name must exist; both callers check the name
    /// first and otherwise pass FallbackIcon.
    /// </summary>
    private SvgIconData GetIconData(string icon, string color)
    {
        var data = _library.Icons[icon];

        if (!data.HasFilledToReplace)
        {
            return data;
        }

        var adjustedColor = _colorHelper.GetContrastRgbColor(color);
        // Only the exact texts fill="black" and stroke="black" are replaced, and the result goes
        // into a new SvgIconData, so the library entry keeps its black paths.
        var paths = data.Paths
            .Replace("fill=\"black\"", $"fill=\"{adjustedColor}\"")
            .Replace("stroke=\"black\"", $"stroke=\"{adjustedColor}\"");
        
        return new SvgIconData()
        {
            ViewBox = data.ViewBox,
            Paths = paths
        };
    }

}
