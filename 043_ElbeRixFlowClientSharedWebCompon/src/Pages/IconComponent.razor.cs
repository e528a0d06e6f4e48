/*
 * Renders a workflow icon as one or two MudIcon elements: the main image always, and a secondary
 * image only when the helper returns one for the given icon and color. The helper supplies the SVG
 * view box and paths, and a style string computed from the image's component type, Color and Size.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.SharedWebComponents.Services;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages
{
    public class IconComponent : ComponentBase
    {
        [Inject]
        private IIconSvgHelper IconSvgHelper { get; set; }

        [Parameter]
        public string Icon { get; set; } = string.Empty;
        [Parameter]
        public string Color { get; set; } = string.Empty;
        [Parameter]
        public int Size { get; set; } = 64;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudIcon>(0);
            builder.AddComponentParameter(1, "ViewBox", IconSvgHelper.GetIconMain(Icon, Color).IconSvgData.ViewBox);
            builder.AddComponentParameter(2, "Icon", IconSvgHelper.GetIconMain(Icon, Color).IconSvgData.Paths);
            builder.AddComponentParameter(3, "Class", "workflowIconArea");
            // GetIconMain is called again here to get the component type, so the main icon is
            // resolved three times per render.
            builder.AddComponentParameter(4, "Style", IconSvgHelper.GetStyle(IconSvgHelper.GetIconMain(Icon, Color).ComponentType, Color, Size).Style);
            builder.CloseComponent();

            if (IconSvgHelper.GetIconSecondary(Icon, Color).TryGetValue(out var secondary))
            {
                // Sequence numbers 5 to 9 differ from the main icon's, so Blazor's diff can tell
                // whether this optional block was rendered.
                builder.OpenComponent<MudIcon>(5);
                builder.AddComponentParameter(6, "ViewBox", secondary.IconSvgData.ViewBox);
                builder.AddComponentParameter(7, "Icon", secondary.IconSvgData.Paths);
                builder.AddComponentParameter(8, "Class", "workflowIconArea");
                builder.AddComponentParameter(9, "Style", IconSvgHelper.GetStyle(secondary.ComponentType, Color, Size).Style);
                builder.CloseComponent();
            }
        }
    }
}
