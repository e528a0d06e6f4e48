/*
 * Runs one workflow execution screen and turns hardware scanner input into values for barcode
 * fields on the current step. Key-up events either take a pasted clipboard value framed by ';' or
 * collect typed characters in barcodeBuilder between two Enter presses. Both paths end in
 * OnBarcodeScanned, which hands the value to a barcode handler inside the last child of
 * stepsLayout. Back, up and the menu items other than cancel all go through NavigateBack, which
 * uses the view model's step position to run cancel, run back or ask with a quit/pause dialog. An
 * activity result for RequestCode is passed to FileUpploadCallback, whose temporary file name
 * survives activity recreation through the saved-state bundle.
 */
using System;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using ElbeRix.Flow.Client.Android.Views.Execution.Controls;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.Core.ViewModels;

namespace ElbeRix.Flow.Client.Android.Views
{
    /// <summary>
    /// Orientation and screen-size changes are declared as handled, so rotating the device keeps
    /// this instance and any partly collected barcode instead of recreating the activity.
    /// </summary>
    [Activity(Theme = "@style/ElbeRixLightTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    [MvxViewFor(typeof(ExecutionViewModel))]
    public class ExecutionView : BaseActivity
    {
        private View toolbar;
        private StepsLinearLayout stepsLayout;

        /// <summary>
        /// Every use checks this for null, so while it is unset, activity results are ignored and
        /// no temporary file name is saved or restored.
        /// </summary>
        public IFileUpploadCallback FileUpploadCallback { get; set; }
        /// <summary>
        /// Bundle key under which the callback's temporary file name is written in
        /// OnSaveInstanceState and read back in OnCreate.
        /// </summary>
        readonly string TEMP_IMAGE_FILE_KEY = "tempFile";

        private string barcode;
        /// <summary>
        /// Created fresh by the Enter that opens a scan and appended to only while InBarcode is
        /// true, so it is never used before that first Enter.
        /// </summary>
        private StringBuilder barcodeBuilder;
        /// <summary>
        /// Delimiter around a pasted scan value: a pasted ";123;" splits into "", "123" and "", and
        /// element 1 ("123") is used.
        /// </summary>
        const char PreAndPostfixChar = ';';
        /// <summary>
        /// Only activity results with this request code reach FileUpploadCallback.
        /// </summary>
        const int RequestCode = 10001;

        private global::Android.Text.ClipboardManager clipboard;
        /// <summary>
        /// True between the Enter that opens a scan and the Enter or paste that closes it.
        /// </summary>
        public bool InBarcode = false;

        public new ExecutionViewModel ViewModel
        {
            get { return (ExecutionViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            OverridePendingTransition(Resource.Animation.fade_in, Resource.Animation.stay1sec);

            var ab = ActionBar;
            ab.SetDisplayShowHomeEnabled(false);
            ab.SetTitle(Resource.String.home_flow);
            ab.SetDisplayHomeAsUpEnabled(true);

            // The action bar title becomes the text "BACK", with a typeface span over its whole
            // length, shown beside the up arrow enabled above.
            var s = new SpannableString("BACK");
            var tf = new TypefaceSpan("fonts/samplefont.ttf");
            s.SetSpan(tf, 0, s.Length(), SpanTypes.ExclusiveExclusive);

            ab.TitleFormatted = s;

            // AdjustResize makes the window shrink above the soft keyboard instead of being
            // covered by it.
            Window.SetSoftInputMode(SoftInput.AdjustResize);

            clipboard = (global::Android.Text.ClipboardManager)GetSystemService(ClipboardService);
            // The clipboard is emptied on start so that text copied earlier is not taken as a scan
            // on the first Ctrl+V.
            clipboard.Text = string.Empty;

            // Restores the temporary file name saved by OnSaveInstanceState, but only into a
            // callback that is already set at this point.
            if (bundle != null)
                if (bundle.ContainsKey(TEMP_IMAGE_FILE_KEY))
                {
                    if (FileUpploadCallback != null)
                        FileUpploadCallback.TempFileName = bundle.GetString(TEMP_IMAGE_FILE_KEY);
                }

        }

        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            // GetUnicodeChar applies the event's meta state, so a shifted key gives its shifted
            // character.
            var keyValue = (char)e.GetUnicodeChar(e.MetaState);

            // Ctrl+V counts as a pasted scan only when the clipboard holds non-blank text
            // containing ';'. Other pastes fall through to the handling below.
            if (e.Action == KeyEventActions.Up && keyCode == Keycode.V && e.HasModifiers(MetaKeyStates.CtrlOn))
            {
                string clipboardContents = clipboard.Text;

                if (!string.IsNullOrWhiteSpace(clipboard.Text) && clipboardContents.Contains(PreAndPostfixChar))
                {
                    // Paste Scan
                    // this is a hack. When pasting barcode, the server also creates the execution barcode field
                    // to fix this issue, we only have to retrieve the sencond part.

                    // when sending barcode, Android sends it pre- and postfixed by two ';'
                    barcode = clipboardContents.Split(PreAndPostfixChar)[1];
                    SetPastedScanValue();
                }
            }

            // Enter toggles scan mode: it either opens a new scan or closes the open one and
            // delivers it. Other keys that produce a character are collected only while a scan is
            // open.
            if (e.Action == KeyEventActions.Up && keyCode == Keycode.Enter)
            {
                SetSingeScannedKeyValue();
            }
            else if (InBarcode && keyValue != 0)
            {
                // GetUnicodeChar gives 0 for keys that produce no character; those keys are
                // skipped while a scan is being collected.
                barcodeBuilder.Append(keyValue);
            }

            return base.OnKeyUp(keyCode, e);
        }

        private void SetPastedScanValue()
        {
            // Any typed scan in progress is abandoned. Its characters stay in barcodeBuilder until
            // the next opening Enter replaces the builder.
            InBarcode = false;
            // Clearing the clipboard keeps the same value from being delivered again on a later
            // Ctrl+V.
            clipboard.Text = string.Empty;
            OnBarcodeScanned(barcode);
            barcode = string.Empty;
        }

        private void SetSingeScannedKeyValue()
        {
            // Example: pressing Enter, 4, 2, Enter. The first Enter creates an empty builder, the
            // digits append "42", and the second Enter leaves scan mode and delivers "42".
            if (InBarcode)
            {
                InBarcode = false;
                barcode = string.Empty;
                OnBarcodeScanned(barcodeBuilder.ToString());
            }
            else
            {
                barcodeBuilder = new StringBuilder();
                InBarcode = true;
            }
        }

        private void OnBarcodeScanned(string scannedBarcode)
        {
            // ViewGroup.GetChildAt returns null for an out-of-range index, so with no children
            // index -1 gives null. The scan is then dropped by the check below, as it is when the
            // last child is not an MvxBaseListItemView.
            var count = stepsLayout.ChildCount;
            var last = stepsLayout.GetChildAt(count - 1) as MvxBaseListItemView;
            if (last == null)
                return;
            // Only the views of the last step are searched, and Distinct drops repeated references
            // to the same view.
            var barcodeBoxes =
                last.GetAllChildren()
                    .Where(view => view is IBarCodeHandler)
                    .Distinct()
                    .ToList();

            if (barcodeBoxes.Any())
            {
                // A focused barcode field takes the value first. Otherwise the first enabled one
                // in GetAllChildren order gets it, and with none enabled the scan is discarded.
                var focusedBarcode = barcodeBoxes.FirstOrDefault(bCode => bCode.IsFocused);
                if (focusedBarcode != null)
                {
                    var barcodeBox = focusedBarcode as IBarCodeHandler;
                    barcodeBox.OnBarcodeScanned(scannedBarcode);
                }
                else
                {
                    var nextBarcode = barcodeBoxes.FirstOrDefault(barcodeBox => barcodeBox.Enabled) as IBarCodeHandler;
                    if (nextBarcode != null)
                    {
                        nextBarcode.OnBarcodeScanned(scannedBarcode);
                    }
                }
            }
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            // Saving the temporary file name lets a result that arrives after the activity is
            // recreated still locate that file.
            base.OnSaveInstanceState(outState);
            if (FileUpploadCallback != null)
                outState.PutString(TEMP_IMAGE_FILE_KEY, FileUpploadCallback.TempFileName);
        }

        protected override void OnStop()
        {
            base.OnStop();

            // Detaches the tail handlers attached in OnViewModelSet.
            stepsLayout.TailHidden -= steps_TailHidden;
            stepsLayout.TailShown -= steps_TailShown;
        }

        public override void Finish()
        {
            base.Finish();
            OverridePendingTransition(Resource.Animation.abc_fade_in, Resource.Animation.recede_to_back);
        }

        protected override void OnViewModelSet()
        {
            SetContentView(Resource.Layout.Execution);

            // The wheel image's drawable must be an AnimationDrawable for this cast to succeed. It
            // starts spinning as soon as the view model is set.
            var spinAnimation = (AnimationDrawable)(FindViewById<ImageView>(Resource.Id.imageViewWheel).Drawable);
            spinAnimation.Start();

            stepsLayout = FindViewById<StepsLinearLayout>(Resource.Id.stepsLayout);
            stepsLayout.TailShown += steps_TailShown;
            stepsLayout.TailHidden += steps_TailHidden;

            toolbar = FindViewById(Resource.Id.dataEntryControl);

            // Each added or removed step view makes the steps layout scroll back, with the call
            // posted to the UI thread.
            stepsLayout.ChildViewAdded += (s, e) => RunOnUiThread(
               () =>
               {
                   if (stepsLayout != null)
                       stepsLayout.ScrollBack();
               }
             );
            stepsLayout.ChildViewRemoved += (s, e) => RunOnUiThread(
                () =>
                {
                    if (stepsLayout != null)
                        stepsLayout.ScrollBack();

                }
            );

            // The data entry toolbar's layout height is passed to the steps layout as extra bottom
            // space. The toolbar therefore has to be found before this line.
            stepsLayout.AdditionalBottomSpace = toolbar.LayoutParameters.Height;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // A resultCode of -1 is Result.Ok, so cancelled or failed results are ignored. A
            // returned URI is used first. With none, the callback's temporary file is used only if
            // it exists and is not empty.
            if (requestCode == RequestCode && (int)resultCode == -1 && FileUpploadCallback != null)
            {
                if (data != null && data.Data != null)
                    FileUpploadCallback.FileChoosen(data.Data);
                else
                {
                    var tmpFile = new Java.IO.File(FileUpploadCallback.TempFileName);
                    if (tmpFile.Exists() && tmpFile.Length() > 0)
                        FileUpploadCallback.FileChoosen(global::Android.Net.Uri.FromFile(tmpFile));
                }
            }

        }

        /// <summary>
        /// Resolves a content URI to a file path with two queries. First, column 0 of the first row
        /// of uri gives an id, reduced to the text after a ':' if it has one ("image:57" gives
        /// "57"). Then MediaStore external images are queried for that _id and the _data column is
        /// returned. Any exception returns null, and finally closes the last cursor.
        /// </summary>
        private string GetPathToImage(global::Android.Net.Uri uri)
        {
            global::Android.Database.ICursor cursor = null;
            try
            {
                var id = String.Empty;
                cursor = ContentResolver.Query(uri, null, null, null, null);
                cursor.MoveToFirst();
                id = cursor.GetString(0);
                if (id.Contains(":"))
                    id = id.Split(':')[1];
                cursor.Close();


                cursor = ContentResolver.Query(
                       global::Android.Provider.MediaStore.Images.Media.ExternalContentUri,
                        null, "_id = ? ", new[] { id }, null);
                cursor.MoveToFirst();
                string result = cursor.GetString(cursor.GetColumnIndex("_data"));
                cursor.Close();
                return result;
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
                if (cursor != null)
                    cursor.Close();
            }
        }

        void steps_TailHidden(object sender, EventArgs e)
        {
        }

        private void steps_TailShown(object sender, EventArgs e)
        {
        }

        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            // On each touch release, focus moves to the steps layout and the soft keyboard is
            // hidden before the event is dispatched normally. Other actions pass straight through.
            if (ev.Action == MotionEventActions.Up)
            {
                int x = (int)ev.GetX();
                int y = (int)ev.GetY();

                stepsLayout.RequestFocus();
                HideSoftKeyboard();

                return base.DispatchTouchEvent(ev);
            }
            else
            {
                return base.DispatchTouchEvent(ev);
            }
        }

        public override void OnBackPressed()
        {
            // Back never finishes the activity itself; NavigateBack leaves that to the view
            // model's commands.
            NavigateBack();
        }

        private void NavigateBack()
        {
            // On the first user step, cancel runs at once, and on the last it runs when allowed.
            // Otherwise a dialog asks, and a true result runs CancelCommand while false runs
            // BackCommand.
            if (ViewModel.IsFirstUserStep)
            {
                ViewModel.CancelCommand.Execute();
            }
            else
            {
                if (ViewModel.IsLastUserStep && ViewModel.CancelCommand.CanExecute())
                {
                    ViewModel.CancelCommand.Execute();
                }
                else
                {
                    Mvx.Resolve<Core.Services.Interfaces.IDialogService>()
                        .ShowDialog("Quit or Pause?",
                            "Do you want to quit the workflow or pause and continue later?", "Quit", "Pause")
                        .ContinueWith(t =>
                        {
                            if (t.Result) ViewModel.CancelCommand.Execute();
                            else ViewModel.BackCommand.Execute();
                        });
                }
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.list, menu);
            return true;
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            // The cancel item is shown only while CancelCommand can execute, and this is checked
            // again each time the menu is prepared.
            menu.FindItem(Resource.Id.listCancel).SetVisible(ViewModel.CancelCommand.CanExecute());

            return base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var itemId = item.ItemId;
            // The cancel item runs its command only when allowed. Every other item, including the
            // home/up button, goes through NavigateBack, and every item counts as handled.
            if (itemId == Resource.Id.listCancel)
            {
                if (ViewModel.CancelCommand.CanExecute())
                {
                    ViewModel.CancelCommand.Execute();
                }

                return true;
            }

            NavigateBack();

            return true;
        }

        private void HideSoftKeyboard()
        {
            var inputManager = (InputMethodManager)GetSystemService(InputMethodService);
            // Hiding the keyboard needs the focused view's window token; with nothing focused, the
            // keyboard is left as it is.
            if (CurrentFocus != null)
                inputManager.HideSoftInputFromWindow(CurrentFocus.WindowToken, 0);
        }
    }
}
