/*
 * Builds a vertical detail form for one edit-list row: for each visible column, a bold title label
 * followed by a control chosen from the column's kind and from whether the form is active. The
 * controls write user changes straight into the row's string indexer. Computed columns are plain
 * text views that are also recorded in computedTextViews, so any PropertyChanged of the bound row
 * rewrites them from the row. Bind is the only public method that adds children, so it must run
 * before the form shows anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
    public class EditListDetailView : LinearLayout, IExecutionControl
    {
        private EditListViewModel.Row currentRow;
        private readonly List<Tuple<int, TextView>> computedTextViews = new List<Tuple<int, TextView>>();

        protected EditListDetailView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public EditListDetailView(Context context) : base(context)
        {
        }

        public EditListDetailView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public EditListDetailView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// Rebuilds the form from scratch: all child views are removed and the handler moves from
        /// the previous row to this one. Each visible column, in column order, adds a label and
        /// then its control, so three visible columns yield six children. A null row leaves the
        /// form empty.
        /// </summary>
        public void Bind(EditListViewModel.Row row, EditListViewModel viewModel, Action backAction, bool active)
        {
            RemoveAllViews();
            if (currentRow != null)
            {
                currentRow.PropertyChanged -= row_PropertyChanged;
            }

            currentRow = row;

            if (row != null)
            {
                row.PropertyChanged += row_PropertyChanged;
                
                for (int i = 0; i < viewModel.ColumnCount; i++)
                {
                    if (viewModel.IsColumnVisible(i))
                    {
                        var labelView = CreateLabelView(row, i, viewModel);

                        AddView(labelView);

                        var view = CreateView(row, i, viewModel, active);
                        var layoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
                        // Only the bottom margin is set, to 30 pixels, which spaces each control
                        // from the next column's label.
                        layoutParameters.SetMargins(0, 0, 0, 30);
                        view.LayoutParameters = layoutParameters;

                        AddView(view);
                    }
                }
            }
        }

        private void row_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Alle umgerechneten Spalten updaten

            foreach (var computedTextView in computedTextViews)
            {
                var textView = computedTextView.Item2;
                var colIndex = computedTextView.Item1;
                // The text is read from currentRow at event time, so a change to any property of
                // the row refreshes every registered computed column.
                var text = currentRow[colIndex];

                textView.SetText(text, TextView.BufferType.Normal);
            }
        }

        private View CreateLabelView(EditListViewModel.Row row, int columnIndex, EditListViewModel viewModel)
        {
            var labelText = viewModel.GetColumnTitle(columnIndex);

            var textView = new TextView(Context)
            {
                Text = labelText
            };
            textView.SetTextColor(Color.ParseColor("#FF4A83B2"));
            textView.SetTypeface(null, TypefaceStyle.Bold);
            textView.Clickable = false;
            return textView;
        }

        private View CreateView(EditListViewModel.Row row, int columnIndex, EditListViewModel viewModel, bool active)
        {
            // Inactive forms and computed columns always get plain text, and an active text column
            // gets an editor only if it is editable. Otherwise, in an active form, value-list
            // columns get a spinner and checkbox columns a check box, and any other kind throws
            // NotSupportedException. For example, an inactive checkbox column holding "True" shows
            // the text True.
            if (!active || viewModel.IsTextColumn(columnIndex) || viewModel.IsComputedColumn(columnIndex))
            {
                if(active && !viewModel.IsComputedColumn(columnIndex) && viewModel.IsColumnEditable(columnIndex))
                {
                    return CreateEditTextColumnView(row, columnIndex, viewModel);
                }

                return CreateStaticTextColumnView(row, columnIndex, viewModel);
            }
            else if(viewModel.IsValueListColumn(columnIndex))
            {
                return CreateValueListColumnView(row, columnIndex, viewModel);
            }
            else if (viewModel.IsCheckboxColumn(columnIndex))
            {
                return CreateCheckboxColumnView(row, columnIndex, viewModel);
            }

            throw new NotSupportedException();
        }

        private View CreateEditTextColumnView(EditListViewModel.Row row, int columnIndex, EditListViewModel viewModel)
        {
            var view = new EditText(Context)
            {
                ImeOptions = ImeAction.Done,
                Text = row[columnIndex]
            };

            // Every text change writes the whole text to the row at once, not only when Done is
            // pressed.
            view.TextChanged += (sender, args) => row[columnIndex] = view.Text;
            view.EditorAction += (sender, e) =>
            {
                // Handled stays false for other actions. Only Done or the Enter key clears focus
                // and hides the soft keyboard.
                e.Handled = false;
                if (e.ActionId == ImeAction.Done || e.Event.KeyCode == Keycode.Enter)
                {
                    view.ClearFocus();

                    e.Handled = true;

                    var imm = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
                    imm.HideSoftInputFromWindow(WindowToken, 0);
                }
            };

            return view;
        }

        private View CreateStaticTextColumnView(EditListViewModel.Row row, int columnIndex, EditListViewModel viewModel)
        {
            var view = new TextView(Context);
                
            if (viewModel.IsComputedColumn(columnIndex))
            {
                computedTextViews.Add(new Tuple<int, TextView>(columnIndex, view));
            }

            view.Text = row[columnIndex];
            view.Clickable = false;

            return view;
        }

        private View CreateValueListColumnView(EditListViewModel.Row row, int columnIndex, EditListViewModel viewModel)
        {
            var view = new Spinner(Context);

            // When the column's list source changes, the spinner is rebuilt using the row's value
            // at that moment.
            row.ListSources[columnIndex].CollectionChanged += (s, e) => UpdateSpinner(view, row.ListSources[columnIndex], row[columnIndex]);
            UpdateSpinner(view, row.ListSources[columnIndex], row[columnIndex]);
            
            view.ItemSelected += (s, e) =>
            {
                var position = e.Position;

                // Selecting also fires on the initial SetSelection, so an unknown stored key is
                // replaced by the first key. The key is read from the current list source, so the
                // position matches the keys shown by the adapter.
                row[columnIndex] = row.ListSources[columnIndex].ElementAt(position).Key;
            };

            return view;
        }

        private void UpdateSpinner(Spinner spinner, IEnumerable<KeyValuePair<string, string>> source, string selectedKey)
        {
            // Keys and display values come from the same source in the same order, so adapter
            // position i shows value i and stands for key i. For example, keys a and b with
            // selectedKey b select position 1, and an unknown key x selects 0.
            var keys = source.Select(p => p.Key).ToList();
            var values = source.Select(p => p.Value).ToArray();

            var adapter = new ArrayAdapter(Context, global::Android.Resource.Layout.SimpleSpinnerItem, values);
            adapter.SetDropDownViewResource(Resource.Layout.editlist_combobox_dropdown_item);

            spinner.SetSelection(0);
            spinner.Adapter = adapter;

            var selectedPosition = keys.IndexOf(selectedKey);

            if (selectedPosition == -1)
            {
                selectedPosition = 0;
            }

            spinner.SetSelection(selectedPosition);
        }

        private View CreateCheckboxColumnView(EditListViewModel.Row row, int columnIndex, EditListViewModel viewModel)
        {
            var view = new CheckBox(Context)
            {
                Text = viewModel.GetColumnTitle(columnIndex)
            };

            bool isChecked;

            // bool.TryParse accepts true or false in any letter case. Anything else, including
            // empty text, leaves the box unchecked.
            if (bool.TryParse(row[columnIndex], out isChecked))
            {
                view.Checked = isChecked;
            }

            // Writes the strings True or False, which TryParse reads back the next time Bind
            // builds this column.
            view.CheckedChange += (s, e) => row[columnIndex] = view.Checked ? "True" : "False";

            return view;
        }
    }
}
