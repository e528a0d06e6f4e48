/*
 * Presents an image viewer. The view gets the querist's URI, a flag telling whether that URI is an
 * absolute http or https address, and the viewer strings. A command handles requests to open a
 * file: it reads the file at the given path and hands the stream to the preview handler.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageViewer {

    public class ImageViewerPresenter : ControlPresenter<IImageViewerView>,
            IImageViewerPresenter {

        private readonly IImageViewerQuerist _querist;
        private readonly IFilePreviewHandler _filePreviewHandler;
        private readonly IFileReader _fileReader;
        private readonly IImageViewerStrings _strings;

        public ImageViewerPresenter(IImageViewerQuerist querist,
                                    IFilePreviewHandler filePreviewHandler,
                                    IFileReader fileReader,
                                    IImageViewerStrings strings) {
            _querist = querist;
            _filePreviewHandler = filePreviewHandler;
            _fileReader = fileReader;
            _strings = strings;
            OnRequestFileViewer = new UICommand<string>(RequestFileViewer);
        }

        public UICommand<string> OnRequestFileViewer { get; }

        public override void Initialize(IImageViewerView view) {
            view.Initialize(_querist.Uri(), HasValidUri(), _strings);
        }

        /// <summary>
        /// A relative string fails TryCreate with UriKind.Absolute; an absolute URI passes only
        /// when its scheme is http or https, so an ftp URI also yields false.
        /// </summary>
        private bool HasValidUri() {
            return Uri.TryCreate(_querist.Uri(), UriKind.Absolute, out Uri result)
                && (result.Scheme == Uri.UriSchemeHttp
                    || result.Scheme == Uri.UriSchemeHttps);
        }

        private async Task RequestFileViewer(string path) {
            // The stream is disposed only after the preview task completes, so the handler can
            // read it during the await. The name drops the path's folders and extension, and the
            // extension passed is always .jpeg.
            using (Stream fileStream = _fileReader.ReadFile(path)) {
                await _filePreviewHandler.PreviewFile(fileStream, Path.GetFileNameWithoutExtension(path), ".jpeg");
            }
        }
    }
}
