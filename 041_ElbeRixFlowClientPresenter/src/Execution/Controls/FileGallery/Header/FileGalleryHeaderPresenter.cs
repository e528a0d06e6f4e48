/*
 * Presents the gallery header: on Initialize it reads the title from the querist and hands it to
 * the view, with no further interaction.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Header
{
    public class FileGalleryHeaderPresenter : ControlPresenter<IFileGalleryHeaderView>, IFileGalleryHeaderPresenter
    {
        public FileGalleryHeaderPresenter(IFileGalleryHeaderQuerist querist)
        {
            Querist = querist;
        }

        public IFileGalleryHeaderQuerist Querist { get; }

        public override void Initialize(IFileGalleryHeaderView view)
        {
            view.Initialize(Querist.Title());
        }
    }
}
