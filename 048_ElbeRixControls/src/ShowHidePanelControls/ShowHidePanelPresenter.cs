/*
 * Moves a host control's children in and out of a SplitContainer so a ShowHidePanel can either sit
 * pinned or be collapsed beside them. UnPin saves the panel's state and moves all of
 * ShowHideParent's children into the splitter's main panel. It then lets the subclass place the
 * show/hide control, fills the parent with the splitter and shows the panel. Pin removes the
 * splitter, moves the children back and restores the saved state. Subclasses supply the geometry
 * through the abstract members, and the isPin and isShow flags make repeated Pin or UnPin calls do
 * nothing and drive the show/hide toggle.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace ElbeRix.Controls.ShowHidePanelControls
{
    abstract class ShowHidePanelPresenter
    {
        protected SplitContainer ShowHideSplitter;
        protected SplitterPanel SplitterMainPanel;
        protected SplitterPanel SplitterShowHidePanel;
        protected int SplitterShowPanelSize;
        bool isShow;
        bool wasMouseUp;

        /// <summary>
        /// Used as the minimum size of both splitter panels, so neither side can shrink below 20
        /// pixels.
        /// </summary>
        protected const int SplitterHidePanelSize = 20; //do not change this one

        protected abstract void ShowPanelImpl();
        protected abstract void HidePanelImpl();
        protected abstract int GetSplitterShowPanelSizeFromShowHideControl();
        protected abstract int GetSplitterShowPanelSizeFromSplitterMoved();
        protected abstract void PutShowHideControl();        

        protected ShowHidePanel ShowHideControl { get; set; }
        protected ShowHidePanelState State { get; set; }
        public Control ShowHideParent { get; set; }
        public SwitchButton SwitchButton { get; protected set; }        

        /// <summary>
        /// Starts true to match ShowHidePanel's initial pinned state, so a first Pin call returns
        /// without touching any controls.
        /// </summary>
        bool isPin = true;

        protected ShowHidePanelPresenter(ShowHidePanel showHideControl)
        {
            ShowHideControl = showHideControl;
            State = new ShowHidePanelState();

            ShowHideSplitter = new SplitContainer();
            ShowHideSplitter.Panel1MinSize = SplitterHidePanelSize;
            ShowHideSplitter.Panel2MinSize = SplitterHidePanelSize;
            ShowHideSplitter.SplitterMoved += ShowHideSplitterSplitterMoved;
            ShowHideSplitter.MouseUp += ShowHideSplitterMouseUp;
            ShowHideSplitter.SizeChanged += ShowHideSplitter_SizeChanged;
        }

        public void Pin()
        {
            CheckShowHideParent();

            if (isPin)
                return;
            // Clearing the parent also removes the splitter itself, before the children are moved
            // back out of its main panel.
            ShowHideParent.Controls.Clear();
            MoveControls(SplitterMainPanel, ShowHideParent);
            State.LoadState(ShowHideControl);
            isPin = true;
        }

        public void UnPin()
        {
            CheckShowHideParent();

            if (!isPin)
                return;
            State.SaveState(ShowHideControl);
            MoveControls(ShowHideParent, SplitterMainPanel);
            PutShowHideControl();
            ShowHideParent.Controls.Add(ShowHideSplitter);
            ShowHideSplitter.Dock = DockStyle.Fill;
            // Read only after the show/hide control has been placed and the splitter docked to
            // fill the parent.
            SplitterShowPanelSize = GetSplitterShowPanelSizeFromShowHideControl();
            isPin = false;
            ShowPanel();
        }

        public void ShowPanel()
        {
            CheckShowHideParent();

            ShowPanelImpl();
            isShow = true;
        }

        public void HidePanel()
        {
            CheckShowHideParent();

            HidePanelImpl();
            isShow = false;
        }

        protected void ShowHideButton_Click(object sender, System.EventArgs e)
        {
            if (isShow)
                HidePanel();
            else
                ShowPanel();
        }

        private void ShowHideSplitter_SizeChanged(object sender, System.EventArgs e)
        {
            // While hidden, hiding is reapplied after every splitter resize, so the collapsed
            // layout is kept when the parent changes size.
            if (!isShow)
                HidePanelImpl();
        }

        private void ShowHideSplitterMouseUp(object sender, MouseEventArgs e)
        {
            wasMouseUp = true;
        }

        private void ShowHideSplitterSplitterMoved(object sender, SplitterEventArgs e)
        {
            // Only a move that follows a mouse-up on the splitter updates the remembered show
            // size. Any other move leaves it unchanged, and the flag is reset after each move that
            // is recorded.
            if (!wasMouseUp)
                return;
            SplitterShowPanelSize = GetSplitterShowPanelSizeFromSplitterMoved();
            wasMouseUp = false;
        }

        static void MoveControls(Control source, Control destination)
        {
            // Copies the children first, because adding a control to another parent takes it out
            // of source.Controls and would disturb the loop.
            var controls = new List<Control>();
            for (int i = 0; i < source.Controls.Count; ++i)
                controls.Add(source.Controls[i]);

            source.Controls.Clear();
            controls.ForEach((p) => { destination.Controls.Add(p); });
        }

        private void CheckShowHideParent()
        {
            if (ShowHideParent == null)
                throw new System.MemberAccessException("ShowHideParent not set");
        }
    }
}
