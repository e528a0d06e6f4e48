/*
 * A paging strip for a list: Reload takes the current page and page count, rebuilds centered
 * page-number labels, shows the previous/next chevrons only where a step is possible, and shows a
 * go-to box only when the page list is shortened with dots. Clicking a number, a chevron, the
 * go-to arrow, pressing Enter, or picking a row count updates PageNum and PageSize and raises
 * PagingClicked. Nothing inside the control redraws after that event; the labels change only on
 * the next Reload. StartPageNum keeps the page last loaded, while PageNum holds the page being
 * requested.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Resource.Properties;

namespace ElbeRix.Controls.Paging {
    public partial class PagingControl : UserControl {
        private Font LabelFont { get; } = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point);

        /// <summary>
        /// Between a user action and the next Reload this may differ from StartPageNum.
        /// </summary>
        public int PageNum { get; private set; }
        public int PageSize { get; private set; }
        /// <summary>
        /// Page from the last Reload; it marks the selected label and is the base for chevron steps
        /// and the go-to comparison.
        /// </summary>
        private int StartPageNum { get; set; }
        private int PageCount { get; set; }

        public event Action PagingClicked;

        public const string PAGING_DOTS = "...";

        public PagingControl() {
            InitializeComponent();

            PageCount = 1;
            PageNum = StartPageNum = 1;
            PageSize = 40;

            goToPageLabel.MouseEnter += (s, e) => MouseEnterLabelColor(goToPageLabel);
            goToPageLabel.MouseLeave += (s, e) => MouseLeaveLabelColor(goToPageLabel);
            goToPageLabel.Click += (s, e) => GoToPageLabelClicked();

            pageNumNumericControl.SetValue(string.Empty, false);
            // The go-to box is cleared above before this callback is attached.
            pageNumNumericControl.NumericValueChanged = PageNumChanged;
            pageNumNumericControl.KeyPress += PageNumNumericControl_KeyPress;

            rowsEnumControl.ReloadItems(new List<object> { 10, 20, 30, 40, 50 });
            // PageSize is selected before SelectedItemChanged is attached, so the initial
            // selection cannot reach PageSizeChanged.
            rowsEnumControl.SetValue(PageSize, false);
            rowsEnumControl.SelectedItemChanged = PageSizeChanged;

            previousLabel.MouseEnter += (s, e) => previousLabel.Image = new Icon(NcResources.br_prev_hover, 16, 16).ToBitmap();
            previousLabel.MouseLeave += (s, e) => previousLabel.Image = new Icon(NcResources.br_prev, 16, 16).ToBitmap();

            nextLabel.MouseEnter += (s, e) => nextLabel.Image = new Icon(NcResources.br_next_hover, 16, 16).ToBitmap();
            nextLabel.MouseLeave += (s, e) => nextLabel.Image = new Icon(NcResources.br_next, 16, 16).ToBitmap();
        }

        private void PageNumNumericControl_KeyPress(object sender, KeyPressEventArgs e) {
            if (e.KeyChar == (char)Keys.Enter)
                GoToPageLabelClicked();
        }

        public void Reload(int pageNum, int pageCount) {
            try {
                //New values
                PageCount = pageCount;
                // Both page fields take the normalized value, so the loaded and requested page
                // agree after a reload.
                StartPageNum = PageNum = PagingDisplayElementsCalculator.NormalizePageNum(pageNum, pageCount);
                pageNumNumericControl.SetValue(string.Empty, true);

                //Chevrons
                previousLabel.Visible = PageNum > 1;
                nextLabel.Visible = PageNum < PageCount;

                //Numbers panel
                List<Control> oldLabels = labelsPanel.Controls.Cast<Control>().ToList();
                labelsPanel.Controls.Clear();
                oldLabels.ForEach(c => c.Dispose());

                CalculatePagingLabels()
                    .ForEach(l => labelsPanel.Controls.Add(l));
            } catch (Exception exception) {
                // Any failure is shown in a message box rather than thrown to the caller.
                MessageBox.Show("Reload paging control exception: " + exception.Message, "Paging exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Typing only records the request; an empty box falls back to StartPageNum, and no event
        /// fires until the arrow or Enter.
        /// </summary>
        private void PageNumChanged(object value, bool isScriptValue) {
            string numValue = value?.ToString();
            PageNum = string.IsNullOrEmpty(numValue) ?
                                                     StartPageNum :
                                                     PagingDisplayElementsCalculator.NormalizePageNum(int.Parse(numValue), PageCount);
        }

        private void PageSizeChanged(object value, bool isScriptValue) {
            if (value == null)
                return;

            int newPageSize = int.Parse(value.ToString());
            // Reselecting the same size does nothing; a new size restarts at page 1 and clears the
            // go-to box before notifying.
            if (newPageSize == PageSize)
                return;

            PageSize = newPageSize;
            PageNum = 1;
            pageNumNumericControl.SetValue(string.Empty, true);

            PagingClicked?.Invoke();
        }

        private void GoToPageLabelClicked() {
            // When the request equals the loaded page, whether the box is empty or holds that same
            // number, the box is cleared and no event is raised.
            if (PageNum == StartPageNum) {
                pageNumNumericControl.SetValue(string.Empty, true);
                return;
            }

            PagingClicked?.Invoke();
        }

        private List<Label> CalculatePagingLabels() {
            List<string> elements = PagingDisplayElementsCalculator.CalculateElements(StartPageNum, PageCount);

            bool useHiders = elements.Contains(PAGING_DOTS);
            // The go-to box and arrow appear only when dots hide some page numbers.
            pageNumNumericControl.Visible = goToPageLabel.Visible = useHiders;

            List<Label> resultLabels = elements.Select(CreateLabel).ToList();

            int labelsTextWidth = resultLabels.Sum(l => l.Width);
            // Centers the row, e.g. a 200-wide panel with labels summing to 60 starts at 100 - 30
            // = 70, and each label follows the previous one.
            int width = (labelsPanel.Width / 2) - (labelsTextWidth / 2);
            foreach (Label label in resultLabels) {
                label.Location = new Point(width, 0);
                width += label.Width;

                // The current page is found by comparing label text with StartPageNum.
                bool isSelected = label.Text == StartPageNum.ToString();

                if (isSelected)
                    label.ForeColor = Color.Blue;

                // Dots and the current page get no hover colors or click handler.
                if (label.Text == PAGING_DOTS || isSelected)
                    continue;

                label.MouseEnter += (s, e) => MouseEnterLabelColor(label);
                label.MouseLeave += (s, e) => MouseLeaveLabelColor(label);
                label.Click += (s, e) => {
                    PageNum = int.Parse(label.Text);
                    PagingClicked?.Invoke();
                };
            }

            return resultLabels;
        }

        private Label CreateLabel(string labelText) {
            // Measuring with LabelFont gives each label its real width, which the centering sum
            // depends on.
            var width = TextRenderer.MeasureText(labelText, LabelFont);
            return new Label {
                Text = labelText,
                Anchor = AnchorStyles.None,
                ForeColor = Color.Black,
                Font = LabelFont,
                Margin = Padding.Empty,
                Width = width.Width
            };
        }

        private static void MouseEnterLabelColor(Control label) {
            label.ForeColor = Color.DeepSkyBlue;
        }

        private static void MouseLeaveLabelColor(Control label) {
            label.ForeColor = Color.Black;
        }

        private void previousLabel_Click(object sender, EventArgs e) {
            // Steps from the loaded page, clamped to 1; with StartPageNum 1 this stays 1.
            PageNum = Math.Max(1, StartPageNum - 1);
            PagingClicked?.Invoke();
        }

        private void nextLabel_Click(object sender, EventArgs e) {
            // Clamped to PageCount, e.g. StartPageNum 5 of 5 stays 5.
            PageNum = Math.Min(PageCount, StartPageNum + 1);
            PagingClicked?.Invoke();
        }
    }
}
