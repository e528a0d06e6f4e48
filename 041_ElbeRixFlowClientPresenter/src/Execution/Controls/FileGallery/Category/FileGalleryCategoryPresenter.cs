/*
 * Presents one collapsible category of the file gallery. Initialize fills the view with the group
 * name and collapsed state read from the querist. The group-click command opens or closes the
 * group through the mutator, then posts the new collapsed state to the view.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Category
{
    public class FileGalleryCategoryPresenter : ControlPresenter<IFileGalleryCategoryView>, IFileGalleryCategoryPresenter
    {
        private readonly IFileGalleryCategoryQuerist _querist;
        private readonly IFileGalleryCategoryMutator _mutator;

        public FileGalleryCategoryPresenter(IFileGalleryCategoryQuerist querist, IFileGalleryCategoryMutator mutator)
        {
            _querist = querist;
            _mutator = mutator;
            OnGroupClick = new ActionStartableCommand<bool>(GroupClick);
        }

        public IStartableCommand<bool> OnGroupClick { get; }
        
        public override void Initialize(IFileGalleryCategoryView view)
        {
            view.Initialize(_querist.GroupName(), _querist.Collapsed());
        }

        private void GroupClick(bool collapse)
        {
            // The argument is the requested new state, so true closes the group and false opens
            // it.
            if (collapse)
            {
                _mutator.Close();
            }
            else
            {
                _mutator.Open();
            }
            View.Post(v => v.UpdateCollapsed(collapse));
        }
    }
}
