/*
 * Stands for one image in the selection by its index alone: reads go to the querist and selection
 * goes to the mutator. The item caches nothing, so each call shows the data as it is at that
 * moment.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection {

    public class ImageItem {

        private readonly IImageSelectionQuerist _querist;
        private readonly IImageSelectionMutator _mutator;
        private readonly int _index;

        public ImageItem(IImageSelectionQuerist querist,
                         IImageSelectionMutator mutator,
                         int index) {
            _querist = querist;
            _mutator = mutator;
            _index = index;
        }

        public string Title() {
            return _querist.TitleOfItem(_index);
        }

        public string Url() {
            return _querist.UrlOfItem(_index);
        }

        public bool IsSelected() {
            return _querist.IsItemSelected(_index);
        }

        public void SetSelected(bool selected) {
            _mutator.SetItemSelected(_index, selected);
        }
    }
}
