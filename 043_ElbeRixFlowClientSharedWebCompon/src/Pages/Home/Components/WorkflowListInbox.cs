/*
 * Renders one clickable inbox row as a Blazor component whose render tree is written by hand.
 * BuildRenderTree opens a MudListItem and passes RenderListItemContent as its child content. That
 * method then calls the icon, text and amount helpers in that order inside one wrapping div. The
 * Color parameter feeds the icon component and three inline style strings, so one value tints the
 * whole icon area. Sequence numbers run from 0 to 40 across all the helpers and must stay unique
 * and fixed.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using System.Diagnostics.CodeAnalysis;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Home.Components;

public class WorkflowListInbox : ComponentBase
{
    [Parameter]
    public Action? OnClick { get; set; }

    [Parameter]
    public int Amount { get; set; }
    
    [Parameter]
    public string Icon { get; set; } = string.Empty;

    [Parameter]
    public string Color { get; set; } = string.Empty;


    [Parameter]
    public string Title { get; set; } = string.Empty;

    [Parameter]
    public string Description { get; set; } = string.Empty;

    [Inject]
    private IIconSvgHelper _iconSvgHelper { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudListItem<string>>(0);
        // EventCallback.Factory.Create wraps the plain Action, with this component as receiver, so
        // the list item's mouse click calls it.
        builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
        // Casting the method group to RenderFragment lets the list item invoke it later with its
        // own builder when it renders its children.
        builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderListItemContent);
        builder.CloseComponent();
    }

    private void RenderListItemContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "workflowListInbox");

        RenderIconContainer(builder);
        // These whitespace markup frames only reproduce the spacing Razor would emit between
        // elements; they do not change layout logic.
        builder.AddMarkupContent(23, "\r\n        ");
        RenderTextContainer(builder);
        builder.AddMarkupContent(33, "\r\n        ");
        RenderAmountContainer(builder);

        builder.CloseElement();
    }

    private void RenderIconContainer(RenderTreeBuilder builder)
    {
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "workflowListInboxIconContainer");
        // The outer border is static markup and never receives the color; only the inner border,
        // icon and background layers are styled.
        builder.AddMarkupContent(7, "<div class=\"workflowListInboxIconOuterBorder\"></div>\r\n            ");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "workflowListInboxIconInnerBorder");
        builder.AddAttribute(10, "style", GetListInboxInnerBorderStyle(Color));
        builder.CloseElement();
        builder.AddMarkupContent(11, "\r\n            ");

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "workflowListInboxIcon");
        builder.AddAttribute(14, "style", GetListInboxStyle(Color));
        builder.OpenComponent<IconComponent>(15);
        builder.AddComponentParameter(16, "Icon", Icon);
        builder.AddComponentParameter(17, "Color", Color);
        // The icon size is fixed at 28 rather than exposed as a parameter.
        builder.AddComponentParameter(18, "Size", 28);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(19, "\r\n            ");

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "style", GetInboxBackgroundIconStyle(Color));
        builder.AddAttribute(22, "class", "workflowListInboxBackgroundIcon");
        builder.CloseElement();

        builder.CloseElement();
    }

    private void RenderTextContainer(RenderTreeBuilder builder)
    {
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "workflowListItemTextContainer");

        builder.OpenElement(26, "p");
        builder.AddAttribute(27, "class", "workflowListItemTitle");
        builder.AddContent(28, Title);
        builder.CloseElement();
        builder.AddMarkupContent(29, "\r\n            ");

        builder.OpenElement(30, "p");
        builder.AddAttribute(31, "class", "workflowListItemDescription");
        builder.AddContent(32, Description);
        builder.CloseElement();

        builder.CloseElement();
    }

    private void RenderAmountContainer(RenderTreeBuilder builder)
    {
        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "workflowListInboxAmountContainer");

        builder.OpenComponent<MudChip<int>>(36);
        builder.AddComponentParameter(37, "Class", "workflowCardInboxAmountMobile");
        // Ripple is passed as a nullable bool to match the type the chip parameter receives.
        builder.AddComponentParameter(38, "Ripple", (bool?)true);
        // The chip's content is a lambda that writes Amount as text, so a zero count still shows
        // "0".
        builder.AddAttribute(39, "ChildContent", (RenderFragment)(chipContent => chipContent.AddContent(40, Amount)));
        builder.CloseComponent();

        builder.CloseElement();
    }

    private string GetListInboxStyle(string color)
    {
        // For Color "#1e88e5" this yields "background-color: #1e88e5; border: 1px solid #1e88e5
        // !important", so the border matches the fill.
        return $"background-color: {color}; border: 1px solid {color} !important";
    }

    private string GetInboxBackgroundIconStyle(string color)
    {
        return $@"background-color: {color}";
    }

    private string GetListInboxInnerBorderStyle(string color)
    {
        // The leading space has no effect inside a style attribute.
        return $@" background-color: {color}";
    }
}
