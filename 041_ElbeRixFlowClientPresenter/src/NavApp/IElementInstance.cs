/*
 * Minimal element contract: a NavApp element instance exposes only its identifier.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.NavApp;

public interface IElementInstance
{
    NavAppElementId Id { get; }
}
