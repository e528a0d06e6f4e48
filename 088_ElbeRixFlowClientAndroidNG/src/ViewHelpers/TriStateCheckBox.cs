using Android.Content;
using Android.Util;
using Android.Widget;

namespace ElbeRix.Flow.Client.Android.NG.ViewHelpers
{
    /// <summary>
    /// A check box with a third, indeterminate state (some rows picked); a tap on it checks it, a
    /// tap on a checked box unchecks it.
    /// </summary>
    public class TriStateCheckBox : CheckBox
    {
        private CheckState _state;

        public TriStateCheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public CheckState State
        {
            get => _state;
            set
            {
                _state = value;
                Checked = value == CheckState.Checked;
            }
        }

        public override bool PerformClick()
        {
            State = State == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
            return base.PerformClick();
        }

        public enum CheckState
        {
            Unchecked,
            Checked,
            Indeterminate
        }
    }
}
