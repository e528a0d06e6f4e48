using Client.Core.Execution;
using ElbeRix.Flow.Client.Presenter.NavApp;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp
{
    /// <summary>
    /// Service for evaluating / Flexbox evaluated the components for a given "screen"
    /// based on the given viewport.
    /// </summary>
    public interface INavAppLayoutEvaluator
    {
        /// <summary>
        /// Evaluates the full component tree of the given <see cref="NavAppElement"/>.
        /// </summary>
        /// <param name="rootElement">The root element of the component tree to evaluate.</param>
        /// <param name="viewport">The viewport to evaluate the layout for.</param>
        /// <returns>The evaluation result.</returns>
        ValueTask<NavAppEvaluationResult> EvaluateFull(NavAppElement rootElement, NavAppViewport viewport);

        /// <summary>
        /// Evaluates and computes the full layout for a specific scroll container's subtree.
        /// </summary>
        /// <param name="handle">The handle to the scroll container to extend.</param>
        /// <returns>The extension for the scrollable view.</returns>
        ValueTask<ScrollableExtension> ExtendScrollableSubtree(ScrollContainerHandle handle);
    }
}
