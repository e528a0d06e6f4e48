using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Elberix.Connector.Service.Core.Pages.Dialogs;

/// <summary>What a dialog shows; the opener may change Text while it is open.</summary>
public class GenericDialogModel
{
    public string Text { get; set; }
}

/// <summary>A Radzen dialog body showing its model's text.</summary>
public class GenericDialog : ComponentBase
{
    [Parameter]
    public GenericDialogModel DialogModel { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "p");
        builder.AddAttribute(1, "style", "white-space: pre-line");
        builder.AddContent(2, DialogModel?.Text);
        builder.CloseElement();
    }
}

/// <summary>A Radzen dialog body showing a busy bar under its model's text.</summary>
public class ProgressDialog : ComponentBase
{
    [Parameter]
    public Areas.FlowServer.Model.ProgressDialogModel DialogModel { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "p");
        builder.AddContent(1, DialogModel?.Text);
        builder.CloseElement();
        builder.OpenComponent<Radzen.Blazor.RadzenProgressBar>(2);
        builder.AddAttribute(3, "Value", 100d);
        builder.AddAttribute(4, "ShowValue", false);
        builder.AddAttribute(5, "Mode", Radzen.ProgressBarMode.Indeterminate);
        builder.CloseComponent();
    }
}
