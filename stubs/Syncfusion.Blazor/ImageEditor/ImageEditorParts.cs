// Stand-in for the image editor's settings, templates and zoom event arguments (Syncfusion.Blazor.ImageEditor)
// that the editor's source copy (007) hands to its script; they carry no settings of their own.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.ImageEditor;

public class ImageEditorFinetuneSettings
{
}

public class ImageEditorZoomSettings
{
}

public class ImageEditorSelectionSettings
{
}

public class ImageEditorTemplates
{
    public RenderFragment QuickAccessToolbarTemplate { get; set; }
}

public class ZoomEventArgs
{
}

public class ZoomedEventArgs
{
}
