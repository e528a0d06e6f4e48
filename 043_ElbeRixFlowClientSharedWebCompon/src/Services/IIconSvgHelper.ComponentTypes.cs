/*
 * Declares the icon helper contract in terms of workflow component types. It maps an icon name to
 * a component type, returns main and optional secondary SVG images by icon, color or type, and
 * computes a style from type, color, size and a text size that defaults to 16.
 */
using ElbeRix.Flow.Client.SharedWebComponents.Models;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services
{
    public interface IIconSvgHelper
    {
        RelevantStyle GetStyle(WorkflowComponentType componentType, string color, int size, int textSize = 16);
        IconSvgInformation GetIconMainImage(string? icon, string? primaryColor, WorkflowComponentType type);
        IconSvgData GetIconMainImage(WorkflowComponentType type);
        IMaybe<IconSvgInformation> GetIconSecondaryImage(string? icon, string? color, WorkflowComponentType type);
        IconSvgData GetIconSecondaryImage(WorkflowComponentType type);
        IconSvgInformation GetIconMain(string icon, string color);
        IMaybe<IconSvgInformation> GetIconSecondary(string icon, string color);
        WorkflowComponentType GetComponentType(string icon);
    }
}
