/*
 * Shows a full-screen signature pad in a MudBlazor dialog. It uses the SkiaSignature component
 * when the JS runtime is in-process and the CanvasSignature component otherwise. A
 * SignatureFullscreenViewModel, built from the presenter that ViewInjector finds for InstanceId,
 * drives the dialog through its OnStarted, OnClear and OnClose events, which restore, wipe or
 * close it. After the first render the dialog imports a JS module to hide page CSS, restores any
 * stored signature and registers as a key listener. DisposeAsync undoes all three. The _edited
 * flag records whether something was drawn, and it decides whether the top-right button closes or
 * saves.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature.Fullscreen;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.SharedWebComponents.Components;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Composition;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Framework.Extensions;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Dialogs;

public class SignatureDialog : ComponentBase, IAsyncDisposable, IKeyListener
{
  /// <summary>
  /// Empty until the first render imports the JS module. DisposeAsync resets the page CSS only when
  /// a module is present.
  /// </summary>
  private IMaybe<IJSObjectReference> _module = Actually.No<IJSObjectReference>();
    [Inject]
  private KeyEventService KeyEventService { get; set; }

  [CascadingParameter]
  private MudDialogInstance MudDialog { get; set; }

  [Parameter, EditorRequired]
  public SignatureInstanceId InstanceId { get; set; }


  /// <summary>
  /// Stays null when InstanceId is null or no presenter is found, so every use below is
  /// null-guarded and IsBusy reports busy.
  /// </summary>
  private SignatureFullscreenViewModel _vm;
  [Inject]
  private IDialogService DialogService { get; set; }

  [Inject]
  private IJSRuntime Js { get; set; }
  [Inject]
  private IViewInjector ViewInjector { get; set; }


  /// <summary>
  /// Only one of these two references is ever set: the one whose component was rendered for the
  /// current runtime.
  /// </summary>
  public CanvasSignature CanvasSignature { get; set; }
  public SkiaSignature SkiaSignature { get; set; }

   protected override void BuildRenderTree(RenderTreeBuilder builder)
   {
      builder.OpenComponent<MudBlazor.MudDialog>(0);
      builder.AddComponentParameter(1, "Class", "signatureDialogContainer");
      builder.AddAttribute(2, "DialogContent", (RenderFragment)(content =>
      {
         content.OpenComponent<MudOverlay>(3);
         // The spinner overlay covers the pad while IsBusy is true, which includes the case where
         // no view model exists.
         content.AddComponentParameter(4, "Visible", IsBusy);
         content.AddComponentParameter(5, "DarkBackground", true);
         content.AddComponentParameter(6, "Absolute", true);
         content.AddAttribute(7, "ChildContent", (RenderFragment)(overlay =>
         {
            overlay.OpenComponent<MudProgressCircular>(8);
            overlay.AddComponentParameter(9, "Color", Color.Primary);
            overlay.AddComponentParameter(10, "Indeterminate", true);
            overlay.CloseComponent();
         }));
         content.CloseComponent();

         content.OpenElement(12, "div");
         content.AddAttribute(13, "style", "display: flex; flex-direction: column");

         content.OpenElement(14, "div");
         content.AddAttribute(15, "style", "display: flex; justify-content: flex-end;");
         content.OpenElement(16, "div");

         content.OpenComponent<MudButton>(17);
         content.AddComponentParameter(18, "OnClick",
            EventCallback.Factory.Create<MouseEventArgs>(this, () => _vm?.ClearCommand.Execute(new DialogViewer(DialogService))));
         content.AddComponentParameter(19, "Style", "margin-right: 20px; margin-top: 2px");
         content.AddAttribute(20, "ChildContent", (RenderFragment)(button => button.AddContent(21, ClearString)));
         content.CloseComponent();

         content.OpenComponent<MudIconButton>(23);
         content.AddComponentParameter(24, "Size", Size.Medium);
         // With _edited true this button shows the save icon and saves. Otherwise it shows the
         // clear icon and just closes the dialog.
         content.AddComponentParameter(25, "Icon", SignatureDialogIcon());
         content.AddComponentParameter(26, "Edge", Edge.Start);
         content.AddComponentParameter(27, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseSignature));
         content.CloseComponent();

         content.CloseElement();
         content.CloseElement();

         // An in-process runtime gets the Skia pad, which reports only that an edit happened.
         // Otherwise the canvas pad reports its image as a string.
         if (Js is IJSInProcessRuntime)
         {
            content.OpenElement(28, "div");
            content.AddAttribute(29, "style", "display: flex;");
            content.OpenComponent<SkiaSignature>(30);
            content.AddComponentParameter(31, "OnEdit", EventCallback.Factory.Create(this, OnEdit));
            content.AddComponentReferenceCapture(32, value => SkiaSignature = (SkiaSignature)value);
            content.CloseComponent();
            content.CloseElement();
         }
         else
         {
            content.OpenElement(33, "div");
            content.AddAttribute(34, "style", "align-self: center");
            content.OpenComponent<CanvasSignature>(35);
            content.AddComponentParameter(36, "OnCanvasChanged", EventCallback.Factory.Create<string>(this, OnCanvasChanged));
            content.AddComponentReferenceCapture(37, value => CanvasSignature = (CanvasSignature)value);
            content.CloseComponent();
            content.CloseElement();
         }

         content.CloseElement();
      }));
      builder.CloseComponent();
   }

  protected override void OnInitialized()
  {
    base.OnInitialized();
    // When no presenter is found, _vm stays null and the dialog renders with the overlay still
    // visible.
    if (InstanceId != null && ViewInjector.GetSignaturePresenter(InstanceId).TryGetValue(out var presenter))
    {
      _vm = new SignatureFullscreenViewModel(presenter);
      // These handlers are detached again in DisposeAsync.
      _vm.OnStarted += Restore;
      _vm.OnClear += Clear;
      _vm.OnClose += Close;
    }
  }

  private bool _edited;
  /// <summary>
  /// When _edited is true this method does not close the dialog itself. Closing happens only
  /// through Close, when the view model raises OnClose.
  /// </summary>
  private void CloseSignature()
  {
    if (_edited)
    {
      if (Js is IJSInProcessRuntime)
      {
        if (SkiaSignature != null)
          _vm?.SaveCommand.Execute(new Func<Stream>(SkiaSignature.GetCanvasAsStream));
      }
      else if (_savedUrl != null)
      {
        // Conversion is deferred: the data URL is decoded only when SaveCommand invokes the
        // factory.
        _vm?.SaveCommand.Execute(new Func<Stream>(() => ConvertUrlFromBase64(_savedUrl)));
      }
    }
    else
    {
      MudDialog.Close();
    }
  }

   private void Close(object b, EventArgs args)
    {
      // Resets the flag so a later CloseSignature closes directly.
      _edited = false;
      // The view model raises this event, so the close is dispatched onto the component's renderer
      // context.
      InvokeAsync(() => MudDialog.Close());
   }

   private void Clear(object b, EventArgs args)
   {
      if (Js is IJSInProcessRuntime)
      {
         SkiaSignature?.ClearCanvas();
      }
      else
      {
         CanvasSignature?.ClearImage();
      }

      // A wiped pad has nothing to save, so the button reverts to its close icon after the
      // re-render.
      _edited = false;
      InvokeAsync(StateHasChanged);
   }

   private bool IsBusy
   {
      get { return (_vm == null || _vm.IsBusy); }
   }

   private string ClearString
   {
      get
      {
         if (_vm == null) return string.Empty;
         return _vm.ClearString;
      }
   }

   protected override async Task OnAfterRenderAsync(bool firstRender)
   {
      await base.OnAfterRenderAsync(firstRender);
      // Component references exist only after rendering, and this block must run once, so it waits
      // for the first render.
      if (firstRender && _vm != null)
      {
         _module = await Js.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/ShowBodyScroll.js");
         if (_module.TryGetValue(out var m))
         {
            await m.InvokeAsync<bool>("SetBodyCss", "webClientHtml", "hide");
            await m.InvokeAsync<bool>("SetBodyCss", "webClientBody", "hide");
         }

         // The canvas pad takes priority when both references happen to be set.
         if (_vm.Value.TryGetValue(out var sig))
         {
            if (CanvasSignature != null)
               await CanvasSignature.RestoreSignatureCanvasFromStreamAsync(sig);
            else if (SkiaSignature != null)
               await SkiaSignature.RestoreSignatureFromStreamAsync(sig);
         }

         // The returned id is kept so DisposeAsync can disconnect this listener.
         _connectionId = KeyEventService.Connect(this, 2);
      }
   }

   private string SignatureDialogIcon()
   {
      const string clear =
@"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12 19 6.41z""/>";

      const string save =
@"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm2 16H5V5h11.17L19 7.83V19zm-7-7c-1.66 0-3 1.34-3 3s1.34 3 3 3 3-1.34 3-3-1.34-3-3-3zM6 6h9v4H6z""/>";

      // For example, after OnEdit or a non-empty OnCanvasChanged, the icon is save; after Clear or
      // Close it returns to the clear icon.
      if (_edited) return save;
      return clear;
   }

   public ValueTask<bool> OnKeyDown(KeyboardEventArgs args, int id = -1)
   {
      // Auto-repeated key presses are ignored, but the method still reports true.
      if(args.Repeat) return new ValueTask<bool>(true);
      if (args.Key == "Escape")
      {
         MudDialog.Close();
         StateHasChanged();
      }

      return new ValueTask<bool>(true);
   }

   /// <summary>
   /// Handles OnStarted by reloading the view model's stored signature into whichever pad is
   /// active. It does nothing when no value is stored.
   /// </summary>
   private void Restore(object b, EventArgs __)
   {
      if (_vm == null) return;
      if (!_vm.Value.TryGetValue(out var sig)) return;

      if (Js is IJSInProcessRuntime)
      {
         SkiaSignature?.RestoreSignatureFromStreamAsync(sig);
      }
      else
      {
         CanvasSignature?.RestoreSignatureCanvasFromStreamAsync(sig);
      }
   }

   private Guid? _connectionId;
   private string _savedUrl;

   public async ValueTask DisposeAsync()
   {
      if (_connectionId.HasValue)
         KeyEventService.Disconnect(_connectionId.Value);
      if (_vm != null)
      {
         _vm.OnClear -= Clear;
         _vm.OnClose -= Close;
         _vm.OnStarted -= Restore;
      }

      // Puts the page CSS back to show and disposes the module. The field is then emptied so a
      // second dispose skips this block.
      if (_module.TryGetValue(out var m))
      {
         await m.InvokeAsync<bool>("SetBodyCss", "webClientHtml", "show");
         await m.InvokeAsync<bool>("SetBodyCss", "webClientBody", "show");
         await m.DisposeAsync();
         _module = Actually.No<IJSObjectReference>();
      }
   }

   /// <summary>
   /// For "data:image/png;base64,AAAA" the lazy type group stops at the first comma ("png;base64"),
   /// and the data group "AAAA" decodes to three bytes. The stream is rewound to position 0 for the
   /// reader.
   /// </summary>
   private static Stream ConvertUrlFromBase64(string url)
   {
      var match = System.Text.RegularExpressions.Regex.Match(url, @"data:image/(?<type>.+?),(?<data>.+)");
      var byteArray = Convert.FromBase64String(match.Groups["data"].Value);
      return new MemoryStream(byteArray) { Position = 0 };
   }

   private void OnCanvasChanged(string s)
   {
      // A null or empty string means the canvas is blank, so there is nothing to save.
      _edited = !string.IsNullOrEmpty(s);
      _savedUrl = s;
   }

   private void OnEdit()
   {
      // The Skia pad's image is read only at save time, through GetCanvasAsStream.
      _edited = true;
   }
}
