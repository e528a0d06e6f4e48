using System.Threading.Tasks;
using Client.Glossary;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Client.Presenter.NavApp;

/// <summary>
/// Changes the state of a running NavApp; failures come back as a NavAppError rather than an
/// exception.
/// </summary>
public interface INavAppExecutionViewMutator
{
    /// <summary>
    /// The layout is evaluated for the given viewport size, so a resize needs a new evaluation.
    /// </summary>
    Task<Result<IElementInstance, NavAppError>> EvaluateLayoutElements(float viewportWidth, float viewportHeight);
    /// <summary>
    /// Asks for more content in the given scroll container.
    /// </summary>
    Task<Result<ScrollableExtensionOutcome, NavAppError>> RequestScrollableExtension(NavAppElementId scrollContainerId);

    /// <summary>
    /// Apply a toggle value coming from the view to the toggle element
    /// identified by <paramref name="elementId"/>.
    /// </summary>
    void SetToggleState(NavAppElementId elementId, bool value);
}
