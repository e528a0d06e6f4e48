/*
 * Hosts one row of a ViewListBox: a single child control docked to fill it, with the row's
 * background showing its state. Mouse presses and focus entering the child or the row select this
 * row's item in the owning list. The busy flag is passed to an optional callback.
 */
using System;
using System.Windows.Forms;

namespace ElbeRix.Controls.ViewListBox
{
    internal class ViewListBoxRowControl : ContainerControl
    {
        public ViewListBoxRowControl(Control child, ViewListBox listBox, object item, Action<Control, bool> setBusyFunction)
        {
            this.listBox = listBox;
            this.Item = item;
            this.Margin = new Padding(0);
            this.Padding = new Padding(0);
            ReplaceChild(child, setBusyFunction);
        }

        public bool IsBusy
        {
            get { return busy; }
            set
            {
                // The callback gets this row control, not the hosted child.
                busy = value;
                if (this.setBusyFunction != null)
                    this.setBusyFunction(this, value);
            }
        }

        bool selected = false;
        bool isLocked = false;
        readonly ViewListBox listBox;
        Action<Control, bool> setBusyFunction;
        bool busy;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            listBox.SelectedItem = this.Item;
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Height is taken from the new child before it is docked, so the row keeps the child's own
        /// height. The child's MouseDown and Enter are hooked because presses on the child do not
        /// reach this control's OnMouseDown.
        /// </summary>
        public void ReplaceChild(Control newChild, Action<Control, bool> setBusyFunction)
        {
            this.Controls.Clear();
            this.Height = newChild.Height;
            newChild.Dock = DockStyle.Fill;
            this.Controls.Add(newChild);
            this.setBusyFunction = setBusyFunction;


            newChild.MouseDown += Child_MouseDown;
            newChild.Enter += Child_Enter;
        }

        private void Child_Enter(object sender, EventArgs e)
        {
            listBox.SelectedItem = this.Item;
        }

        private void Child_MouseDown(object sender, MouseEventArgs e)
        {
            listBox.SelectedItem = this.Item;
        }

        /// <summary>
        /// A locked row stays light grey whatever its selection, though the selected flag is still
        /// stored.
        /// </summary>
        public bool IsSelected
        {
            get { return this.selected; }
            set
            {
                this.selected = value;
                if (this.isLocked)
                {
                    this.BackColor = System.Drawing.Color.LightGray;
                    return;
                }
                
                if (value)
                    this.BackColor = System.Drawing.Color.LightBlue;
                else
                    this.BackColor = System.Drawing.Color.White;
            }
        }

        public bool IsLocked
        {
            get { return this.isLocked; }
            set
            {
                this.isLocked = value;
                // Reapplies the stored selection so the colour updates at once.
                this.IsSelected = this.selected;
            }
        }

        public object Item
        { get; private set; }
    }
}
