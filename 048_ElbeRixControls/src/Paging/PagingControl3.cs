/*
 * Lets the user page through results with first, previous, next and last buttons and a
 * "page/count" label. Set assigns both values directly without raising PageNumberChanged. The
 * buttons instead go through the private PageNumber setter, which refreshes the label and button
 * enablement before raising PageNumberChanged. Because enablement follows the current page,
 * button-driven moves stay within 1 to PageCount.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Resource.Properties;

namespace ElbeRix.Controls.Paging
{
    public partial class PagingControl3 : UserControl
    {       
        private int _pageNumber = 1;
        private int _pageCount = 1;

        public PagingControl3()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// Replaces the designer's text arrows with resource images once the control loads.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _goFirstButton.Text = _goPreviousButton.Text = _goNextButton.Text = _goLastButton.Text = "";

            _goFirstButton.Image = NcResources.first;
            _goPreviousButton.Image = NcResources.left;
            _goNextButton.Image = NcResources.right;
            _goLastButton.Image = NcResources.last;
        }

        /// <summary>
        /// Requires 1 &lt;= pageNumber &lt;= pageCount, which also forces pageCount &gt;= 1. For
        /// example, Set(1, 0) throws, naming pageCount, and Set(0, 5) throws, naming pageNumber.
        /// </summary>
        public void Set(int pageNumber, int pageCount)
        {
            if (pageNumber < 1)
            {
                throw new ArgumentOutOfRangeException("pageNumber");
            }
            if (pageNumber > pageCount)
            {
                throw new ArgumentOutOfRangeException("pageCount");
            }

            _pageCount = pageCount;
            _pageNumber = pageNumber;

            UpdateVisualState();
        }

        public event EventHandler PageNumberChanged;

        public int PageNumber
        {
            get { return _pageNumber; }
            private set
            {
                _pageNumber = value;

                UpdateVisualState();

                // Copies the delegate to a local before the null check, so the same delegate that
                // was tested is the one invoked.
                var changed = PageNumberChanged;
                if (changed != null)
                {
                    changed(this, EventArgs.Empty);
                }
            }
        }

        public int PageCount
        {
            get { return _pageCount; }
        }

        private void UpdateVisualState()
        {
            UpdateLabel();
            UpdateEnabledness();
        }

        private void UpdateLabel()
        {
            _pageNumLabel.Text = string.Format("{0}/{1}", PageNumber, PageCount);
        }

        /// <summary>
        /// For example, page 1 of 3 disables first and previous but enables next and last; page 3
        /// of 3 does the reverse; page 1 of 1 disables all four.
        /// </summary>
        private void UpdateEnabledness()
        {
            _goFirstButton.Enabled = _goPreviousButton.Enabled = (PageNumber > 1);
            _goLastButton.Enabled = _goNextButton.Enabled = (PageNumber < PageCount);
        }

        private void goFirstButton_Click(object sender, EventArgs e)
        {
            PageNumber = 1;
        }

        private void goPreviousButton_Click(object sender, EventArgs e)
        {
            // Previous is disabled on page 1, so this decrement cannot go below 1.
            PageNumber--;
        }

        private void goNextButton_Click(object sender, EventArgs e)
        {
            // Next is disabled on the last page, so this increment cannot pass PageCount.
            PageNumber++;
        }

        private void goLastButton_Click(object sender, EventArgs e)
        {
            PageNumber = PageCount;
        }
    }
}
