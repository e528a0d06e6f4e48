/*
 * Routes each scanner key event to an inner listener chosen from the current settings, and
 * rebuilds that listener when the configured mode or suffix changes. Both Reset and
 * ReceiveKeyEvent re-read the settings and compare them with the pair stored next to the current
 * listener. A new listener replaces the old one only when the pair differs, so any input the old
 * one had buffered is dropped.
 */
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Settings;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Scanning;

public sealed class SettingsAwareWedgeScannerListener : IWedgeScannerListener
{
    private readonly ISettings _settings;
    private readonly Func<string> _getSuffix;
    private readonly Func<DateTime> _clock;

    private ListenerState _state;

    public SettingsAwareWedgeScannerListener(ISettings settings, Func<string> getSuffix, Func<DateTime>? clock = null)
    {
        _settings = settings;
        _getSuffix = getSuffix;
        _clock = clock ?? (() => DateTime.Now);
        // Builds an initial listener so that _state is set before the first call.
        _state = CreateState(ReadConfiguration());
    }

    public void Reset()
    {
        GetCurrentListener().Reset();
    }

    public IMaybe<ScannedValue> ReceiveKeyEvent(char c)
    {
        return GetCurrentListener().ReceiveKeyEvent(c);
    }

    private IWedgeScannerListener GetCurrentListener()
    {
        var configuration = ReadConfiguration();
        var (previousMode, previousSuffix) = _state.Configuration;
        var (mode, suffix) = configuration;
        // Strings compare by value here, so an equal suffix returned as a new string instance
        // keeps the existing listener.
        if (previousMode != mode || previousSuffix != suffix) _state = CreateState(configuration);
        return _state.Listener;
    }

    private (ScannerWedgeListenerMode Mode, string? Suffix) ReadConfiguration()
    {
        var mode = (ScannerWedgeListenerMode)_settings.WedgeListenerMode;
        // The suffix is read only in PreSuffix mode. Other modes store null, so a suffix change in
        // those modes does not cause a rebuild.
        var suffix = mode == ScannerWedgeListenerMode.PreSuffix ? _getSuffix() : null;
        return (mode, suffix);
    }

    private ListenerState CreateState((ScannerWedgeListenerMode Mode, string? Suffix) configuration)
    {
        // char.Parse throws unless the suffix is exactly one character, so "ab" or "" fails here.
        // PreSuffix with a null suffix falls through to the composite listener.
        IWedgeScannerListener listener = configuration.Mode switch
        {
            ScannerWedgeListenerMode.PreSuffix when configuration.Suffix != null
                => new TimerPrefixSuffixWedgeScannerListener(_clock, 0.5, char.Parse(configuration.Suffix)),
            ScannerWedgeListenerMode.Enter
                => new SuffixScannerListener(_clock, 0.2, '\r'),
            _ => new CompositeWedgeScannerListener()
        };
        return new ListenerState(configuration, listener);
    }

    private sealed record ListenerState((ScannerWedgeListenerMode Mode, string? Suffix) Configuration, IWedgeScannerListener Listener);
}
