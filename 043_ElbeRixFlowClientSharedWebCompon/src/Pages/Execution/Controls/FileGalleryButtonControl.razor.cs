/*
 * Renders a file drop area with a hidden-style file input, a prompt text and a browse label, and
 * passes any picked or dropped files to the view model's add command. The allowed extensions and
 * whether several files may be picked come from the view model. A private render gate keeps the
 * component from re-rendering, except after a view model change or a change of the drag highlight.
 * While a view model is registered, the component listens for its size-decision request and
 * answers it by opening a dialog with the requested size mode and the model's strings.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class FileGalleryButtonControl : BaseControl<FileGalleryButtonViewModel>
{
    [Inject] private IDialogService DialogService { get; set; } = null!;

    /// <summary>
    /// Base CSS classes of the drop area; the drag highlight appends classes to this string instead
    /// of replacing it.
    /// </summary>
    private const string DefaultDragClass = "relative rounded-lg border-2 border-dashed pa-4 mt-4 mud-width-full mud-height-full fileFileDropArea fileDropAreaContainer";

    /// <summary>
    /// Current classes for the drop area, switched between the base list and the highlighted list
    /// by the drag handlers.
    /// </summary>
    private string _dragClass = DefaultDragClass;
    /// <summary>
    /// Render gate read by ShouldRender; set to true wherever a visible change happens and set back
    /// to false after each render.
    /// </summary>
    private bool _shouldRender = true;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
 if(TryGetViewModel(out var model))
{
        __builder.OpenComponent<MudPaper>(0);
        __builder.AddComponentParameter(1, "onfocus", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.FocusEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.FocusEventArgs>(this, 
                      ControlFocused
        )));
        __builder.AddComponentParameter(2, "Outlined", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        __builder.AddComponentParameter(3, "Class", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(_dragClass));
        __builder.AddAttribute(4, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<InputFile>(5);
            __builder2.AddComponentParameter(6, "OnChange", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Forms.InputFileChangeEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.InputFileChangeEventArgs>(this, 
                          OnInputFileChanged
            )));
            __builder2.AddComponentParameter(7, "ondragenter", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.DragEventArgs>(this, 
                       SetDragClass
            ));
            __builder2.AddComponentParameter(8, "ondragleave", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.DragEventArgs>(this, 
                       ClearDragClass
            ));
            __builder2.AddComponentParameter(9, "ondragend", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.DragEventArgs>(this, 
                       ClearDragClass
            ));
            __builder2.AddComponentParameter(10, "multiple", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
                        model.AllowAddMany
            ));
            __builder2.AddComponentParameter(11, "accept", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                         CheckList(model)
            ));
            __builder2.AddComponentParameter(12, "class", "fileFileDropArea fileFileDropAreaInput");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(13, "\r\n\r\n        ");
            __builder2.OpenComponent<MudText>(14);
            __builder2.AddComponentParameter(15, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>((Typo.body1)));
            __builder2.AddAttribute(16, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddContent(17, 
             model.Strings.FileDropAreaText
                );
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(18, "\r\n        ");
            __builder2.OpenComponent<MudText>(19);
            __builder2.AddComponentParameter(20, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>((Typo.body1)));
            __builder2.AddComponentParameter(21, "Class", "fileDropAreaBrowse");
            __builder2.AddAttribute(22, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddContent(23, 
                                             model.Strings.Browse
                );
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
}
    }

    /// <summary>
    /// Closes the gate after each render, so a StateHasChanged call, such as the one that follows
    /// an event callback, only redraws when a handler or a view model change has reopened the gate
    /// first.
    /// </summary>
    protected override bool ShouldRender() => _shouldRender;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        _shouldRender = false;
        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Must stay a mirror of UnregisterEvents so the handler is not left attached to a view model
    /// after it is replaced.
    /// </summary>
    protected override void RegisterEvents(FileGalleryButtonViewModel model)
    {
        model.PromptedSizeDecision += OnPromptedResizeDecision;
    }

    /// <summary>
    /// Reopens the render gate so the new or changed view model gets drawn.
    /// </summary>
    protected override void ViewModelChanged(FileGalleryButtonViewModel model)
    {
        _shouldRender = true;
    }

    /// <summary>
    /// Builds the input's accept list. Example: ["pdf", ".png", "", null] gives ".pdf, .png",
    /// because null or empty entries are dropped and a missing leading dot is added.
    /// </summary>
    private string CheckList(FileGalleryButtonViewModel model)
    {
        return string.Join(", ", model.AllowedFileTypes
            .Where(x => !string.IsNullOrEmpty(x))
            .Select(x => x.StartsWith(".") ? x : $".{x}"));
    }

    protected override void UnregisterEvents(FileGalleryButtonViewModel model)
    {
        model.PromptedSizeDecision -= OnPromptedResizeDecision;
    }

    /// <summary>
    /// Answers the view model's request for a size decision by opening the size decision dialog;
    /// the event's sender is not used.
    /// </summary>
    private void OnPromptedResizeDecision(object? b, PromptSizeDecisionEventArgs e)
    {
        if (!TryGetViewModel(out var model))
        {
            return;
        }

        var options = new DialogOptions();

        var parameters = new DialogParameters
        {
            { "ResizeAction", e.SizeMode },
            { "Strings", model.Strings }
        };

        // The dialog is opened without awaiting it, and its result is not read here.
        DialogService.Show<Pages.Dialogs.SizeDecisionDialog>(
            title: model.Strings.ResizeTitle,
            parameters: parameters,
            options: options);
    }

    /// <summary>
    /// Turns the files chosen in the input into FileInputData items and passes them to the view
    /// model's add command.
    /// </summary>
    private void OnInputFileChanged(InputFileChangeEventArgs e)
    {
        // Focus is reported before the view model check, so choosing files reports focus even when
        // nothing gets added.
        ControlFocused();

        if (!TryGetViewModel(out var model))
        {
            return;
        }

        // Dropping files ends the drag, so the highlight is reset here; this also reopens the
        // render gate.
        ClearDragClass();

        // int.MaxValue lifts the default file count limit, above which GetMultipleFiles throws.
        // The Select is lazy, so the items are only built when AddFiles enumerates them. Example:
        // "photo.jpg" gives extension ".jpg" and name "photo", while "a.tar.gz" gives ".gz" and
        // "a.tar".
        var inputDatas = e.GetMultipleFiles(int.MaxValue).Select(f => new FileInputData()
        {
            FileExtension = Path.GetExtension(f.Name),
            FileName = Path.GetFileNameWithoutExtension(f.Name),
            FileDirectStream = new Func<Task<Stream>>(() => Task.FromResult(f.OpenReadStream(long.MaxValue))).ToSome()
        });

        model.AddFiles.Execute(inputDatas);
    }

    /// <summary>
    /// Highlights the drop area while files are dragged over it, and reopens the render gate so the
    /// new classes get drawn.
    /// </summary>
    private void SetDragClass()
    {
        _shouldRender = true;
        _dragClass = $"{DefaultDragClass} mud-border-primary fileDropDrag";
    }

    /// <summary>
    /// Restores the base classes when a drag leaves or ends, and after files are chosen.
    /// </summary>
    private void ClearDragClass()
    {
        _shouldRender = true;
        _dragClass = DefaultDragClass;
    }
}
