/*
 * Memoises measured component sizes by type, so a size, or a failure recorded as null, is measured
 * only once.
 */
using System.Drawing;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp;

/// <summary>
/// Caches a nav-app kind's <see cref="INavAppComponentMeasurer"/> sizes.
/// </summary>
internal sealed class NavAppComponentSizeProvider
{
    private readonly INavAppComponentMeasurer _measurer;
    private readonly Dictionary<NavAppComponentType, SizeF?> _sizes = new();

    public NavAppComponentSizeProvider(INavAppComponentMeasurer measurer)
    {
        _measurer = measurer;
    }

    public SizeF? SizeOf(NavAppComponentType type)
    {
        if (_sizes.TryGetValue(type, out var cached))
            return cached;

        var measured = TryMeasure(type);
        _sizes[type] = measured;
        return measured;
    }

    /// <summary>
    /// Most exceptions become a cached null. An ArgumentOutOfRangeException propagates instead,
    /// nothing is cached, and the next call measures again.
    /// </summary>
    private SizeF? TryMeasure(NavAppComponentType type)
    {
        try
        {
            return _measurer.Measure(type);
        }
        catch (Exception ex) when (ex is not ArgumentOutOfRangeException)
        {
            return null;
        }
    }
}
