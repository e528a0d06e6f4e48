/*
 * A Panel with a small pin button in its top-right corner that switches between pinned and
 * unpinned modes and hands the actual layout change to a bottom-side presenter. Clicking the
 * button flips IsPin. The IsPin setter swaps the pin image and calls RunPin, which forwards to the
 * presenter's Pin or UnPin and then raises OnPin or OnUnPin. ShowHideParentControl must be set
 * before the first pin change, show or hide, because the presenter throws MemberAccessException
 * while its parent is null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Controls.ShowHidePanelControls
{
    public class ShowHidePanel : Panel
    {
        readonly Button pinButton;
        readonly ShowHidePanelPresenter presenter;
        /// <summary>
        /// Starts true without going through the setter, so construction never calls the presenter
        /// and needs no parent yet.
        /// </summary>
        bool isPin = true;
        /// <summary>
        /// Width and height of the pin button in pixels. SetPinButtonData places the button at x =
        /// Width - 16, so a 200-pixel-wide panel puts it at x = 184.
        /// </summary>
        const int PinImageSize = 16; //currently only 16x16 supported

        public ShowHidePanel()
        {
            pinButton = new Button();
            SetPinButtonData();
            pinButton.FlatAppearance.BorderSize = 0;
            pinButton.FlatStyle = FlatStyle.Flat;
            pinButton.Click += pinButton_Click;
            pinButton.Anchor = AnchorStyles.Right | AnchorStyles.Top| AnchorStyles.Bottom | AnchorStyles.Left;
            Controls.Add(pinButton);

            // Matches the pinned image the IsPin setter uses, since the panel starts pinned.
            pinButton.Image = Properties.Resources.pin_black_down_16x16;

            SizeChanged += AutoHidePanel_SizeChanged;

            presenter = new ShowHidePanelPresenterBottom(this);
        }

        public Control ShowHideParentControl
        {
            get { return presenter.ShowHideParent; }
            set { presenter.ShowHideParent = value; }
        }        

        public SwitchConfig SwitchConfig
        {
            get { return presenter.SwitchButton.Config; }
            set { presenter.SwitchButton.Config = value; }
        }

        public event Action OnPin;
        public event Action OnUnPin;

        public bool IsPin
        {
            get { return isPin; }
            private set
            {
                isPin = value;
                pinButton.Image = isPin ? Properties.Resources.pin_black_down_16x16 : Properties.Resources.pin_black_left_16x16;
                RunPin();
            }
        }

        public void Pin()
        {
            IsPin = true;
        }

        public void UnPin()
        {
            IsPin = false;
        }        

        public void ShowPanel()
        {
            presenter.ShowPanel();
        }

        public void HidePanel()
        {
            presenter.HidePanel();
        }

        private void RunPin()
        {
            if (IsPin)
            {
                presenter.Pin();
                if (OnPin != null) OnPin();
            }
            else
            {
                presenter.UnPin();
                if (OnUnPin != null) OnUnPin();
            }
        }

        private void pinButton_Click(object sender, EventArgs e)
        {
            // Reads the field, then assigns through the setter so the image, the presenter and the
            // events all follow the change.
            IsPin = !isPin;
        }

        private void AutoHidePanel_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the pin button in the top-right corner whenever the panel is resized.
            SetPinButtonData();
        }

        private void SetPinButtonData()
        {
            pinButton.Location = new Point(Width - PinImageSize, 0);
            pinButton.Size = new Size(PinImageSize, PinImageSize);
        }
    }
}
