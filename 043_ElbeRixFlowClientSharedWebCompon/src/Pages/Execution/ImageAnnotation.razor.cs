/*
 * Lets a user edit an image for an annotation step in a Syncfusion image editor with a reduced
 * toolbar. On initialization the component subscribes to the view model's OnStarted event, imports
 * a JavaScript module and only then calls Start. The Started handler streams the image to that
 * module, which returns a URL that the editor opens. The custom Save button sends file info to the
 * module and hands SaveCommand a delegate that reads the edited image back, while Cancel runs
 * CloseAction. Disposal unsubscribes and asks the module to remove the URL.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.ImageEditor;
using Syncfusion.Blazor.Navigations;
using System.ComponentModel.DataAnnotations;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution;

public class ImageAnnotation : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// The two entries with Ids are the custom buttons that ToolbarItemClicked matches on, and the
    /// entries with only a Name pick named editor tools; only what is listed here is passed as
    /// Toolbar.
    /// </summary>
    private readonly List<ImageEditorToolbarItemModel> _customToolBar = new()
    {
        {
            new ImageEditorToolbarItemModel()
            {
                TooltipText = "Cancel",
                Align = ItemAlign.Center,
                SuffixIcon = "e-icons e-close",
                Id = "FlowAnnotationCancel"
            }
        },
        {
            new ImageEditorToolbarItemModel
            {
                TooltipText = "Save",
                Align = ItemAlign.Center,
                SuffixIcon = "e-icons e-save",
                Id = "FlowAnnotationSave"
            }
        },
        { new ImageEditorToolbarItemModel { Name = "Zoom" } },
        { new ImageEditorToolbarItemModel { Name = "Crop" } },
        { new ImageEditorToolbarItemModel { Name = "Annotation" } },
        { new ImageEditorToolbarItemModel { Name = "Finetune" } },
        { new ImageEditorToolbarItemModel { Name = "Filter" } },
        { new ImageEditorToolbarItemModel { Name = "Frame" } },
        { new ImageEditorToolbarItemModel { Name = "Resize" } },
        { new ImageEditorToolbarItemModel { Name = "Confirm" } },
        { new ImageEditorToolbarItemModel { Name = "Reset" } }
    };

    [Inject]
    private IJSRuntime? Js { get; set; }

    [Parameter, Required] public Action? CloseAction { get; set; }

    [Parameter, Required] public AnnotationViewModel? ViewModel { get; set; }
    
    private IJSObjectReference? _module;
    private SfImageEditor? _imageEditor;
    private string? _url;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<SfImageEditor>(0);
        __builder.AddComponentParameter(1, "Height", "calc(100vh - var(--mud-appbar-height) - 32px)");
        __builder.AddComponentParameter(2, "Toolbar", _customToolBar);
        __builder.AddAttribute(3, "ChildContent", (RenderFragment)(editorBuilder =>
        {
            editorBuilder.OpenComponent<ImageEditorEvents>(4);
            editorBuilder.AddComponentParameter(5, "ToolbarItemClicked",
                EventCallback.Factory.Create<ClickEventArgs>(this, ToolbarItemClicked));
            editorBuilder.CloseComponent();
        }));
        // The editor instance is stored here and stays null until the editor has rendered, and
        // Started, SaveChanges and GetImageStream all read it.
        __builder.AddComponentReferenceCapture(6, component => _imageEditor = (SfImageEditor)component);
        __builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        ViewModel!.OnStarted += Started;
        _module = await Js!.InvokeAsync<IJSObjectReference>("import",
            "./_content/ElbeRix.Flow.Client.SharedWebComponents/ImageEditorModule.js");
        // Start is called only after the subscription and the module import, because the Started
        // handler needs both to be in place.
        ViewModel.Start();
    }

    private async void Started(object? sender, EventArgs eventArgs)
    {
        await using var stream = await ViewModel!.Value!.Invoke();
        // The JS get function receives the stream as a DotNetStreamReference and returns a URL
        // string, which is kept so that DisposeAsync can remove it.
        _url = await _module!.InvokeAsync<string>("get", new DotNetStreamReference(stream));
        await _imageEditor!.OpenAsync(_url);
        // Started is raised by the view model rather than by the component's lifecycle, so the
        // re-render is dispatched through InvokeAsync.
        await InvokeAsync(StateHasChanged);
    }

    private void ToolbarItemClicked(ClickEventArgs args)
    {
        // Only the two custom Ids are handled here, and clicks on any other toolbar item do
        // nothing in this method.
        if (args.Item.Id == "FlowAnnotationSave")
        {
            SaveChanges();
            return;
        }

        if (args.Item.Id == "FlowAnnotationCancel")
        {
            CloseAction!.Invoke();
        }
    }

    private async void SaveChanges()
    {
        // The editor's non-public dataId field is read by reflection. If the field is not found,
        // setFileInfo is skipped and saving still continues.
        var dataIdField = typeof(SfImageEditor).GetField("dataId",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        if (dataIdField != null)
        {
            var dataId = dataIdField.GetValue(_imageEditor) as string;
            await _module!.InvokeVoidAsync("setFileInfo", dataId, "image", "img");
        }

        // The method is passed itself rather than a stream, so the command decides when the edited
        // image is read.
        ViewModel!.SaveCommand.Execute(GetImageStream);
    }

    private async Task<Stream> GetImageStream()
    {
        var stream = await _imageEditor!.GetImageDataAsync();
        return new MemoryStream(stream);
    }

    public async ValueTask DisposeAsync()
    {
        ViewModel!.OnStarted -= Started;
        // _url is set only once Started has received it from the module, so remove is called only
        // for a URL that the module created.
        if (_url != null && _module != null)
        {
            await _module.InvokeVoidAsync("remove", _url);
        }

        _module?.DisposeAsync();
    }
}
