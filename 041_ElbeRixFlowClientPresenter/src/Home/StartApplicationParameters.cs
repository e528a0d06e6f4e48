/*
 * Immutable record carrying an app id and architecture type for starting an app.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Home;

public record StartApplicationParameters(
    AppId AppId,
    AppArchitectureType ArchitectureType);
