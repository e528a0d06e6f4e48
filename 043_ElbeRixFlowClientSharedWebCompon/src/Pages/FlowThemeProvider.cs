/*
 * Extends the MudBlazor theme provider. Besides the base theme CSS, it emits global scrollbar
 * styles sized from user preferences, a hover filter for chart series, and a popover provider.
 * OnInitialized fetches the preferences through the injected view injector before the first
 * render, and each BuildRenderTree reads them when it writes the scrollbar style block.
 */
using Microsoft.AspNetCore.Components;
using ElbeRix.Flow.Client.SharedWebComponents.Composition;
using System.Text;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Framework.Util;


namespace ElbeRix.Flow.Client.SharedWebComponents.Pages
{
    public class FlowThemeProvider : MudThemeProvider
    {
        [Inject]
        private IViewInjector ViewInjector { get; set; }
        /// <summary>
        /// Stays null until OnInitialized runs, and the scrollbar builder then falls back to 8
        /// pixels.
        /// </summary>
        IPreferences? _preferences = null;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Replaces the base render tree. The sequence numbers 0 to 5 are constants so the
            // Blazor diff can match each part between renders.
            __builder.AddContent(0, (Microsoft.AspNetCore.Components.MarkupString)(BuildFlowMudBlazorScrollbar()));
            __builder.AddMarkupContent(1, "\r\n\r\n");
            __builder.AddMarkupContent(2, "<style>\r\n    .mud-chart-serie:hover {\r\n        filter: url(#lighten);\r\n    }\r\n</style>\r\n\r\n");
            __builder.AddContent(3, (Microsoft.AspNetCore.Components.MarkupString)(base.BuildTheme()));
            __builder.AddMarkupContent(4, "\r\n\r\n");
            __builder.OpenComponent<MudBlazor.MudPopoverProvider>(5);
            __builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            _preferences = ViewInjector.GetPreferences();
        }

        private string BuildFlowMudBlazorScrollbar()
        {
            var sb = new StringBuilder();
            sb.AppendLine("<style>");
            // Width and height share one preference value. With ScrollBarSize 12, both become
            // 12px, and when no preferences object is available both are 8px.
            sb.AppendLine($"::-webkit-scrollbar {{ width: {_preferences?.ScrollBarSize ?? 8}px; height: {_preferences?.ScrollBarSize ?? 8}px;z-index: 1;}}");
            sb.AppendLine("::-webkit-scrollbar-track {background: transparent;}");
            sb.AppendLine("::-webkit-scrollbar-thumb {background: #c4c4c4;border-radius: 1px;}");
            sb.AppendLine("::-webkit-scrollbar-thumb:hover {background: #a6a6a6;}");
            // Different behaviour on Chrome,Edge and Firefox: apply styles for all browser that not support the non-standardized
            // ::webkit-scrollbar API
            sb.AppendLine("@supports (not selector(::-webkit-scrollbar)) {\r\n            html, body * {scrollbar-color: #c4c4c4 transparent;scrollbar-width: thin;}\r\n        }");
            sb.AppendLine("</style>");

            return sb.ToString();
        }
    }
}
