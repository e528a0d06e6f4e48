/*
 * Shows one grid row as a recycler list of cell editors, lets the user step between rows and save,
 * and fills cells from barcode scans. Scans come either as hardware key events or from external
 * scanners that are attached in OnResume and detached in OnPause. Both kinds go through a
 * BarcodeService whose callback is OnBarcodeScanned, which writes the code into the focused
 * scannable cell, or into the first one if none is focused, then focuses the next scannable cell
 * or saves. Property changes on the view model refresh the cells, the header color, the title and
 * the browse buttons.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.ViewModels;
using ElbeRix.Flow.Client.MvvmCross.ViewModels.Execution.Controls.GridView;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using Android.Widget;
using ElbeRix.Flow.Client.Android.Helpers;
using Android.Views;
using ElbeRix.Flow.Client.Android.Views.Helpers.GridRecyclerView.GridDetailRecyclerView;
using Android.Support.V7.Widget;
using Android.OS;
using ElbeRix.Flow.Client.Android.Services;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls.GridView
{
    [Activity(Theme = "@android:style/Theme.Holo.Light", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    [MvxViewFor(typeof(GridRowDetailViewModel))]
    public class GridRowDetailView : BaseActivity
    {
        /// <summary>
        /// Assigned in OnCreate, which the property handler and OnAttachedToWindow both rely on
        /// having run first.
        /// </summary>
        private Helpers.GridRecyclerView.GridDetailRecyclerView.GridDetailRecyclerView gridView;
        private BarcodeService barcodeService;

        /// <summary>
        /// Hides the base ViewModel with the concrete type, and the getter casts, so a view model
        /// of any other type throws InvalidCastException.
        /// </summary>
        public new MvvmCross.ViewModels.Execution.Controls.GridView.GridRowDetailViewModel ViewModel
        {
            get { return (GridRowDetailViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        /// <summary>
        /// Reacts to two properties. A new Cells list is pushed into the recycler adapter and the
        /// header is restyled with the row color. A new RowCounterText updates the title and is
        /// also where the next and previous buttons are refreshed.
        /// </summary>
        protected override void OnViewModelSet()
        {
            ViewModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(GridRowDetailViewModel.Cells))
                {
                    ((HeaderRecyclerViewAdapter) gridView.GetAdapter()).UpdateItemSource(ViewModel.Cells);
                    this.DoById<View>(Resource.Id.gridDetailHeader, view =>
                    {
                        StyleHelper.StyleViewBackground(ViewModel.RowColorStyle, view);
                    });
                }
                if (e.PropertyName == nameof(GridRowDetailViewModel.RowCounterText))
                {
                    this.DoById<TextView>(Resource.Id.barTitle, barTitle =>
                    {
                        barTitle.Text = ViewModel.RowCounterText;
                    });
                    SetBrowseButtonsVisibility();
                }
            };
        }

        /// <summary>
        /// Each button follows its own command's CanExecute. Invisible keeps the button's layout
        /// space, so the bar does not shift when a button hides.
        /// </summary>
        private void SetBrowseButtonsVisibility()
        {
            this.DoById<Button>(Resource.Id.gridDetailNextButton, gridDetailNextButton =>
            {
                gridDetailNextButton.Visibility = ViewModel.MoveNextCommand.CanExecute()
                    ? ViewStates.Visible
                    : ViewStates.Invisible;
            }, false);

            this.DoById<Button>(Resource.Id.gridDetailPreviousButton, gridDetailPreviousButton => {
                gridDetailPreviousButton.Visibility = ViewModel.MovePreviousCommand.CanExecute()
                    ? ViewStates.Visible
                    : ViewStates.Invisible;
            }, false);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            
            SetContentView(Resource.Layout.ExecutionGridRowDetailView);
            ActionBar.SetCustomView(Resource.Layout.TitleBarWithBackAndSideButton);
            // The second argument is the mask of options this call may change, so the custom view
            // stays on while the logo, home and title are switched off.
            ActionBar.SetDisplayOptions(ActionBarDisplayOptions.ShowCustom, ActionBarDisplayOptions.UseLogo | ActionBarDisplayOptions.ShowHome | ActionBarDisplayOptions.ShowTitle | ActionBarDisplayOptions.ShowCustom);
            ActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.ActionBarGradientBackground));


            // Title and header color are taken from the view model once here, and later changes
            // arrive through the handler set in OnViewModelSet.
            this.DoById<TextView>(Resource.Id.barTitle, title =>
            {
                title.Text = ViewModel.RowCounterText;
            });

            this.DoById<View>(Resource.Id.gridDetailHeader, view =>
            {
                StyleHelper.StyleViewBackground(ViewModel.RowColorStyle, view);
            });


            gridView = FindViewById<Helpers.GridRecyclerView.GridDetailRecyclerView.GridDetailRecyclerView>(Resource.Id.gridDetailGridView);
            var layoutManager = new GridDetailLayoutManager(this);
            gridView.SetLayoutManager(layoutManager);

            // The template selector picks each cell's layout from the type of its view model.
            var adapter = new GridDetailRecyclerViewAdapter((IMvxAndroidBindingContext)BindingContext, new GridRowDetailViewItemTemplateSelector(), gridView);
            gridView.SetAdapter(adapter);

            // The recycler scrolls on its own and does not join nested scrolling with enclosing
            // containers.
            gridView.NestedScrollingEnabled = false;

            barcodeService = new BarcodeService(this, OnBarcodeScanned);

            SetBrowseButtonsVisibility();
        }
        
        /// <summary>
        /// Each external scanner may be null, so each is attached only if present. OnPause undoes
        /// every step, so scans are delivered only while this activity is in the foreground.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            if (FlowApplication.HoneywellScannerOrNull != null)
            {
                FlowApplication.HoneywellScannerOrNull.BarcodeScanned += ExternalScanner_BarcodeScanned;
                FlowApplication.HoneywellScannerOrNull.Claim(ApplicationContext);
            }
            if (FlowApplication.PanasonicScannerOrNull != null)
            {
                FlowApplication.PanasonicScannerOrNull.Init(this);
                FlowApplication.PanasonicScannerOrNull.BarcodeScanned += ExternalScanner_BarcodeScanned;
            }
            if (FlowApplication.ZebraScannerBroadcastReceiver != null)
            {
                RegisterReceiver(FlowApplication.ZebraScannerBroadcastReceiver, new IntentFilter($"{FlowApplication.AppPackageName}.datawedge"));
                FlowApplication.ZebraScannerBroadcastReceiver.BarcodeScanned += ExternalScanner_BarcodeScanned;
            }
        }

        /// <summary>
        /// Mirrors OnResume: handlers come off, and scanners are released or the receiver is
        /// unregistered, so a paused activity gets no scans.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            if (FlowApplication.HoneywellScannerOrNull != null)
            {
                FlowApplication.HoneywellScannerOrNull.BarcodeScanned -= ExternalScanner_BarcodeScanned;
                FlowApplication.HoneywellScannerOrNull.Release();
            }
            if (FlowApplication.PanasonicScannerOrNull != null)
            {
                FlowApplication.PanasonicScannerOrNull.Destroy();
                FlowApplication.PanasonicScannerOrNull.BarcodeScanned -= ExternalScanner_BarcodeScanned;
            }
            if (FlowApplication.ZebraScannerBroadcastReceiver != null)
            {
                FlowApplication.ZebraScannerBroadcastReceiver.BarcodeScanned -= ExternalScanner_BarcodeScanned;
                UnregisterReceiver(FlowApplication.ZebraScannerBroadcastReceiver);
            }
        }

        /// <summary>
        /// Scanner events may arrive off the UI thread, so the code is handed to the barcode
        /// service on the UI thread, where cell focus and views are changed.
        /// </summary>
        private void ExternalScanner_BarcodeScanned(object sender, string e)
        {
            RunOnUiThread(() =>
            {
                barcodeService.ReceiveFromExternalScanner(e);
            });
        }

        protected override void OnDestroy()
        {
            gridView?.Dispose();
            
            base.OnDestroy();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.gridrowdetailview, menu);
            return true;
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            IMenuItem menuItem = menu.FindItem(Resource.Id.gridrowdetail_menu_save);
            menuItem.SetTitle(ViewModel.Translations.Done);

            return base.OnPrepareOptionsMenu(menu);
        }

        /// <summary>
        /// Any selected item runs SaveCommand, and the event is reported as handled.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            ViewModel.SaveCommand.Execute();
            return true;
        }

        /// <summary>
        /// The base handler is not called, so Back does not finish the activity directly and runs
        /// SaveCommand instead.
        /// </summary>
        public override void OnBackPressed()
        {
            ViewModel.SaveCommand.Execute();
        }

        /// <summary>
        /// With no focused cell, the first scannable one is scrolled to, focused and filled, and
        /// with no scannable cell at all the barcode is dropped. For example, with scannable cells
        /// A and B and none focused, A gets the code, and if A accepts it, focus moves to B.
        /// </summary>
        private void OnBarcodeScanned(string barcode)
        {
            var currentCell = ViewModel.CurrentScannableCellOrNull();
            if (currentCell == null)
            {
                var firstCell = ViewModel.FirstScannableOrNull();
                if (firstCell != null)
                {
                    gridView.ScrollToPosition(firstCell.ItemPosition);
                    firstCell.IsFocused = true;
                    ScanControl(barcode, firstCell);
                }
            }
            else
            {
                ScanControl(barcode, currentCell);
            }
        }

        /// <summary>
        /// Focus moves on only when the cell accepts the value, and a rejected value leaves the
        /// cell's focus unchanged.
        /// </summary>
        private void ScanControl(string barcode, GridRowDetailViewModel.CellViewModel currentCell)
        {
            
            var success = ScanCell(barcode, currentCell);
            if (success)
            {
                currentCell.IsFocused = false;
                FocusNextOrSave(currentCell);
            }
        }

        /// <summary>
        /// The next cell is scrolled into view before it is focused. After the last scannable cell
        /// the row is saved instead.
        /// </summary>
        private void FocusNextOrSave(GridRowDetailViewModel.CellViewModel currentCell)
        {
            var nextToScan = NextToScan(currentCell);

            if (nextToScan != null)
            {
                gridView.ScrollToPosition(nextToScan.ItemPosition);
                nextToScan.IsFocused = true;
            }
            else
            {
                SaveAndClose();
            }
        }

        private bool ScanCell(string barcode, GridRowDetailViewModel.CellViewModel cellToScan)
        {
            var result = cellToScan.SetValue(barcode);
            return result;
        }

        private GridRowDetailViewModel.CellViewModel NextToScan(GridRowDetailViewModel.CellViewModel currentCell)
        {
            var nextCell = ViewModel.NextScannableCellOrnUll(currentCell);

            return nextCell;
        }
        
        /// <summary>
        /// Does nothing when SaveFromScanCommand cannot execute.
        /// </summary>
        private void SaveAndClose()
        {
            if(ViewModel.SaveFromScanCommand.CanExecute())
                ViewModel.SaveFromScanCommand.Execute();
        }
        
        /// <summary>
        /// Only key releases that do not come from the on-screen keyboard reach the barcode
        /// service, so ordinary typing is not taken as scan input. Every event still goes on to the
        /// base afterwards.
        /// </summary>
        public override bool DispatchKeyEvent(KeyEvent e)
        {
            if (e.Action == KeyEventActions.Up && (e.Flags & KeyEventFlags.SoftKeyboard) == 0)
            {
                    barcodeService.Listen(e.KeyCode, e, true);
            }

            return base.DispatchKeyEvent(e);
        }

        /// <summary>
        /// Pushes the current Cells once the window is attached, so cells that existed before any
        /// Cells change notification are shown.
        /// </summary>
        public override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            ((HeaderRecyclerViewAdapter) gridView.GetAdapter()).UpdateItemSource(ViewModel.Cells);
        }
    }
}
