/*
 * Exposes one asynchronous Clear operation for the settings view.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Settings;

public interface ISettingsViewMutator {
    ValueTask Clear();
}
