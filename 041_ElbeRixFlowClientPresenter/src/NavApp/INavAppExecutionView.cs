/*
 * View callbacks for running a NavApp. The view is started with a title and banner color and
 * receives the root element. For each scroll container it hears whether content was extended, with
 * layout mutations and a new subtree, or exhausted. It can also be sent back or marked busy.
 */
using Client.Glossary;
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.NavApp;

public interface INavAppExecutionView
{
    void Initialize();
    void Started(string title, ColorCode bannerColor);
    void TransitionToPreviousView();
    void OnRootElementReady(IElementInstance rootElement);
    void OnScrollableContentExtended(NavAppElementId scrollContainerId, IReadOnlyList<LayoutMutation> mutations, ScrollableContainerElementInstance newSubtree);
    void OnScrollableContentExhausted(NavAppElementId scrollContainerId);
    void SetBusyness(bool status);
}
