using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Elberix.Connector.Service.Core.Shared;

/// <summary>
/// The page frame: the navigation menu at the side, the signed-in user on top, the page, the
/// footer, the hosts of Radzen's dialogs and notifications, and the host of Syncfusion's dialogs.
/// </summary>
public class MainLayout : LayoutComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Radzen.Blazor.RadzenDialog>(0);
        builder.CloseComponent();
        builder.OpenComponent<Radzen.Blazor.RadzenNotification>(1);
        builder.CloseComponent();
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "sidebar");
        builder.OpenComponent<NavMenu>(4);
        builder.CloseComponent();
        builder.CloseElement();
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "main");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "top-row px-4");
        builder.OpenComponent<LoginDisplay>(9);
        builder.CloseComponent();
        builder.CloseElement();
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "content px-4");
        builder.AddContent(12, Body);
        builder.CloseElement();
        builder.OpenComponent<Footer>(13);
        builder.CloseComponent();
        builder.CloseElement();
        builder.OpenComponent<Syncfusion.Blazor.Popups.SfDialogProvider>(14);
        builder.CloseComponent();
    }
}
