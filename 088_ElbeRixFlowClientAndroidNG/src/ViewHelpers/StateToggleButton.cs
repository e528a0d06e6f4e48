using Android.Views;
using Google.Android.Material.Button;

namespace ElbeRix.Flow.Client.Android.NG.ViewHelpers
{
    /// <summary>
    /// A button of the layout that shows one of its states as checked: state 0 is the plain
    /// check, a higher state turns the icon round (e.g. ascending and descending).
    /// </summary>
    public class StateToggleButton
    {
        private readonly MaterialButton _button;

        private StateToggleButton(MaterialButton button)
        {
            _button = button;
        }

        public static implicit operator StateToggleButton(MaterialButton button) => new(button);

        public string Text
        {
            get => _button.Text;
            set => _button.Text = value;
        }

        public bool IsOn => _button.Checked;

        public int State { get; private set; }

        public void SetOnClickListener(View.IOnClickListener listener) => _button.SetOnClickListener(listener);

        public void SetState(bool on, int state = 0)
        {
            if (!on)
            {
                if (State == state)
                {
                    _button.Checked = false;
                }

                return;
            }

            State = state;
            _button.Checked = true;
            _button.Rotation = state * 180;
        }
    }
}
