/*
 * Android view for the file gallery's add-file button: it turns taps and dialog choices into
 * presenter commands and lets the presenter drive its state. Inject stores the presenter and
 * starts its initialize command. Initialize caches the strings and camera flag that both dialogs
 * read, so AddNewFile and PromptSizeDecision depend on it having run first. A tap opens a
 * camera-or-library question whose answers run the presenter's camera or file-selector commands.
 * PromptSizeDecision shows four resize labels and maps the chosen position back to a FileSizeMode
 * for the caller's callback.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using Google.Android.Material.Button;
using ElbeRix.Flow.Client.Android.MVP.Shared.Dialog;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Button;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Android.MVP.Execution.Controls.FileGallery.Button
{
    public class FileGalleryButtonView : ControlBase, IFileGalleryButtonView
    {
        /// <summary>
        /// Null until Inject runs; ControlPresenter returns it as is.
        /// </summary>
        private IFileGalleryButtonPresenter _presenter;
        private IFileGalleryStrings _strings;
        private bool _canUseCamera;
        private string[] _sizes;

        public FileGalleryButtonView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override IControlPresenter ControlPresenter => _presenter;

        public void Inject(IFileGalleryButtonPresenter presenter)
        {
            _presenter = presenter;
            _presenter.OnInitialize.Start();
        }

        public void Initialize(IFileGalleryStrings strings, bool canUseCamera, bool hasFiles, bool busy, bool allowAddMany, IReadOnlyList<string> allowedExtensions)
        {
            _strings = strings;
            // The order must match GetSize (0 small, 1 medium, 2 large, 3 actual size), so the
            // item dialog's selected position maps straight to a FileSizeMode.
            _sizes = new[] { _strings.ResizeSmall, _strings.ResizeMedium, _strings.ResizeLarge, _strings.ResizeActualSize};
            _canUseCamera = canUseCamera;
            // A busy control disables the button; UpdateProcess applies the same rule later.
            NewFileButton.Enabled = !busy;
            NewFileButton.SetOnClickListener(new ActionClickListener(AddNewFile));
            NewFileButton.Text = strings.AddFile;
            SetExtraButtonSpacing(hasFiles);
        }

        private void AddNewFile()
        {
            var dialogViewer = new DialogViewer(Context as AppCompatActivity);
            // When camera use is off, the camera label passed is empty; the camera answer runs
            // OnRequestCamera and the library answer runs OnRequestFileSelector.
            dialogViewer.ShowQuestionDialog(_strings.ChooseTitle, _strings.ChooseMessage, true,
            _canUseCamera ? _strings.ChooseCamera : string.Empty, _strings.ChooseLibrary,
                () => _presenter.OnRequestCamera.Run(),
                () => _presenter.OnRequestFileSelector.Run());
        }

        public void PromptSizeDecision(Action<FileSizeMode> mode)
        {
            var dialogViewer = new DialogViewer(Context as AppCompatActivity);
            // GetSize converts the selected position before it reaches the caller's callback, e.g.
            // picking the third label passes FileSizeMode.LARGE.
            dialogViewer.ShowItemQuestionDialog(_strings.ResizeTitle, true, _sizes, selected =>
            {
                mode(GetSize(selected));
            });
        }

        public void UpdateProcess(bool busy) => NewFileButton.Enabled = !busy;

        private void SetExtraButtonSpacing(bool extraSpacing)
        {
            var layoutParams = (ViewGroup.MarginLayoutParams)NewFileButton.LayoutParameters;
            // Sets a 4 dp top margin when the gallery already has files and none otherwise, by
            // editing the existing layout parameters object in place.
            layoutParams.TopMargin = extraSpacing ? this.DpToPx(4) : 0;
        }

        /// <summary>
        /// Covers only positions 0 to 3, the four entries of _sizes.
        /// </summary>
        private static FileSizeMode GetSize(int whichClicked) => whichClicked switch
        {
            0 => FileSizeMode.SMALL,
            1 => FileSizeMode.MEDIUM,
            2 => FileSizeMode.LARGE,
            3 => FileSizeMode.ORIGINAL
        };

        /// <summary>
        /// Looked up on each access rather than cached.
        /// </summary>
        private MaterialButton NewFileButton =>
            this.MaterialButton(Resource.Id.fileGalleryButtonAddFile);
    }
}
