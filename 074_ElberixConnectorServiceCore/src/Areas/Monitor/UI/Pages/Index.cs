/*
 * Renders the monitor page, reachable at three routes, by building the render tree by hand. It
 * emits a heading and then a Radzen tab strip. The first tab hosts the QueueHistory component; the
 * other two tabs have a title and no content.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Elberix.Connector.Service.Core.Areas.Monitor.UI.Components;
using Radzen.Blazor;

namespace Elberix.Connector.Service.Core.Areas.Monitor.UI.Pages;

[Route("/areas/monitor/index")]
[Route("/areas/monitor")]
[Route("/monitor")]
public class Index : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<h1>Monitor</h1>\r\n\r\n");
        builder.OpenComponent<RadzenTabs>(1);
        builder.AddAttribute(2, "Tabs", (RenderFragment)(tabs =>
        {
            tabs.OpenComponent<RadzenTabsItem>(3);
            tabs.AddComponentParameter(4, "Text", "Queue history");
            tabs.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<QueueHistory>(6);
                content.CloseComponent();
            }));
            tabs.CloseComponent();
            tabs.AddMarkupContent(7, "\r\n        ");
            AddEmptyTab(tabs, 8, "Errors from remote system");
            tabs.AddMarkupContent(10, "\r\n        ");
            AddEmptyTab(tabs, 11, "Worker analytics");
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Takes two sequence numbers: sequence for the tab item and sequence + 1 for its Text. The
    /// caller must leave the next number free, so passing 8 uses 8 and 9, which is why the markup
    /// that follows starts at 10.
    /// </summary>
    private static void AddEmptyTab(RenderTreeBuilder tabs, int sequence, string text)
    {
        tabs.OpenComponent<RadzenTabsItem>(sequence);
        tabs.AddComponentParameter(sequence + 1, "Text", text);
        tabs.CloseComponent();
    }
}
