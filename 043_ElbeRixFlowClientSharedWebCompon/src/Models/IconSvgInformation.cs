/*
 * Pairs SVG icon data with the component type that shows it.
 */
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Flow.Client.Web.Svgs;

namespace ElbeRix.Flow.Client.SharedWebComponents.Models;

public record IconSvgInformation(SvgIconData IconSvgData, IconComponent ComponentType);
