// Stand-in for Syncfusion Blazor's input settings (see SyncfusionBlazor.cs): the kinds of text box
// and whether the placeholder shows as a label above the box.
namespace Syncfusion.Blazor.Inputs;

public enum InputType
{
    Text,
    Password
}

public enum FloatLabelType
{
    Never,
    Auto,
    Always
}
