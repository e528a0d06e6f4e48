/*
 * Renders one inbox entry as a MudBlazor list item, built by hand in a render tree rather than
 * from markup. BuildRenderTree emits the list item and hands its body to BuildItemContent, which
 * lays out three columns: a coloured icon, the title and description, and an optional paused label
 * with starred and important markers. A mouse click and the Enter key both end in the OnClick
 * delegate. The text column's width is computed from the same IsPaused, IsStarred and IsImportant
 * flags that decide which right-hand elements appear, so the two must change together.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Flow.Client.Presenter.ViewModels;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Home.Components;

public class InboxListItem : ComponentBase
{
    private const string StarredIconPath = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M13.35 20.13c-.76.69-1.93.69-2.69-.01l-.11-.1C5.3 15.27 1.87 12.16 2 8.28c.06-1.7.93-3.33 2.34-4.29 2.64-1.8 5.9-.96 7.66 1.1 1.76-2.06 5.02-2.91 7.66-1.1 1.41.96 2.28 2.59 2.34 4.29.14 3.88-3.3 6.99-8.55 11.76l-.1.09z\"/>";

    private const string ImportantIconPath = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M14 6l-.72-1.45c-.17-.34-.52-.55-.9-.55H6c-.55 0-1 .45-1 1v15c0 .55.45 1 1 1s1-.45 1-1v-6h5l.72 1.45c.17.34.52.55.89.55H19c.55 0 1-.45 1-1V7c0-.55-.45-1-1-1h-5zm4 8h-4l-1-2H7V6h5l1 2h5v6z\"/>";

    /// <summary>
    /// A plain Action supplied by the parent; the click path wraps it and the keyboard path calls
    /// it directly, so a parent must always set it.
    /// </summary>
    [Parameter] public Action OnClick { get; set; } = null!;
    [Parameter]
    public int Amount { get; set; }

    [Parameter]
    public bool IsPaused { get; set; }

    [Parameter]
    public bool IsStarred { get; set; }

    [Parameter]
    public bool IsImportant { get; set; }

    [Inject]
    private IHomeViewStrings HomeViewStrings { get; set; } = null!;
    [Inject]
    private IIconSvgHelper IconSvgHelper { get; set; } = null!;

    [Parameter]
    public string Icon { get; set; } = string.Empty;

    [Parameter]
    public string Color { get; set; } = string.Empty;

    [Parameter]
    public string Title { get; set; } = string.Empty;

    [Parameter]
    public string Description { get; set; } = string.Empty;

    /// <summary>
    /// Becomes the list item's id, so each rendered item can be told apart.
    /// </summary>
    [Parameter][EditorRequired] public string IndexId { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudListItem<InboxItemViewModel>>(0);
        // Creating the callback with this as receiver makes the component re-render after the
        // click handler runs.
        builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
        builder.AddComponentParameter(2, "Class", "inboxMessage");
        builder.AddComponentParameter(3, "id", IndexId);
        // Key presses are routed to HandleInboxItemInteraction so that pressing Enter acts like a
        // click.
        builder.AddComponentParameter(4, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleInboxItemInteraction));
        // The method group is converted to a RenderFragment, so the item body is built lazily with
        // the list item's own builder.
        builder.AddAttribute(5, "ChildContent", (RenderFragment)BuildItemContent);
        builder.CloseComponent();
    }

    private void BuildItemContent(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals tied to each source position, not counters, so the
        // diffing stays stable even when the conditional blocks below are skipped.
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "workflowListItem");

        // Coloured icon on the left
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "workflowListInboxIconContainer");
        builder.OpenElement(10, "div");
        // The same Color string sets the square's background and is also passed to IconComponent.
        builder.AddAttribute(11, "style", GetListItemStyle(Color));
        builder.AddAttribute(12, "class", "workflowListItemIcon");
        builder.OpenComponent<IconComponent>(13);
        builder.AddComponentParameter(14, "Icon", Icon);
        builder.AddComponentParameter(15, "Color", Color);
        builder.AddComponentParameter(16, "Size", 38);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        // Adds literal whitespace text between sibling elements, which affects inline spacing
        // only.
        builder.AddMarkupContent(17, "\r\n        ");

        // Title and description
        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "inboxListItemTextContainer");
        // IsPaused is passed in, while the marker flags are read inside GetInboxListItemTextStyle,
        // so the text width shrinks to leave room for the right-hand column.
        builder.AddAttribute(20, "style", GetInboxListItemTextStyle(IsPaused));
        builder.OpenComponent<MudText>(21);
        builder.AddComponentParameter(22, "Class", "inboxListItemTitle");
        builder.AddComponentParameter(23, "Style", "font-weight: 500 !important;");
        builder.AddComponentParameter(24, "Typo", Typo.body1);
        // The lambda gets its own builder, so sequence 26 belongs to the title fragment rather
        // than to this outer tree.
        builder.AddAttribute(25, "ChildContent", (RenderFragment)(title => title.AddContent(26, Title)));
        builder.CloseComponent();
        builder.AddMarkupContent(27, "\r\n            ");
        builder.OpenComponent<MudText>(28);
        builder.AddComponentParameter(29, "Class", "inboxListItemDescription");
        builder.AddComponentParameter(30, "Typo", Typo.body2);
        builder.AddAttribute(31, "ChildContent", (RenderFragment)(description => description.AddContent(32, Description)));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(33, "\r\n        ");

        // Paused label and starred/important markers on the right
        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "style", "margin-left: auto;");
        // The label text comes from the injected strings service rather than a literal.
        if (IsPaused)
        {
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "inboxMessageListItemPause");
            builder.OpenElement(38, "p");
            builder.AddAttribute(39, "class", "workflowCardItemPaused");
            builder.AddContent(40, HomeViewStrings.Paused);
            builder.CloseElement();
            builder.CloseElement();
        }

        // The wrapper is emitted only when at least one marker shows, which matches the extra 40px
        // reserved in the width calculation.
        if (IsStarred || IsImportant)
        {
            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "inboxMessageListItemIconContainer");
            if (IsStarred)
            {
                builder.OpenElement(43, "div");
                builder.AddAttribute(44, "class", "inboxMessageListItemIcon");
                builder.OpenComponent<MudIcon>(45);
                builder.AddComponentParameter(46, "Icon", StarredIconPath);
                builder.AddComponentParameter(47, "Size", Size.Small);
                builder.AddComponentParameter(48, "Style", "margin: 1px; font-size: 18px");
                builder.AddComponentParameter(49, "Color", MudBlazor.Color.Inherit);
                builder.CloseComponent();
                builder.CloseElement();
            }

            if (IsImportant)
            {
                builder.OpenElement(50, "div");
                builder.AddAttribute(51, "style", "height: 20px; color: #616161");
                builder.OpenComponent<MudIcon>(52);
                builder.AddComponentParameter(53, "Icon", ImportantIconPath);
                builder.AddComponentParameter(54, "Size", Size.Small);
                builder.AddComponentParameter(55, "Style", "margin: 1px;");
                builder.AddComponentParameter(56, "Color", MudBlazor.Color.Inherit);
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        // These two closes end the right-hand column and the outer workflowListItem div opened at
        // the top.
        builder.CloseElement();
        builder.CloseElement();
    }

    private string GetCardStyle(string color)
    {
        return $"background-color: {color};";
    }

    private string GetListItemStyle(string color)
    {
        return $"background-color: {color}";
    }

    private string GetInboxListItemTextStyle(bool isPaused)
    {
        // The width starts at 100% minus 60px, and 90px more is subtracted when paused and 40px
        // more when any marker shows. For example, paused and starred gives "width: calc(100% -
        // 40px - 20px - 90px - 40px);". When a flag is off, the result keeps an empty gap, which
        // CSS accepts as whitespace.
        return $"width: calc(100% - 40px - 20px {(isPaused ? "- 90px" : "")} {((IsStarred || IsImportant) ? "- 40px" : "")});";
    }

    private bool _hasFocused = false;

    private string GetFocusedStyle()
    {
        if (!_hasFocused)
        {
            return "width: 100%; padding: 0; border-radius: 0;";
        }

        return "width: 100%; padding: 0; border-radius: 0;";
    }

    private void HandleInboxItemInteraction(KeyboardEventArgs args)
    {
        // Ignore repeated events while the key stays pressed, so the item opens once per press
        if (args.Repeat)
        {
            return;
        }

        // The comparison is exact, so only the "Enter" key value triggers OnClick and every other
        // key is ignored.
        if (args.Key == "Enter")
        {
            OnClick();
        }
    }
}
