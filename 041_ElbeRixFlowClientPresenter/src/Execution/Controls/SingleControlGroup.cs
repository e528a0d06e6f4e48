/*
 * Wraps one selector as an IControlGroup: ControlSelectors yields just that selector, and
 * WantsRefresh always returns false.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls {
  public class SingleControlGroup : IControlGroup {
    public SingleControlGroup(IControlSelector selector) {
      Selector = selector;
    }

    private IControlSelector Selector { get; }

    public IEnumerable<IControlSelector> ControlSelectors() {
      yield return Selector;
    }

    public bool WantsRefresh() {
      return false;
    }
  }
}
