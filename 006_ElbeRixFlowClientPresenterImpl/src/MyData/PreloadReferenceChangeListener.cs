/*
 * Re-exposes the preload service's event that reports a changed or deleted preload reference.
 * Handlers are attached to and detached from the service directly, so this class keeps no
 * subscribers of its own.
 */
using Client.Core;
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.MyData;

namespace ElbeRix.Flow.Client.Presenter.Impl.MyData;

public class PreloadReferenceChangeListener : IPreloadReferenceChangeListener
{
    private readonly IPreloadService _preloadService;
    
    public PreloadReferenceChangeListener(IPreloadService preloadService)
    {
        _preloadService = preloadService;
    }
    
    public event EventHandler<(PreloadReference PreloadReference, bool IsDeletion)>? OnPreloadReferenceChanged
    {
        add => _preloadService.OnPreloadReferenceChanged += value;
        remove => _preloadService.OnPreloadReferenceChanged -= value;
    }
}
