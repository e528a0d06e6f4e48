/*
 * Shows one list-selection step as an Android control. The control has a tappable button that
 * displays the current choice, a camera scan button when the device has a camera, and a dialog
 * with a filterable expandable list. A choice can come from tapping a row in the dialog, from
 * typing in the dialog's filter box, or from barcode text. Barcode text arrives from the camera,
 * from scanner input that lands in the filter box, or through OnBarcodeScanned, and all of it goes
 * to FilterBarcode. The Model setter wires the view to the view model's PropertyChanged and
 * OnSelectControl events. When the dialog is dismissed, UpdateSelectedView refreshes the button
 * and the Task returned by ShowSelectionDialog completes. The showingSelectionDialog flag is
 * shared by these paths so that they do not open a second dialog.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.MvvmCross.Plugins.BarCodeScanner;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Newtonsoft.Json;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;
using static ElbeRix.Flow.Common.Step.Controls.ListSelection;
using ElbeRix.Flow.Client.Core.ViewModels.Execution;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
	/// <summary>
	/// Acts as the touch listener for the filter box's clear icon, and receives scanner input
	/// through OnBarcodeScanned.
	/// </summary>
	internal sealed class ListSelectionView : LinearLayout, View.IOnTouchListener, IBarCodeHandler, IExecutionControl
    {
        private readonly LinearLayout listButton;
        private readonly TextView largeTextView;
        private readonly TextView smallTextView;
        private readonly TextView promptLabel;
        private readonly LinearLayout buttonBar;
        /// <summary>
        /// Stays null when the device does not report a camera.
        /// </summary>
        private Button scanButton;
        private EventHandler<View.TouchEventArgs> scanEventHandler;

        /// <summary>
        /// Set true by ShowSelectionDialog after Show. Cleared by the dismiss handler, the OK
        /// button and row taps. FilterBarcode and ModelOnPropertyChanged check it before opening a
        /// dialog.
        /// </summary>
        private bool showingSelectionDialog;
        private ListSelectionViewModel model;
        private ListSelectionViewListAdapter adapter;
        /// <summary>
        /// This field, listView, adapter and dialog are rebuilt on every ShowSelectionDialog call
        /// and stay null until the first one.
        /// </summary>
        private BarcodeTextBox filterBox;
        private Drawable clearFilterBoxImage;
        private ExpandableListView listView;
        private Dialog dialog;

        public ListSelectionView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            // Stacks the prompt label above the button bar.
            Orientation = Orientation.Vertical;

            var xmlParamsFull = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            xmlParamsFull.SetMargins(0, 0, 0, this.DpToPx(4.0f));

            promptLabel = new TextView(context);
            promptLabel.SetTextColor(Resources.GetColor(Resource.Color.ActiveText));
            AddView(promptLabel, xmlParamsFull);

            // Displays the current selection, and a click on it opens the dialog. In multi-select
            // mode UpdateSelectedView replaces its children.
            listButton = new LinearLayout(context)
									            {
									                Orientation = Orientation.Vertical,
									                Clickable = true
									            };
			
						            // set the padding
						            int paddingDip = this.DpToPx(10);
						            listButton.SetPadding(paddingDip, paddingDip, paddingDip, paddingDip);
			
						            listButton.SetBackgroundDrawable(context.Resources.GetDrawable(Resource.Drawable.ListBlueBackground));
            listButton.Click += ListSelectionView_Click;

            // Sized 40x40 pixels and shown in the filter box's right drawable slot only while the
            // box holds non-blank text; OnTouch checks that slot.
            clearFilterBoxImage = Resources.GetDrawable(17301610);
            clearFilterBoxImage.SetBounds(0, 0, 40, 40);

            largeTextView = new TextView(context);
            largeTextView.SetTextColor(Color.Black);
            largeTextView.SetTypeface(Typeface.DefaultBold, TypefaceStyle.Normal);
            listButton.AddView(largeTextView);

            smallTextView = new TextView(context);
            smallTextView.SetTextColor(Color.Black);
            smallTextView.SetTextSize(ComplexUnitType.Dip, 10.0f);
            listButton.AddView(smallTextView);

            buttonBar = new LinearLayout(context) { Orientation = Orientation.Horizontal };
            // Weight 1 lets the list button take the width that the scan button leaves free.
            buttonBar.AddView(listButton, new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent)
            {
                Weight = 1.0f,
                RightMargin = 10,
            });

            if (context.PackageManager.HasSystemFeature("android.hardware.camera"))
            {
                scanButton = new Button(context);
                scanButton.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.ic_action_camera));
                scanButton.Click += async (s, e) =>
                {
									                // ConfigureAwait(false) lets the continuation run
									                // off the UI thread, so the result is posted to the
									                // application's synchronization context before any
									                // view is touched.
									                var result = await Mvx.Resolve<IBarCodeService>().Read().ConfigureAwait(false);

                    if (result.Success)
                        global::Android.App.Application.SynchronizationContext.Post(_ => FilterBarcode(result.Code), null);
                };
                buttonBar.AddView(scanButton);
            }

            AddView(buttonBar);
        }

        /// <summary>
        /// Matches the text against every row's LargeText as a case-insensitive substring. Example:
        /// "ab" against rows "ABC", "XAB" and "D" matches two rows, so the dialog opens with "ab"
        /// as the filter. Exactly one match toggles that row in multi-select mode or becomes
        /// SelectedRow otherwise.
        /// </summary>
        private void FilterBarcode(string textValue, bool manualScan=false)
        {
            var matchingRows = Model.Rows.Where(x => x.LargeText.ToUpper().Contains(textValue.ToUpper())).ToList();

            if(matchingRows.Any())
            {
                if (matchingRows.Count() == 1)
                {
                    var matchingRow = matchingRows.First();
                    if (Model.MultiSelect)
                    {
                        matchingRow.IsSelected = !matchingRow.IsSelected;
                    }
                    else
                    {
                        Model.SelectedRow = matchingRow;
                    }

                    // Defers the refresh to the view's message queue.
                    Post(UpdateSelectedView);
                    // Only scanner input moves on: it advances to the next control and closes an
                    // open dialog.
                    if (manualScan)
                    {
                        model.OnMoveNextControl();
                        if (showingSelectionDialog)
                        {
                            // Dismissing also raises the DismissEvent handler, which resets the
                            // flag and refreshes the button.
                            dialog.Dismiss();
                            showingSelectionDialog = false;
                        }
                    }
                }
                else
                {
                    // Several matches open the dialog if it is not already showing. Writing the
                    // text to filterBox then fires its TextChanged handler, which narrows the
                    // list.
                    if (!showingSelectionDialog)
                    {
                        ShowSelectionDialog();
                    }

                    filterBox.Text = textValue;
                    filterBox.RequestFocus(FocusSearchDirection.Forward);
                }
            }
            else
            {
                // With no match the dialog still opens, showing the text as the filter so the user
                // can correct it.
                if (!showingSelectionDialog)
                {
                    ShowSelectionDialog();
                }

                filterBox.Text = textValue;
                filterBox.RequestFocus(FocusSearchDirection.Forward);
            }
        }

        public ListSelectionViewModel Model
        {
            get { return model; }
            // Unsubscribes from the previous model before the swap so it no longer calls into this
            // view. A null model hides the whole control.
            set
            {
                if (model != null)
                {
                    model.PropertyChanged -= ModelOnPropertyChanged;
                    model.OnSelectControl-=model_OnSelectControl;
                }

                model = value;
                if (model != null)
                {
                    model.PropertyChanged += ModelOnPropertyChanged;
                    UpdateSelectedView();
                    this.promptLabel.Text = model.Prompt;
                    this.promptLabel.Visibility = !string.IsNullOrWhiteSpace(model.Prompt) ? ViewStates.Visible : ViewStates.Gone;
                    // Enabled and Clickable both follow IsEnabled; ModelOnPropertyChanged keeps
                    // them in step later.
                    this.listButton.Enabled = this.listButton.Clickable = Model.IsEnabled;
                    

                    model.OnSelectControl+=model_OnSelectControl;
                }

                this.Visibility = this.model != null ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        void model_OnSelectControl(ControlViewModelBase invokecontrol)
        {
            RequestFocus(FocusSearchDirection.Forward);
        }

        /// <summary>
        /// In multi-select mode this rebuilds the button's children: one sub-view per selected
        /// index, or a single placeholder (index -1) when nothing is selected. In single-select
        /// mode it reuses the two text views and styles the background from the row's ItemStyle.
        /// </summary>
        private void UpdateSelectedView()
        {
            if(Model.MultiSelect)
            {
                listButton.RemoveAllViews();
                if(Model.SelectedIndices.Count <= 0)
                {                    
                    this.listButton.AddView(GetListButtonSubView(-1));
                }                
                else
                {
                    foreach(var index in Model.SelectedIndices)
                    {
                        this.listButton.AddView(GetListButtonSubView(index));
                    }
                }
            }
            else
            {
                // SelectedIndex -1 means nothing is selected, so the prompt and a placeholder are
                // shown with the style for an empty string.
                if (Model.SelectedIndex != -1)
                {
                    ListSelectionRow selectedRow = this.Model.SelectedRow;

                    this.smallTextView.Text = selectedRow.SmallText;
                    this.largeTextView.Text = selectedRow.LargeText;
                    listButton.SetBackgroundResource(selectedRow.ItemStyle.ButtonStyleDrawable());
                }
                else
                {
                    this.smallTextView.Text = Model.Prompt;
                    this.largeTextView.Text = "Click To Select...";
                    listButton.SetBackgroundResource(string.Empty.ButtonStyleDrawable());
                }
            }
        }

        /// <summary>
        /// Builds one selected-item line: a colored strip styled by the row's ItemStyle, then a
        /// bold line with the row's LargeText and a 10dip line with its SmallText. The local
        /// variable names are the reverse of what they show. Index -1 gives a placeholder with no
        /// color.
        /// </summary>
        private View GetListButtonSubView(int index)
        {
            var childLayout = new LinearLayout(Context) { Orientation = Orientation.Horizontal };
            childLayout.SetPadding(0, 3, 0, 3);
            var colorView = new TextView(Context);
            colorView.SetPadding(3, 3, 3, 3);
            childLayout.AddView(colorView);

            var textLayout = new LinearLayout(Context) { Orientation = Orientation.Vertical };
            textLayout.SetPadding(6, 0, 0, 0);

            var smallTextView = new TextView(Context);
            smallTextView.SetTextColor(Color.Black);
            smallTextView.SetTypeface(Typeface.DefaultBold, TypefaceStyle.Normal);

            var largeTextView = new TextView(Context);
            
            largeTextView.SetTextColor(Color.Black);
            largeTextView.SetTextSize(ComplexUnitType.Dip, 10.0f);
            
            if (index == -1)
            {
                smallTextView.Text = "Select item(s)...";
            }
            else
            {
                // The index counts positions in the full Model.Rows, not in the filtered groups.
                var row = Model.Rows.ElementAt(index);

                smallTextView.Text = row.LargeText;
                largeTextView.Text = row.SmallText;

                
                row.ItemStyle.StyleViewBackground(colorView);
            }
            
            textLayout.AddView(smallTextView);
            textLayout.AddView(largeTextView);
            childLayout.AddView(textLayout);

            var colorViewLayoutParams = new LayoutParams(LayoutParams.WrapContent, LayoutParams.MatchParent);
            colorView.LayoutParameters = colorViewLayoutParams;
            childLayout.LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            return childLayout;
        }

        /// <summary>
        /// Reacts only to IsEnabled. It may auto-open the dialog when the model is enabled, not
        /// complete, set to AutoShow and no dialog is showing.
        /// </summary>
        private async void ModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                listButton.Enabled = this.listButton.Clickable = Model.IsEnabled;

                if (Model.IsEnabled && !Model.IsComplete && !showingSelectionDialog && Model.AutoShow)
                {
                    try
                    {
                        // Setting the flag before the await stops a second IsEnabled change from
                        // opening another dialog. The finally block clears it once the dialog's
                        // task completes on dismissal.
                        showingSelectionDialog = true;
                        await ShowSelectionDialog();
                    }
                    finally
                    {
                        showingSelectionDialog = false;
                    }
                }
            }
        }

        /// <summary>
        /// Turns a (group, child) position in the filtered groups into a flat index across the
        /// filtered rows. Example: with filtered groups of 3 and 2 rows, group 1 child 1 gives 3 +
        /// 1 = 4. The result indexes the filtered rows, not Model.Rows.
        /// </summary>
        public int ToRowIndex(ListSelectionViewModel vm, int groupIndex, int localRowIndex)
        {
            if (groupIndex == 0)
            {
                //no need to add offset
                return localRowIndex;
            }

            //sum up the total row counts for groups prior to this one in the filtered list
            return vm.FilteredGroups.Take(groupIndex).Sum(g => g.Rows.Count) + localRowIndex;
        }

        /// <summary>
        /// Builds a fresh dialog on each call and returns a Task that completes when it is
        /// dismissed.
        /// </summary>
        private Task ShowSelectionDialog()
        {
            dialog = new Dialog(Context);

            var layout = new LinearLayout(Context) {Orientation = Orientation.Vertical};
            listView = new ExpandableListView(Context);

            // Resetting the filter first means the adapter starts from the unfiltered Groups.
            this.model.ResetFilter();
            adapter = new ListSelectionViewListAdapter(model.Groups, Context, this.model.MultiSelect);

            // A single unnamed group has its expand indicators hidden so the list looks flat.
            if (model.Groups.Count == 1 && (string.IsNullOrWhiteSpace(model.Groups.First().Text)))
            {
                listView.SetGroupIndicator(null);
                listView.SetChildIndicator(null);
            }

            listView.SetAdapter(adapter);
            // Expanding every group shows all rows without tapping headers.
            ExpandListView();

            listView.SetBackgroundColor(Color.White);
            listView.DrawingCacheBackgroundColor = Color.White;
            listView.CacheColorHint = Color.White;

            listView.ChildClick += (s, args) =>
                                       {
                                           if (this.model.MultiSelect == true)
                                           {
                                               // The first child of the tapped cell is a TextView
                                               // used as a check mark. Empty text means the row was
                                               // unchecked, so the tap checks it. The new state is
                                               // read from the view and written to the model
                                               // through the flat index.
                                               var checkedCell = args.ClickedView as LinearLayout;
                                               var matchingView = checkedCell.GetChildAt(0) as TextView;

                                               bool checkStatus = string.IsNullOrEmpty(matchingView.Text);

                                               if (checkStatus == true)
                                               {
                                                   matchingView.Text = global::Android.Text.Html.FromHtml("&#x2713;").ToString();
                                               }
                                               else
                                               {
                                                   matchingView.Text = string.Empty;
                                               }

                                               this.model.SetRowSelectedStatus(ToRowIndex(this.model, args.GroupPosition, args.ChildPosition), checkStatus);
                                           }
                                           else
                                           {
                                               // Finds the row in the filtered list, then looks up
                                               // its position in the full Rows by Guid. Example: if
                                               // the filter leaves only the row at full position 5,
                                               // the tap gives globalRow 0 and FindIndex returns 5.
                                               var globalRow = ToRowIndex(this.model, args.GroupPosition, args.ChildPosition);

                                               //We need to make sure we are setting the value at the proper index
                                               var matchingRows = Model.FilteredGroups.SelectMany(x => x.Rows).ElementAt(globalRow);
                                               matchingRows.IsSelected = true;

                                               var indexOfSelectedRow = Model.Rows.ToList().FindIndex(row => row.Guid == matchingRows.Guid);
                                               model.SelectedIndex = indexOfSelectedRow;

                                               //also need to set the item as "selected" for the UI
                                               Model.Rows.Single(row => row.Guid == matchingRows.Guid).IsSelected = true;
                                               Model.FilteredGroups.SelectMany(group => group.Rows).Single(row => row.Guid == matchingRows.Guid).IsSelected = true;
                                           }

                                           // In both modes one tap closes the dialog and advances
                                           // to the next control.
                                           dialog.Dismiss();
                                           showingSelectionDialog = false;
                                           this.model.OnMoveNextControl();
                                       };

            if (Model.MultiSelect)
            {
                // Closes the multi-select dialog without advancing.
                var okButton = new Button(Context) { Text = "OK" };
                okButton.Click += (s, e) =>
                                      {
                                          dialog.Dismiss();
                                          showingSelectionDialog = false;
                                      };
                layout.AddView(okButton);
            }

            filterBox = new BarcodeTextBox(Context);
            filterBox.Hint = "Search...";
            filterBox.SetBackgroundColor(Color.White);
            filterBox.SetCompoundDrawablesWithIntrinsicBounds(Resources.GetDrawable(Resource.Drawable.ic_action_search), null, null, null);
            filterBox.CompoundDrawablePadding = 20;
            // Drives both filtering and detection of scanner input.
            filterBox.TextChanged += filterBox_TextChanged;

            
            layout.SetBackgroundColor(Color.White);
            layout.DrawingCacheBackgroundColor = Color.White;

            // Lets OnTouch detect taps on the clear icon.
            filterBox.SetOnTouchListener(this);
            layout.AddView(filterBox);
            filterBox.ClearFocus();
            layout.AddView(listView);
            listView.RequestFocus();

            dialog.SetTitle(model.Prompt); 
            dialog.AddContentView(layout, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));

            var dialogLayout = dialog.Window.Attributes;
            dialogLayout.Width = ViewGroup.LayoutParams.MatchParent;
            dialog.Window.Attributes = dialogLayout;
            // Keeps the soft keyboard hidden when the dialog first appears.
            dialog.Window.SetSoftInputMode(SoftInput.StateHidden);

            // TrySetResult keeps a repeated dismiss event from throwing.
            var tcs = new TaskCompletionSource<object>();
            dialog.DismissEvent += (sender, args) =>
                                       {
                                           showingSelectionDialog = false;
                                           UpdateSelectedView();
                                           tcs.TrySetResult(null);
                                       };

            dialog.Show();

            filterBox.RequestFocus(FocusSearchDirection.Forward);
            // Set after Show, so a tap handler that dismisses before this line would leave it
            // true.
            showingSelectionDialog = true;

            return tcs.Task;
        }

        /// <summary>
        /// Expands every group the current adapter reports. Nothing happens before the first dialog
        /// has created listView.
        /// </summary>
        private void ExpandListView()
        {
            if (this.listView != null)            
            {
                for (var i = 0; i < listView.ExpandableListAdapter.GroupCount; i++)
                {
                    listView.ExpandGroup(i);
                }
            }
        }

        private void ListSelectionView_Click(object sender, EventArgs e)
        {
            ShowSelectionDialog();
        }

        /// <summary>
        /// Removing before adding keeps the handler from being attached twice, because the Model
        /// setter has already subscribed.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            if (model != null)
            {
                this.model.PropertyChanged -= ModelOnPropertyChanged;
                this.model.PropertyChanged += ModelOnPropertyChanged;
            }

            base.OnAttachedToWindow();
        }

        /// <summary>
        /// Detaches only PropertyChanged; the OnSelectControl subscription stays until the model is
        /// replaced.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            if (model != null)
            {
                model.PropertyChanged -= ModelOnPropertyChanged;
            }

            base.OnDetachedFromWindow();
        }

        /// <summary>
        /// More than one ';' is treated as scanner input, and the segment between the first and
        /// second ';' is taken. Example: "x;1234;" splits into "x", "1234" and "", so "1234" goes
        /// to OnBarcodeScanned. That can write "1234" back into the box, and since the new text has
        /// no semicolons this path does not repeat.
        /// </summary>
        void filterBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            string text = e.Text.ToString();

            if (text.Count(s=>s == ';') > 1)
            {
                text = text.Split(';')[1];
                OnBarcodeScanned(text);
            }
            
            // The clear icon goes in the right slot only while the text is non-blank.
            filterBox.SetCompoundDrawablesWithIntrinsicBounds(this.Resources.GetDrawable(Resource.Drawable.ic_action_search), null, !string.IsNullOrWhiteSpace(text) ? clearFilterBoxImage : null, null);
            filterBox.CompoundDrawablePadding = 20;

            if (adapter != null)
            {
                //SearchTerm has the magic so that groups only get included if the matching rows do.
                model.SearchTerm = (text);
                // After SearchTerm changes, the adapter receives the recomputed FilteredGroups and
                // the groups are expanded again because the set of groups may have changed.
                adapter.FilterGroup(model.FilteredGroups);
                ExpandListView();
            }
        }

        /// <summary>
        /// Always returns false so the box still handles the touch normally. The box clears when
        /// the finger lifts inside the rightmost 80 pixels beyond the right padding. Example: with
        /// width 600 and right padding 20, any x over 500 clears it.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            if (filterBox.GetCompoundDrawables()[2] == null)
                return false;
            // if we didn't lift our finger, don't do anything
            if (e.Action != MotionEventActions.Up)
                return false;
            // user lifted after [x] symbol
            if (e.GetX() > filterBox.Width - filterBox.PaddingRight - 80)
            {
                filterBox.Text = "";
                filterBox.SetCompoundDrawables(null, null, null, null);
            }

            return false;
        }

        /// <summary>
        /// Passes manualScan as true, so a unique match also advances to the next control.
        /// </summary>
        public void OnBarcodeScanned(string text)
        {
            FilterBarcode(text,true);
        }
    }
}
