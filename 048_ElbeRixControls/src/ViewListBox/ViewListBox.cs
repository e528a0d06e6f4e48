/*
 * A scrolling top-down list that hosts one caller-supplied control per item in Rows, each wrapped
 * in a ViewListBoxRowControl. Changes to Rows run Rows_CollectionChanged, which asks the CreateRow
 * handler for controls and keeps the child order equal to the item order. MoveUp and MoveDown swap
 * items while that handler is suppressed and reorder the children by hand. Selection is an index
 * into Rows whose row is highlighted. UpdateRowAsync marks a row busy while a task runs and then
 * rebuilds its control. Lookups cast the Controls collection, so every child must be a row
 * control.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace ElbeRix.Controls.ViewListBox
{
	public sealed class ViewListBox : FlowLayoutPanel
	{
		public ViewListBox()
		{
            rows = new ObservableCollection<Object>();
            rows.CollectionChanged += new NotifyCollectionChangedEventHandler(Rows_CollectionChanged);
            
			this.BackColor = System.Drawing.Color.White;
			this.BorderStyle = BorderStyle.FixedSingle;
			this.FlowDirection = FlowDirection.TopDown;
			this.Margin = new Padding(0);
			this.Padding = new Padding(0);
			this.DoubleBuffered = true;
			this.AutoScroll = true;
			this.WrapContents = false;
            this.VScroll = true;
        }

        private readonly ObservableCollection<Object> rows;

        /// <summary>
        /// Callers add and remove items through this list. Each change rebuilds the affected rows
        /// and clears the selection.
        /// </summary>
        public IList<Object> Rows
        {
            get { return rows; }
        }

        /// <summary>
        /// When set, the first row control is marked locked, which paints it grey, after each
        /// handled collection change.
        /// </summary>
        public bool LockFirstRow
        { get; set; }

        ///<summary>Must run on UI thread.</summary>
        public void UpdateRow(int index)
        {
            UpdateRow(rows[index]);
        }

        ///<summary>Must run on UI thread.</summary>
        public void UpdateRow(object item)
        {
            // Replaces the row's inner control with a fresh one from CreateRow and keeps the row
            // control, and so its position, in place. Throws while the row is busy.
            ViewListBoxRowControl r = GetRowControl(item);
            if (r.IsBusy)
                throw new InvalidOperationException("The row is already being updated.");

            CreateRowEventArgs newRow = OnCreateRow(item);
            r.ReplaceChild(newRow.Control, newRow.SetBusyAction);
        }

        ///<summary>Must run on UI thread.</summary>
        public void MoveUp(object item)
        {
            ViewListBoxRowControl c = GetRowControl(item);
            int index = rows.IndexOf(item);
            // Assigning by index raises Replace, which the change handler would treat as a full
            // rebuild that also clears the selection. The flag skips that handling, and the child
            // is moved by hand below.
            supressCollectionChanged = true;
            if (index > 0)
			{
				object prevItem = rows[index - 1];
				rows[index - 1] = item;
				rows[index] = prevItem;
                this.Controls.SetChildIndex(c, index - 1);
                // The field is set directly, so no SelectionChanged is raised. The highlight needs
                // no update because it sits on the row control that moves with its item. For
                // example, with rows A, B, C and B selected (1), MoveUp(C) gives A, C, B, and the
                // selection becomes 2, still B.
                if (selectedIndex == index)
                    selectedIndex = index - 1;
                else if (selectedIndex == index - 1)
                    selectedIndex = index;
            }
            supressCollectionChanged = false;
        }

        ///<summary>Must run on UI thread.</summary>
        public void MoveDown(object item)
        {
			ViewListBoxRowControl c = GetRowControl(item);
			int index = rows.IndexOf(item);
            supressCollectionChanged = true;
            // The last item stays where it is.
            if (index < rows.Count - 1)
			{
				object nextItem = rows[index + 1];
				rows[index + 1] = item;
				rows[index] = nextItem;
                this.Controls.SetChildIndex(c, index + 1);
                if (selectedIndex == index)
                    selectedIndex = index + 1;
                else if (selectedIndex == index + 1)
                    selectedIndex = index;
            }
            supressCollectionChanged = false;
        }

        ///<summary>Must run on UI thread.</summary>
        public bool IsUpdatingRow(object item)
        {
            return GetRowControl(item).IsBusy;
        }

        public event EventHandler<UpdateRowEventArgs> StartedRowUpdate;
        public event EventHandler<UpdateRowEventArgs> EndedRowUpdate;

        ///<summary>Must run on UI thread.</summary>
        public bool HasUpdatingRows
        {
            get { return (from c in this.Controls.Cast<ViewListBoxRowControl>() where c.IsBusy select c).Any(); }
        }

        ///<summary>Must run on UI thread.</summary>
        public async Task UpdateRowAsync(object item, Task task)
        {
            ViewListBoxRowControl r = GetRowControl(item);
            if (r.IsBusy)
                throw new InvalidOperationException("The row is already being updated.");

            // Setting IsBusy calls the row's SetBusyAction, so the hosted control can show that it
            // is busy.
            r.IsBusy = true;
            if (this.StartedRowUpdate != null)
                StartedRowUpdate(this, new UpdateRowEventArgs { Item = item });
			
			try
			{
				// After the await the method resumes on the captured context, so the steps below
				// run on the UI thread when the call started there.
				await task;
			}
			catch
			{
				// On failure the row is only un-flagged and EndedRowUpdate is raised. Its control
				// is not rebuilt, and the exception propagates.
				r.IsBusy = false;
				if (this.EndedRowUpdate != null)
					EndedRowUpdate(this, new UpdateRowEventArgs { Item = item });

				throw;
			}
			
            // Busy must be cleared first, because UpdateRow throws for a busy row.
            r.IsBusy = false;
            UpdateRow(item);
            if (this.EndedRowUpdate != null)
                EndedRowUpdate(this, new UpdateRowEventArgs { Item = item });
        }

        public class UpdateRowEventArgs : EventArgs
        {
            public object Item
            { get; internal set; }
        }

        /// <summary>
        /// Filled in by a CreateRow handler. Control is required. SetBusyAction is optional and is
        /// called with the row control and the busy flag.
        /// </summary>
        public class CreateRowEventArgs : EventArgs
        {
            public Action<Control, bool> SetBusyAction;
            public object Item
            { get; internal set; }
            public Control Control
            { get; set; }
        }

        public event EventHandler<CreateRowEventArgs> CreateRow;
        public event EventHandler SelectionChanged;
        private int selectedIndex = -1;

        public int SelectedIndex
        {
            get { return selectedIndex; }
            // -1 clears the selection. SelectionChanged is raised on every assignment, even when
            // the index is unchanged.
            set
            {
                if (value < -1 || value > rows.Count)
                    throw new IndexOutOfRangeException();

                selectedIndex = value;
                this.UpdateRowSelectedState(selectedIndex);

                if (this.SelectionChanged != null)
                    this.SelectionChanged(this, EventArgs.Empty);
            }
        }

        ///<summary>Must run on UI thread.</summary>
        public object SelectedItem
        {
            get
            {
                if (selectedIndex >= 0)
                    return this.rows[this.SelectedIndex];
                
                return null;
            }
            set
            {
                // A null item clears the selection, and an item not in Rows throws.
                if (value == null)
                {
                    this.SelectedIndex = -1;
                    return;
                }

                int index = rows.IndexOf(value);
                if (index == -1)
                    throw new ArgumentException("The given item is not a part of the Rows collection");

                this.SelectedIndex = index;
            }
        }

        /// <summary>
        /// A press on the panel outside any row clears the selection. Presses on rows are handled
        /// by the row control.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.SelectedIndex = -1;
        }

        private ViewListBoxRowControl GetRowControl(object item)
        {
            // Matches by reference on the item each row control was built for.
            ViewListBoxRowControl rowControl = this.Controls.Cast<ViewListBoxRowControl>().FirstOrDefault(r => r.Item == item);
            if (rowControl == null)
                throw new ArgumentException("The given item is not a part of the Rows collection");
            return rowControl;
        }

        private CreateRowEventArgs OnCreateRow(object item)
        {
            if (this.CreateRow == null)
                throw new InvalidOperationException("The CreateRow event handler must have a subscriber.");

            CreateRowEventArgs args = new CreateRowEventArgs { Item = item };
            CreateRow(this, args);

            if (args.Control == null)
                throw new InvalidOperationException("The CreateRow event handler returned no control.");

            // Made transparent so the row control's selection or lock colour shows through the
            // hosted control.
            args.Control.BackColor = System.Drawing.Color.Transparent;
            return args;
        }

        bool supressCollectionChanged = false;
        void Rows_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.supressCollectionChanged)
                return;

            // Every handled change starts by clearing the selection, which raises
            // SelectionChanged.
            this.SelectedIndex = -1;
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (object oldItem in e.OldItems)
                {
                    var control = this.Controls.Cast<ViewListBoxRowControl>().First(r => r.Item == oldItem);
                    this.Controls.Remove(control);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // New rows are moved to the item's index so the child order follows Rows.
                int index = e.NewStartingIndex;
                foreach (object newItem in e.NewItems)
                {
                    CreateRowEventArgs newRow = OnCreateRow(newItem);
                    ViewListBoxRowControl control = new ViewListBoxRowControl(newRow.Control, this, newItem, newRow.SetBusyAction);
                    // For example, a list 300 pixels wide with a 17-pixel scroll bar gives rows
                    // 278 pixels wide, leaving room beside the scroll bar.
                    control.Width = ContentWidth - 5;
                    this.Controls.Add(control);
                    this.Controls.SetChildIndex(control, index++);
                }
            }
            else
            {
                // Replace, Move and Reset changes, such as Rows.Clear, rebuild every row from the
                // current Rows.
                this.Controls.Clear();
                foreach (object newItem in this.Rows)
                {
                    CreateRowEventArgs newRow = OnCreateRow(newItem);
                    ViewListBoxRowControl control = new ViewListBoxRowControl(newRow.Control, this, newItem, newRow.SetBusyAction);
                    control.Width = ContentWidth - 5;
                    this.Controls.Add(control);
                }
            }

            if (this.Controls.Count > 0 && this.LockFirstRow) 
                ((ViewListBoxRowControl)this.Controls[0]).IsLocked = true;
        }

        private int ContentWidth
        {
            get { return this.Width - SystemInformation.VerticalScrollBarWidth; }
        }

        private void UpdateRowSelectedState(int selectedIndex)
        {
            for (int index = 0; index < this.Controls.Count; index++)
            {
                ViewListBoxRowControl c = (ViewListBoxRowControl)this.Controls[index];
                c.IsSelected = index == selectedIndex;
            }
        }

        /// <summary>
        /// Keeps every row the same width as the list is resized.
        /// </summary>
        protected override void OnResize(EventArgs eventargs)
        {
            foreach (Control c in this.Controls)
            {
                c.Width = this.ContentWidth - 5;
            }
        }
    }
}
