#pragma warning disable CS1591

namespace Syncfusion.Blazor.ImageEditor
{
    using System;
    using System.Text.Json.Serialization;

    /// <summary>
    /// Defines the image format to save the image.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ImageEditorFileType
    {
        /// <summary>
        /// With JsonStringEnumConverter, these enums serialize by member name, for example "JPEG"
        /// rather than 1. Renaming a member changes the JSON text, while reordering members does
        /// not.
        /// </summary>
        PNG,
        JPEG,
        SVG,
    }

    /// <summary>
    /// Defines the type of shape in the ImageEditor.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ShapeType
    {
        Rectangle,
        Ellipse,
        Line,
        Arrow,
        Path,
        Text,
        FreehandDraw,
        Image,
    }

    /// <summary>
    /// Defines the finetune option of the ImageEditor.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ImageFinetuneOption
    {
        Brightness,
        Contrast,
        Hue,
        Saturation,
        Exposure,
        Opacity,
        Blur,
    }

    /// <summary>
    /// Defines the filter option of the ImageEditor.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ImageFilterOption
    {
        /// <summary>
        /// Default is the first member, so it is also the value of default(ImageFilterOption).
        /// </summary>
        Default,
        Chrome,
        Cold,
        Warm,
        Grayscale,
        Sepia,
        Invert,
    }

    /// <summary>
    /// Defines the frame type of the ImageEditor.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum FrameType
    {
        /// <summary>
        /// None is the zero value, so an unset FrameType means no frame.
        /// </summary>
        None,
        Mat,
        Bevel,
        Line,
        Inset,
        Hook,
    }

    /// <summary>
    /// Defines the history change action of the ImageEditor.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum HistoryChangedAction
    {
        Undo,
        Redo,
    }

    /// <summary>
    /// Defines the action recorded in the history of the ImageEditor.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum HistoryEntryAction
    {
        Cropped,
        ShapeInserted,
        ShapeCustomized,
        ShapeDeleted,
        FinetuneApplied,
        FilterApplied,
        ImageResized,
        FrameApplied,
    }

    /// <summary>
    /// Defines the direction in the ImageEditor.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ImageEditorDirection
    {
        Horizontal,
        Vertical
    }

    /// <summary>
    /// The type of zooming will perform in image editor component.
    /// </summary>
    [Flags]
    public enum ZoomTrigger
    {
        /// <summary>
        /// This enum is a bit flag set without a string converter, so it serializes as a number.
        /// Members combine with |: MouseWheel | Pinch is 3, and all four together are 15. New
        /// members must use the next unused power of two.
        /// </summary>
        MouseWheel = 1,

        Pinch = 2,

        Commands = 4,

        /// <summary>
        /// No zero member exists. A value of 0 therefore means no trigger is enabled, and it has no
        /// name of its own.
        /// </summary>
        Toolbar = 8,
    }

    /// <summary>
    /// Defines the ImageEditor Frame item line style.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum FrameLineStyle
    {
        Solid,

        Dashed,

        Dotted
    }

    /// <summary>
    /// Specifies the different style of arrow head as None, Arrow, SolidArrow, Circle, SolidCircle, Square, SolidSquare, Bar.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ImageEditorArrowHeadType
    {
        /// <summary>
        /// None is the zero value, so an unset arrow head type means no head is drawn.
        /// </summary>
        None,

        Arrow,

        SolidArrow,

        Circle,

        SolidCircle,

        Square,

        SolidSquare,

        Bar
    }

}
