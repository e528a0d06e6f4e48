/*
 * Asks the user to pick one of four file sizes. The labels come from IResizeStrings, and each list
 * item maps to a FileSizeMode. Picking an item passes that mode to the caller's ResizeAction and
 * then closes the dialog with Ok(true). The Cancel action cancels the dialog without invoking
 * ResizeAction, so callers can tell the two outcomes apart from the dialog result.
 */
using System;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Dialogs;

public class SizeDecisionDialog : ComponentBase
{
  [CascadingParameter]
  private MudDialogInstance MudDialog { get; set; }

  [Parameter, EditorRequired]
  public Action<FileSizeMode> ResizeAction { get; set; }
  [Parameter]
  public IResizeStrings Strings { get; set; }

  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    builder.OpenComponent<MudBlazor.MudDialog>(0);
    // Focus starts on the first child, so keyboard users land on the list rather than on Cancel.
    builder.AddComponentParameter(1, "DefaultFocus", DefaultFocus.FirstChild);
    builder.AddAttribute(2, "DialogContent", (RenderFragment)(content =>
    {
      content.OpenComponent<MudList<string>>(3);
      content.AddComponentParameter(4, "ReadOnly", false);
      content.AddAttribute(5, "ChildContent", (RenderFragment)(list =>
      {
        list.OpenComponent<MudListItem<string>>(6);
        list.AddComponentParameter(7, "Text", Strings.ResizeActualSize);
        list.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ResizeOption(FileSizeMode.ActualSize)));
        list.CloseComponent();

        list.OpenComponent<MudListItem<string>>(10);
        list.AddComponentParameter(11, "Text", Strings.ResizeSmall);
        list.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ResizeOption(FileSizeMode.Small)));
        list.CloseComponent();

        list.OpenComponent<MudListItem<string>>(14);
        list.AddComponentParameter(15, "Text", Strings.ResizeMedium);
        list.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ResizeOption(FileSizeMode.Medium)));
        list.CloseComponent();

        list.OpenComponent<MudListItem<string>>(18);
        list.AddComponentParameter(19, "Text", Strings.ResizeLarge);
        list.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ResizeOption(FileSizeMode.Large)));
        list.CloseComponent();
      }));
      content.CloseComponent();
    }));
    builder.AddAttribute(21, "DialogActions", (RenderFragment)(actions =>
    {
      actions.OpenComponent<MudButton>(22);
      actions.AddComponentParameter(23, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Negative));
      actions.AddAttribute(24, "ChildContent", (RenderFragment)(button => button.AddContent(25, Strings.Cancel)));
      actions.CloseComponent();
    }));
    builder.CloseComponent();
  }

  /// <summary>
  /// Cancelling produces a canceled dialog result, and ResizeAction is never called.
  /// </summary>
  private void Negative() => MudDialog.Cancel();

  /// <summary>
  /// The callback runs before the dialog closes, so the chosen mode is applied before anyone
  /// awaiting the result sees Ok(true). A null ResizeAction is skipped, but the dialog still closes
  /// with Ok.
  /// </summary>
  private void ResizeOption(FileSizeMode mode)
  {
    ResizeAction?.Invoke(mode);
    MudDialog.Close(DialogResult.Ok(true));
  }
}
