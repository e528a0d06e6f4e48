/*
 * Raises changes to a PreloadReference, with a flag marking deletions.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.MyData;

public interface IPreloadReferenceChangeListener
{
    event EventHandler<(PreloadReference PreloadReference, bool IsDeletion)> OnPreloadReferenceChanged;
}
