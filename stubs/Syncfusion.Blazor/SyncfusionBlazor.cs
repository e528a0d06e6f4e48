// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.*), which NuGet does not serve here. It holds
// only the components and members that the connector service pages (074, 078) use, and renders
// them as plain HTML: a grid is a table of its data with its columns, a chart an SVG line drawing,
// a dialog shows while visible, a toast lists its messages until their time runs out. No scripts,
// themes or animations. The licence call stays in stubs/Syncfusion.Licensing.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Syncfusion.Blazor.Popups;

namespace Syncfusion.Blazor;

public static class SyncfusionBlazorServiceCollectionExtensions
{
    /// <summary>Registers the dialog service that SfDialogProvider shows confirmations for.</summary>
    public static IServiceCollection AddSyncfusionBlazor(this IServiceCollection services)
    {
        services.TryAddScoped<SfDialogService>();
        services.TryAddSingleton<ISyncfusionStringLocalizer, Localization.SyncfusionStringLocalizer>();
        return services;
    }
}

public enum Theme
{
    Bootstrap4
}

/// <summary>A component that its child parts (columns, settings, items) register with.</summary>
internal interface IPartHost
{
    void Add(object part);

    void Remove(object part);
}

/// <summary>Reads a named property of a data item, the way fields are given by name.</summary>
internal static class FieldReader
{
    public static object Read(object item, string field) =>
        item == null || string.IsNullOrEmpty(field) ? item : item.GetType().GetProperty(field)?.GetValue(item);
}
