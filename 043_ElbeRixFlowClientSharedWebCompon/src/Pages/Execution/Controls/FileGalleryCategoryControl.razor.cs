/*
 * Renders a clickable, outlined header for one file gallery category that shows the category title
 * beside an icon. The icon reflects the model's Collapsed flag. A click reports focus and then
 * runs the model's collapse command, which is expected to change the flag. The header reads the
 * flag again on the next render to pick the icon. Without a view model nothing is rendered.
 */
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class FileGalleryCategoryControl : BaseControl<FileGalleryCategoryViewModel>
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
 if (TryGetViewModel(out var model))
{
        __builder.OpenComponent<MudPaper>(0);
        __builder.AddComponentParameter(1, "Outlined", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        __builder.AddComponentParameter(2, "Class", "fileGalleryFileContainer fileGalleryCategoryContainer");
        // The click handler captures the model used for this render, so the command runs on the
        // view model that was current when the header was drawn.
        __builder.AddComponentParameter(3, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => OnClick(model)));
        __builder.AddAttribute(4, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<MudText>(5);
            __builder2.AddComponentParameter(6, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>((Typo.h6)));
            __builder2.AddComponentParameter(7, "Style", "display: inline-block;");
            __builder2.AddAttribute(8, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddContent(9, 
                 model.Title
                );
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(10, "\r\n        ");
            __builder2.OpenComponent<MudIcon>(11);
            __builder2.AddComponentParameter(12, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                          FileCategoryIcon(model)
            ));
            __builder2.AddComponentParameter(13, "Class", "fileGalleryCategoryIcon");
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
}
    }

    /// <summary>
    /// Returns one SVG path string while the category is expanded and a different one while it is
    /// collapsed, for MudIcon to draw as the icon's markup.
    /// </summary>
    private string FileCategoryIcon(FileGalleryCategoryViewModel model)
    {
        return !model.Collapsed 
            ? "<path d=\"M8.12 14.71 12 10.83l3.88 3.88c.39.39 1.02.39 1.41 0 .39-.39.39-1.02 0-1.41L12.7 8.71c-.39-.39-1.02-.39-1.41 0L6.7 13.3c-.39.39-.39 1.02 0 1.41.39.38 1.03.39 1.42 0z\"/>"
            : "<path d=\"M8.12 9.29 12 13.17l3.88-3.88c.39-.39 1.02-.39 1.41 0 .39.39.39 1.02 0 1.41l-4.59 4.59c-.39.39-1.02.39-1.41 0L6.7 10.7c-.39-.39-.39-1.02 0-1.41.39-.38 1.03-.39 1.42 0z\"/>";
    }

    /// <summary>
    /// Focus is reported before the command runs, and the command receives no parameter.
    /// </summary>
    private void OnClick(FileGalleryCategoryViewModel model)
    {
        ControlFocused();
        model.CollapseCommand.Execute(null);
    }
}
