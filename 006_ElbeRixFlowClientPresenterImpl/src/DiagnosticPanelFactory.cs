/*
 * Builds the diagnostic panel presenter only when the diagnostic setting is on. The presenter is
 * wired to the current job, the translated diagnostic strings, a pinned-path cache over client
 * state, the UI thread runner and the presenter action factory. CreatePresenter checks
 * CanCreatePresenter first and returns an empty value when it is false.
 */
using Client.Core;
using Client.Core.Execution;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;
using ElbeRix.Flow.Client.Presenter.Impl.Execution;
using ElbeRix.Flow.Client.Presenter.Impl.Execution.Diagnostic;
using ElbeRix.Flow.Client.Presenter.Settings;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class DiagnosticPanelFactory : IDiagnosticPanelFactory
{
  private readonly Job _job;
  private readonly ITranslatedStringsResolver _translatedStringsResolver;
  private readonly IClientStateReader _clientReader;
  private readonly IClientStateWriter _clientWriter;
  private readonly ISettingsStore _store;
  private readonly ISettingsKeyCollection _keys;
  private readonly IUIThreadRunner _uiThreadRunner;
  private readonly PresenterActionFactory _presenterActionFactory;

  public DiagnosticPanelFactory(Job job, ITranslatedStringsResolver translatedStringsResolver, IClientStateReader clientReader, IClientStateWriter clientWriter, ISettingsStore store, ISettingsKeyCollection keys, IUIThreadRunner uiThreadRunner, PresenterActionFactory presenterActionFactory)
  {
    _job = job;
    _translatedStringsResolver = translatedStringsResolver;
    _clientReader = clientReader;
    _clientWriter = clientWriter;
    _store = store;
    _keys = keys;
    _uiThreadRunner = uiThreadRunner;
    _presenterActionFactory = presenterActionFactory;
  }

  public IMaybe<DiagnosticPanelViewPresenter> CreatePresenter()
  {
    if (!CanCreatePresenter())
    {
      return Actually.No<DiagnosticPanelViewPresenter>();
    }

    // Each call creates a new bridge and PinnedPathCache, and the one bridge instance fills both
    // of the presenter's first two dependencies.
    var dependency = new DiagnosticPanelBridge(_job, _translatedStringsResolver.Resolve<IDiagnosticPanelStrings>(), new PinnedPathCache(_clientReader, _clientWriter), _uiThreadRunner, _presenterActionFactory);
    return Actually.Yes(new DiagnosticPanelViewPresenter(dependency, dependency, _uiThreadRunner, _presenterActionFactory));
  }

  public bool CanCreatePresenter()
  {
    // A missing setting counts as disabled.
    return _store.GetBool(_keys.DiagnosticEnabledKey).Otherwise(false);
  }
}
