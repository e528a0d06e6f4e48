/*
 * Presents a single file in the file gallery. Initialize gives the view the file's name, display
 * type, deletable and downloading flags, and whether annotation is offered. The viewer command
 * downloads the file if needed, opens its stream and hands it to the preview handler, showing an
 * error dialog on failure. The remove command delegates to the mutator. The edit command forwards
 * the file's identity, querist, mutator and extension type to an injected annotation action.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File
{
    public class FileGalleryFilePresenter : ControlPresenter<IFileGalleryFileView>, IFileGalleryFilePresenter
    {
        private readonly IFileGalleryFileQuerist _querist;
        private readonly IFileGalleryFileMutator _mutator;
        private readonly IFileProviderService _fileProviderService;
        private readonly IFilePreviewHandler _filePreviewHandler;
        private readonly IDialogViewer _dialogViewer;
        private readonly IFilePreviewStrings _previewStrings;
        private readonly System.Action<System.Guid, IFileGalleryFileQuerist, IFileGalleryFileMutator, FileExtensionType> _galleryAnnotationShowAction;
        private readonly AnnotationSupport _annotationSupport;

        public FileGalleryFilePresenter(IFileGalleryFileQuerist querist, IFileGalleryFileMutator mutator,
            IFileProviderService fileProviderService, IFilePreviewHandler filePreviewHandler,
            IDialogViewer dialogViewer, IFilePreviewStrings previewStrings,
            System.Action<System.Guid, IFileGalleryFileQuerist, IFileGalleryFileMutator, FileExtensionType>
                galleryAnnotationShowAction, AnnotationSupport annotationSupport)
        {
            _querist = querist;
            _mutator = mutator;
            _fileProviderService = fileProviderService;
            _filePreviewHandler = filePreviewHandler;
            _dialogViewer = dialogViewer;
            _previewStrings = previewStrings;
            _galleryAnnotationShowAction = galleryAnnotationShowAction;
            _annotationSupport = annotationSupport;
            OnRequestFileViewer = new UICommand(this.RequestFileViewer);
            OnRequestRemoveFile = new UICommand(this.RequestRemoveFile);
            OnRequestEdit = new ActionStartableCommand(this.RequestEdit);
        }

        public IUICommand OnRequestFileViewer { get; }
        public IUICommand OnRequestRemoveFile { get; }
        public IStartableCommand OnRequestEdit { get; }
        
        public override void Initialize(IFileGalleryFileView view)
        {
            FileGalleryFileType fileType = _fileProviderService.GetFileType(_querist.Extension());
            view.Initialize(_querist.Name(), fileType, _querist.IsDeletable(), _querist.IsDownloading(), CanAnnotateFile());
        }

        /// <summary>
        /// Annotation is offered only for deletable files whose extension type is enabled in the
        /// AnnotationSupport flags. For example, a deletable .docx file passes when the flags
        /// include Word and fails when they hold only Images and Pdfs. Any other extension type
        /// yields false.
        /// </summary>
        private bool CanAnnotateFile()
        {
            if (!_querist.IsDeletable())
            {
                return false;
            }

            switch (GetExtensionType())
            {
                case FileExtensionType.Image: return _annotationSupport.HasFlag(AnnotationSupport.Images);
                case FileExtensionType.Doc:
                case FileExtensionType.Docx: return _annotationSupport.HasFlag(AnnotationSupport.Word);
                case FileExtensionType.Pdf: return _annotationSupport.HasFlag(AnnotationSupport.Pdfs);
            }

            return false;
        }

        /// <summary>
        /// Pictures are recognised by the file provider service and reported as Image, and
        /// everything else uses the querist's own classification. This way CanAnnotateFile and
        /// RequestEdit see the same type.
        /// </summary>
        private FileExtensionType GetExtensionType()
        {
            if (_fileProviderService.GetFileType(_querist.Extension()) == FileGalleryFileType.Picture)
            {
                return FileExtensionType.Image;
            }

            return _querist.GetExtensionType();
        }
        
        private async Task RequestFileViewer()
        {
            try
            {
                // A file that is already downloading is not requested again.
                if (_querist.IsDownloading())
                {
                    return;
                }

                View.Post(v => v.UpdateIsDownloading(true));
                // The download is awaited before the stream is requested and passed to the preview
                // handler.
                await _mutator.EnsureDownloaded();
                System.IO.Stream fileStream = await _querist.FileStream();
                await _filePreviewHandler.PreviewFile(fileStream, _querist.Name(), _querist.Extension());
            }
            catch (System.Exception e)
            {
                // Any failure in download, stream or preview is shown as a message dialog titled
                // with the error-reading string and carrying the exception message.
                _dialogViewer.ShowMessageDialog(_previewStrings.ErrorReadingFile, e.Message.ToSome());
            }
            finally
            {
                View.Post(v => v.UpdateIsDownloading(false));
            }
        }

        private async Task RequestRemoveFile()
        {
            await _mutator.Remove();
        }

        private void RequestEdit()
        {
            _galleryAnnotationShowAction(_querist.FileIdentity(), _querist, _mutator, GetExtensionType());
        }
    }
}
