/*
 * Error dialog that shows an exception's user message beside an error icon, with optional Details
 * and Tech info sections that fold in and out. Bind copies the exception's texts into read-only
 * boxes and hides any toggle button whose text is empty. The Load handler then grows the form to
 * fit the message, records that as the full height, pins all controls to the top and collapses the
 * sections. Each toggle flips a flag and resizes the form to end just below the last visible
 * control. It also swaps the glyph on that toggle's button.
 */
using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Flow.Client;
using ElbeRix.Resource.Properties;

namespace Elberix.Flow.Studio.Common.Forms
{
    public partial class UserMessageExceptionFrom : Form
    {
        const int MIN_MESSAGE_BOX_WIDTH = 130;
        const int MIN_MESSAGE_BOX_HEIGHT = 53;

        /// <summary>
        /// Height after the message fit, with every section visible. RecalculateHeight falls back
        /// to it when tech info is shown.
        /// </summary>
        int FullHeight { get; set; }

        bool ShowDetails { get; set; }
        bool ShowTechnicalInfo { get; set; }

        public UserMessageExceptionFrom()
        {
            InitializeComponent();
            // Sizing waits for Load, so Bind has to run before the form is shown for its message
            // to be measured.
            Load += UserMessageExceptionDialog_Load;
            UpdateButtonsImage();
        }

        public void Bind(FlowClientUserMessageException userMessageException)
        {
            messageTextBox.Text = userMessageException.Message;
            messageTextBox.BackColor = SystemColors.Window;
            messageTextBox.ReadOnly = true;
            messageTextBox.TabStop = false;

            messageTextBox.Font = new Font("Segoe UI", 9);

            detailsTextBox.Text = userMessageException.DetailText;
            detailsTextBox.Font = new Font("Segoe UI", 9);
            detailsButton.Visible = !string.IsNullOrEmpty(userMessageException.DetailText);

            technicalInfoTextBox.Text = userMessageException.TechnicalInfo;
            technicalInfoTextBox.Font = new Font("Segoe UI", 9);
            technicalInfoButton.Visible = !string.IsNullOrEmpty(userMessageException.TechnicalInfo);

            // The designer title is kept unless the exception is flagged as a server failure.
            this.Text = userMessageException.IsServerFailureError ? "Server call error" : this.Text;
            messagePanel.Paint += MessagePanel_Paint;
        }

        private static void MessagePanel_Paint(object sender, PaintEventArgs e)
        {
            // Drawn at a fixed spot to the left of the message box, which starts at X 64.
            e.Graphics.DrawIcon(SystemIcons.Error, 25, 27);
        }

        private void UserMessageExceptionDialog_Load(object sender, System.EventArgs e)
        {
            // The fit must come first, then FullHeight is recorded, and only then does
            // DisplayDetails shrink the form. Otherwise FullHeight would hold the collapsed size.
            CalculateFormSize();

            FullHeight = Height;
            // Anchors switch to Top only after the fit, so the designer's stretch anchors widen
            // and heighten the message box during the resize. Later height changes only cut off
            // the bottom.
            SetAnchorAsTop();
            DisplayDetails();
        }

        private void CalculateFormSize()
        {
            float messageBoxWidthNeeded;
            float messageBoxHeightNeeded;

            using (Graphics graph = CreateGraphics())
            {
                SizeF size = graph.MeasureString(messageTextBox.Text, messageTextBox.Font);
                messageBoxWidthNeeded = size.Width;
                messageBoxHeightNeeded = size.Height;
            }

            // Wrapping is estimated by dividing the measured width by the box width and rounding
            // up. Example: text 800 wide and 20 high in a 380-wide box gives 2.1 + 0.5, rounded to
            // 3 lines, so 60 high.
            if (messageBoxWidthNeeded > messageTextBox.Width)
            {
                messageBoxHeightNeeded = messageBoxHeightNeeded *
                                         (int)System.Math.Round(messageBoxWidthNeeded / messageTextBox.Width + 0.5f, 0);
                messageBoxWidthNeeded = messageTextBox.Width;
            }
            else 
            {
                // A message that fits on one line moves down 10 pixels. Its measured width,
                // floored at 130, is used below, so the form can narrow.
                messageTextBox.Location = new Point(messageTextBox.Location.X, messageTextBox.Location.Y + 10);
            }

            messageBoxWidthNeeded = messageBoxWidthNeeded < MIN_MESSAGE_BOX_WIDTH
                ? MIN_MESSAGE_BOX_WIDTH
                : messageBoxWidthNeeded;
            
            messageBoxHeightNeeded = messageBoxHeightNeeded < MIN_MESSAGE_BOX_HEIGHT
                ? MIN_MESSAGE_BOX_HEIGHT
                : messageBoxHeightNeeded;

            // Height only grows. Width changes by the gap between the needed and the current box
            // width.
            var messageBoxHeightDiff = System.Math.Max(messageBoxHeightNeeded - messageTextBox.Height, 0);
            var messageBoxWidthDiff = messageBoxWidthNeeded - messageTextBox.Width;
            Width += (int)messageBoxWidthDiff;
            Height += (int)messageBoxHeightDiff;

            Screen sc = Screen.FromControl(this);
            // The vertical position uses the details panel's top instead of the full form height.
            DesktopLocation = new Point((sc.WorkingArea.Width - Width + 14) / 2, ((sc.WorkingArea.Height) - detailsPanel.Location.Y + 22) / 2);
        }

        private void detailsButton_Click(object sender, System.EventArgs e)
        {
            ShowDetails = !ShowDetails;
            DisplayDetails();
            UpdateButtonsImage();
        }

        private void technicalInfoButton_Click(object sender, System.EventArgs e)
        {
            ShowTechnicalInfo = !ShowTechnicalInfo;
            DisplayTechnicalInfo();
            UpdateButtonsImage();
        }

        private void DisplayDetails()
        {
            // Collapsed details: the form ends just below the Details button.
            if (!ShowDetails)
            {
                RecalculateHeight(detailsButton);
                return;
            }

            // When tech info exists, expanded details follow the tech info state. The form ends
            // below its button, or at full height if that section is shown.
            if (technicalInfoButton.Visible)
                DisplayTechnicalInfo();
            else
                RecalculateHeight(detailsPanel);
        }

        private void DisplayTechnicalInfo()
        {
            // Passing null makes RecalculateHeight fall back to FullHeight, so showing tech info
            // restores the full size.
            RecalculateHeight(ShowTechnicalInfo ? null : technicalInfoButton);
        }

        private void RecalculateHeight(Control control)
        {
            // Null-conditional arithmetic gives null for a null control. Example: the Details
            // button at Y 60, height 26, with a 25-pixel border gives 60 + 26 + 25 + 10 = 121.
            int? heightWithoutFormBorder = control?.Location.Y + control?.Height;
            int borderSize = Height - DisplayRectangle.Height;
            int? height = heightWithoutFormBorder + borderSize + 10;
            Height = height ?? FullHeight;
        }

        private void SetAnchorAsTop()
        {
            messagePanel.Anchor = detailsPanel.Anchor = technicalInfoPanel.Anchor = okButton.Anchor = detailsButton.Anchor = technicalInfoButton.Anchor = AnchorStyles.Top;
        }

        private void UpdateButtonsImage()
        {
            // GlyphUp marks an expanded section and GlyphDown a collapsed one.
            detailsButton.Image = ShowDetails ? NcResources.GlyphUp : NcResources.GlyphDown;
            technicalInfoButton.Image = ShowTechnicalInfo ? NcResources.GlyphUp : NcResources.GlyphDown;
        }
    }
}
