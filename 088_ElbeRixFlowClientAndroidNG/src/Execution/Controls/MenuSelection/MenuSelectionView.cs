/*
 * Shows an optional prompt and the selected entry of a string list, and opens a dialog fragment
 * for picking another entry when the item group is tapped. Inject stores the presenter and starts
 * its initialize command. Initialize and Update store the values and index and refresh the
 * displayed text. A pick in the dialog is sent to the presenter as an index, and the initialize
 * command is then started again.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.MenuSelection;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.MenuSelection
{
    /// <remarks>
    /// This control is basically like a 'normal' fragment, but implemented as custom control.
    /// In iOS we have not enough space for this Resource.Id.. so we decided to let this control implemented as simple 
    /// and reusable control. 
    /// If there should be need for more functionality, the formerly used fragment should be reused.
    /// </remarks>
    public class MenuSelectionView : ControlBase, IMenuSelectionView
    {
        private IMenuSelectionPresenter _presenter;
        /// <summary>
        /// Values, prompt and index are kept so the dialog can be built later from the current
        /// state.
        /// </summary>
        private IReadOnlyList<string> _values;
        private string _prompt;
        /// <summary>
        /// When the list is not empty, this must be a valid index into _values, or SetItemViewText
        /// fails.
        /// </summary>
        private int _selectedIndex;

        public MenuSelectionView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override IControlPresenter ControlPresenter => _presenter;

        private TextView Prompt => GetView<TextView>(Resource.Id.menuSelectionPrompt);
        private TextView ItemView => GetView<TextView>(Resource.Id.menuSelectionItemView);
        private ViewGroup ItemSelectGroup => GetView<ViewGroup>(Resource.Id.menuSelectionViewGroup);


        public void Inject(IMenuSelectionPresenter presenter)
        {
            _presenter = presenter;
            _presenter.OnInitialize.Start();
        }

        public void Initialize(string prompt, IReadOnlyList<string> values, int selectedIndex, IMenuSelectionStrings strings, bool takeFocus)
        {
            _values = values;
            _prompt = prompt;
            _selectedIndex = selectedIndex;

            Prompt.Text = prompt;
            // Gone rather than Invisible, so a null or empty prompt takes no layout space.
            Prompt.Visibility = !string.IsNullOrEmpty(prompt) ? ViewStates.Visible : ViewStates.Gone;

            SetItemViewText();
            // Each Initialize call sets a new listener on the group, replacing the one set before.
            ItemSelectGroup.SetOnClickListener(new ActionClickListener(OpenSelectionDialog));
        }

        private void OpenSelectionDialog()
        {
            MenuSelectionDialogFragment fragment = MenuSelectionDialogFragment.NewInstance(OnItemSelection,
                _prompt, _selectedIndex, _values);
            // The as cast gives null for a context that is not an AppCompatActivity, and the ?.
            // then passes a null manager.
            fragment.Show(((global::AndroidX.Fragment.App.FragmentActivity)(Context as AndroidX.AppCompat.App.AppCompatActivity))?.
                SupportFragmentManager, "menusSelection");
        }

        private void OnItemSelection(int itemId)
        {
            // The presenter gets the index chosen in the dialog, not the value text.
            _presenter.OnSelectedValue.Start(itemId);
            _presenter.OnInitialize.Start();
        }

        public void Update(IReadOnlyList<string> values, int selectedIndex)
        {
            _values = values;
            _selectedIndex = selectedIndex;

            SetItemViewText();
        }

        /// <summary>
        /// With values ["A","B"] and index 1 the item shows "B". An empty list shows empty text
        /// whatever the index.
        /// </summary>
        private void SetItemViewText() => ItemView.Text = _values.Any() ? _values[_selectedIndex] : string.Empty;
    }
}
