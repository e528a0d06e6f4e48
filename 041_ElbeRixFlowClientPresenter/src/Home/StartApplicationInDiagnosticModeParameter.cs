/*
 * Immutable record pairing a versioned app reference with its architecture type.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Home;

public record StartApplicationInDiagnosticModeParameter(
    AppVersionReference AppVersionReference,
    AppArchitectureType ArchitectureType);
