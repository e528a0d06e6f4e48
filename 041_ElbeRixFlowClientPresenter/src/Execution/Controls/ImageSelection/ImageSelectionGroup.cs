/*
 * Builds the fixed list of controls for an image selection: an optional prompt header, a no-data
 * indicator when there are no items, and one row selector for each pair of items. The caller's
 * mutator is wrapped so that selection changes publish the changed item's index on a shared
 * receiver. Each row presenter listens only for the indexes of its own two items. The list is
 * built once in the constructor, and ControlSelectors returns it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Header;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Row;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection {

    public class ImageSelectionGroup : IControlGroup {

        private readonly IReadOnlyList<IControlSelector> _selectors;

        public static ImageSelectionGroup Create(IImageSelectionQuerist querist,
                                                 IImageSelectionMutator mutator,
                                                 IControlPresenterFactory presenterFactory,
                                                 IControlCompletedListener controlCompletedListener) {
            return new ImageSelectionGroup(querist,
                                           mutator,
                                           presenterFactory,
                                           controlCompletedListener);
        }

        private ImageSelectionGroup(IImageSelectionQuerist querist,
                                    IImageSelectionMutator mutator,
                                    IControlPresenterFactory presenterFactory,
                                    IControlCompletedListener controlCompletedListener) {
            Receiver<int> selectnessChangedReceiver = new Receiver<int>();
            // Reassigning the parameter gives every row bridge below the wrapped mutator rather
            // than the raw one, so changes made through rows reach the receiver.
            mutator = new ObservableImageSelectionMutator(mutator,
                                                          selectnessChangedReceiver,
                                                          () => Enumerable.Range(0, querist.NumberOfItems()).Where(querist.IsItemSelected),
                                                          !querist.Multiselect(),
                                                          () => {
                                                              // Reads the selector list, which is assigned only at
                                                              // the end of this constructor. It reports completion
                                                              // only when the last selector is a row, so with zero
                                                              // items nothing is reported.
                                                              if ((ControlSelectors().Last() as ImageSelectionRowSelector) is ImageSelectionRowSelector presenter) {
                                                                  controlCompletedListener.ControlCompleted(presenter.Presenter);
                                                              }
                                                          });
            List<IControlSelector> selectors = new List<IControlSelector>();
            // The header is added only for a prompt that is neither null nor empty.
            if (!String.IsNullOrEmpty(querist.Prompt())) {
                selectors.Add(new ImageSelectionHeaderSelector(presenterFactory.CreateImageSelectionHeaderPresenter(new ImageSelectionHeaderBridge(querist))));
            }
            // With zero items the range below is empty, so the indicator stands in for the rows.
            if (querist.NumberOfItems() == 0) {
                selectors.Add(new GenericNoDataIndicatorSelector(presenterFactory.CreateNoDataIndicatorPresenter()));
            }
            // Each chunk gives its first index as the left item, and the row bridge adds 1 for the
            // right one. With 5 items the rows start at 0, 2 and 4, and the last row has no right
            // item.
            IEnumerable<ImageSelectionRowSelector> rowSelectors = Enumerable.Range(0, querist.NumberOfItems())
                                                         .Split(2)
                                                         .Select(indexes => CreateRowSelector(querist,
                                                                                              mutator,
                                                                                              presenterFactory,
                                                                                              indexes.First(),
                                                                                              selectnessChangedReceiver));
            selectors.AddRange(rowSelectors);
            _selectors = selectors;
        }

        private ImageSelectionRowSelector CreateRowSelector(IImageSelectionQuerist querist,
                                                                   IImageSelectionMutator mutator,
                                                                   IControlPresenterFactory presenterFactory,
                                                                   int leftIndex,
                                                                   ISubscribable<int> selectnessChanged) {
            ImageSelectionRowBridge rowBridge = new ImageSelectionRowBridge(querist, mutator, leftIndex);
            // Both signals come from the shared receiver and drop the index: for leftIndex 2, the
            // left one fires only on 2 and the right one only on 3.
            return new ImageSelectionRowSelector(presenterFactory.CreateImageSelectionRowPresenter(rowBridge,
                                                                                                         selectnessChanged.Where(index => index == leftIndex).SelectNothing(),
                                                                                                         selectnessChanged.Where(index => index == (leftIndex + 1)).SelectNothing()));
        }

        public IEnumerable<IControlSelector> ControlSelectors() {
            return _selectors;
        }

        /// <summary>
        /// The selector list never changes after construction, so no refresh is asked for.
        /// </summary>
        public bool WantsRefresh() {
            return false;
        }
    }
}
