/*
 * Runs a delegate on a worker thread inside a modal dialog that shows a progress bar and a
 * timestamped, colour-coded log. Run resets the dialog, starts the delegate from the Shown event
 * and blocks in ShowDialog. When the task ends, its continuation moves HandleOperationDone onto
 * the UI thread, which logs failures, calls the caller's callback and then either closes the form
 * or enables OK or Cancel. The worker reports through the public members, which change controls on
 * the UI thread through Invoke. A threading timer stays stopped until AutoIncreaseProgress starts
 * it; it then moves the bar forward, and explicit progress updates and the end of the operation
 * stop it again.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Elberix.Connector.Shared.DesignTime;
using Timer = System.Threading.Timer;

namespace ElbeRix.Controls.Forms
{
    public partial class OperationProgressInfoForm : Form, IOperationProgressInfo
    {
        /// <summary>
        /// Backing value for IsCancelOperationSupported; its setter also enables the Cancel button.
        /// </summary>
        private bool isCancelOperationSupported;
        /// <summary>
        /// Set by Run and called from HandleOperationDone with the task's result.
        /// </summary>
        private Action<object> callbackMethod;
        /// <summary>
        /// Set when the task throws or when HasOperationFailed is set; Run and ResetStatus clear
        /// it, and while it is true HandleOperationDone leaves OK disabled.
        /// </summary>
        private bool hasOperationFailed;
        /// <summary>
        /// Ceiling and increment for timer-driven progress, written by AutoIncreaseProgress and
        /// read by Callback.
        /// </summary>
        private int maxAutoIncrease;
        private int stepAutoIncrease;
        /// <summary>
        /// Calls Callback on a thread-pool thread; a due time and period of -1 ms
        /// (Timeout.Infinite) keep it stopped, and every stop in this class is done that way.
        /// </summary>
        private readonly Timer timer;
        /// <summary>
        /// Owner for ShowDialog; when it is a Form, Run shows the dialog on that form's thread.
        /// </summary>
        private readonly IWin32Window parentForm;

        public OperationProgressInfoForm() : this(null)
        {
        }

        public OperationProgressInfoForm(IWin32Window parentForm)
        {
            InitializeComponent();
            this.parentForm = parentForm;
            // The timer is created stopped, so nothing moves the bar on its own until
            // AutoIncreaseProgress is called.
            this.timer = new Timer(Callback, null, TimeSpan.FromMilliseconds(-1), TimeSpan.FromMilliseconds(-1));
        }

        /// <summary>
        /// Blocks until the dialog closes. Because the delegate starts only from Shown,
        /// HandleOperationDone never runs against a form that has not been shown yet. closeWhenDone
        /// only presets the checkbox, which the user can still change during the run.
        /// </summary>
        public void Run(Func<object> runMethodDelegate, Action<object> callback,
            Predicate<Exception> handleExceptionExternally = null, bool clearLog = true, bool closeWhenDone = true)
        {
            // With clearLog false, entries from an earlier run on the same instance stay above the
            // new ones.
            if (clearLog)
            {
                this.listView1.Items.Clear();
            }

            this.progressBar1.Value = 0;
            // The cancel and failure flags of an earlier run are cleared here, as they are kept
            // until its result has been checked.
            this.hasOperationFailed = false;
            this.IsOperationCanceled = false;

            this.checkBoxCloseWhenDone.Checked = closeWhenDone;
            this.callbackMethod = callback;

            // The handler removes itself after its first call, so a later Run on the same instance
            // does not start the earlier delegate again when the dialog is shown next time.
            EventHandler onShown = null;
            onShown = (sender, args) =>
            {
                // The continuation runs whether the task succeeded or failed; a null predicate is
                // replaced by one that returns false for every exception.
                Task.Run(runMethodDelegate)
                    .ContinueWith(p => this.HandleOperationDone(p, handleExceptionExternally ?? (defaultValue => false)));

                this.Shown -= onShown;
            };
            this.Shown += onShown;
            // The owner's Invoke runs ShowDialog on the owner's UI thread and blocks the calling
            // thread until the dialog closes, so Run can be called from a worker thread.
            if (this.parentForm is Form parent)
            {
                this.TopMost = parent.TopMost;
                parent.Invoke((MethodInvoker)(() => this.ShowDialog(this.parentForm)));
            }
            else
            {
                this.ShowDialog(this.parentForm);
            }
        }

        /// <summary>
        /// Clears both flags and disables both buttons, but leaves the log, the bar and the
        /// checkbox as they are.
        /// </summary>
        public void ResetStatus()
        {
            this.hasOperationFailed = false;
            this.IsOperationCanceled = false;

            this.buttonOK.Enabled = false;
            this.buttonCancel.Enabled = false;
        }

        private void Callback(object state)
        {
            try
            {
                this.Invoke(new Action(() =>
                {
                    // The check runs on the UI thread, so it sees values set by IncreaseProgress
                    // or HandleOperationDone. The last step can pass the ceiling: with max 82 and
                    // step 5, 80 is below 82 and the bar ends at 85.
                    if (this.progressBar1.Value < this.maxAutoIncrease)
                    {
                        this.progressBar1.Value += this.stepAutoIncrease;
                    }
                }));
            }
            catch
            {
                // Any exception from the marshalled update, for example once the form's handle is
                // gone, stops the timer instead of letting it fail on every tick.
                timer.Change(TimeSpan.FromMilliseconds(-1), TimeSpan.FromMilliseconds( -1));
            }
        }

        /// <summary>
        /// Each completion passes through here twice: first on the continuation's pool thread,
        /// which only re-invokes on the UI thread and waits there, then on the UI thread where the
        /// work below is done.
        /// </summary>
        private void HandleOperationDone<T>(Task<T> task, Predicate<Exception> handleExceptionExternally)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    this.HandleOperationDone(task, handleExceptionExternally);
                }));

                return;
            }

            var hasFailed = false;
            var handled = false;
            var result = default(T);

            try
            {
                // Both buttons are disabled before the result is read. The cancel and failure
                // flags are kept for the checks below.
                this.buttonOK.Enabled = false;
                this.buttonCancel.Enabled = false;
                // Task.Result rethrows a failure wrapped in an AggregateException, so ex.Message
                // is the wrapper's text and the loop below logs the delegate's own messages.
                result = task.Result;
            }
            catch (Exception ex)
            {
                this.hasOperationFailed = true;
                hasFailed = true;

                // handled is set when the predicate returns false, so with the default predicate a
                // failed task skips the callback; a predicate that returns true lets the callback
                // run with default(T), here null.
                if (!handleExceptionExternally(ex))
                {
                    handled = true;
                }

                // AddLog drops every entry once IsOperationCanceled is set, so after a cancel
                // these error lines are not shown.
                this.AddLog(SourceLevels.Error, ex.Message);
                var innerException = ex.InnerException;

                while (innerException != null)
                {
                    this.AddLog(SourceLevels.Error, innerException.Message);
                    innerException = innerException.InnerException;
                }
            }

            if (!handled)
            {
                try
                {
                    // An exception from the callback is only logged as a warning and does not
                    // count as a failure.
                    this.callbackMethod?.Invoke(result);
                }
                catch (Exception ex)
                {
                    this.AddLog(SourceLevels.Warning, ex.Message);
                }
            }

            // hasFailed covers a throw in this run, while hasOperationFailed also covers a failure
            // reported through HasOperationFailed.
            if (!this.IsOperationCanceled && !hasFailed && !this.hasOperationFailed)
            {
                this.progressBar1.Value = this.progressBar1.Maximum;
                this.AddLog(SourceLevels.Information, "Operation complete");
            }

            // Only a throw in this run is tested here; a failure reported through
            // HasOperationFailed keeps the form open because that setter unchecks and disables the
            // checkbox.
            if (this.checkBoxCloseWhenDone.Checked && !hasFailed)
            {
                this.Close();
            }
            else
            {
                this.buttonOK.Enabled = !this.hasOperationFailed && !hasFailed;
            }
            // The timer is stopped and the bar reset even after Close. Cancel is enabled after a
            // failure, and because its DialogResult is Cancel, clicking it ends ShowDialog.
            timer.Change(TimeSpan.FromMilliseconds(-1), TimeSpan.FromMilliseconds(-1));
            this.progressBar1.Value = 0;
            this.buttonCancel.Enabled = this.hasOperationFailed || hasFailed;
        }

        /// <summary>
        /// The getter reads the caption directly; the setter changes it on the UI thread and blocks
        /// until that is done.
        /// </summary>
        public string HeaderMessage
        {
            get => this.Text;
            set => this.Invoke(new Action(() =>
            {
                this.Text = value;
            }));
        }

        /// <summary>
        /// interval, in milliseconds, is used as both due time and period. Example: max 80,
        /// interval 500, step 5 takes the bar from 0 to 80 in 16 ticks, about eight seconds, after
        /// which the timer keeps firing without moving it.
        /// </summary>
        public void AutoIncreaseProgress(int max, int interval, int step = 1)
        {
            this.maxAutoIncrease = max;
            this.stepAutoIncrease = step;

            this.timer.Change(interval, interval);
        }

        /// <summary>
        /// Ignored once the user has cancelled; any explicit increase also stops the auto-increase
        /// timer.
        /// </summary>
        public void IncreaseProgress(int increment)
        {
            if (this.IsOperationCanceled)
            {
                return;
            }

            this.Invoke(
                new Action(() =>
                {
                    this.progressBar1.Value += increment;
                    this.timer.Change(TimeSpan.FromMilliseconds(-1), TimeSpan.FromMilliseconds(-1));
                }));
        }

        /// <summary>
        /// Fills the bar and stops the timer; unlike IncreaseProgress it also acts after a cancel.
        /// </summary>
        public void IncreaseProgressToMax()
        {
            this.Invoke(
                new Action(() =>
                {
                    this.progressBar1.Value = this.progressBar1.Maximum;
                    this.timer.Change(TimeSpan.FromMilliseconds(-1), TimeSpan.FromMilliseconds(-1));
                }));
        }

        public int MaximumProgress
        {
            get => this.progressBar1.Maximum;
            set => this.Invoke(new Action(() => this.progressBar1.Maximum = value));
        }

        /// <summary>
        /// The framework's levels carry the same numbers as SourceLevels.
        /// </summary>
        public void AddLog(ElbeRix.Framework.Diagnostic.OperationProgressSourceLevels level, string log) => this.AddLog((SourceLevels)level, log);

        /// <summary>
        /// Adds a row with the local time in round-trip format and the text, coloured by level, and
        /// scrolls it into view; calls from other threads run again on the UI thread.
        /// </summary>
        public void AddLog(SourceLevels level, string log)
        {
            if (this.IsOperationCanceled)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => this.AddLog(level, log)));

                return;
            }

            var item = new ListViewItem(new[]{ DateTime.Now.ToString("o"), log});

            switch (level)
            {
                case SourceLevels.Critical:
                    item.ForeColor = Color.DarkRed;
                    break;
                case SourceLevels.Error:
                    item.ForeColor = Color.Red;
                    break;
                case SourceLevels.Warning:
                    item.ForeColor = Color.Orange;
                    break;
                case SourceLevels.Information:
                    item.ForeColor = Color.Blue;
                    break;
                // Off adds no row; Verbose and any level not listed are shown in black.
                case SourceLevels.Off:
                    return;
                default:
                    item.ForeColor = Color.Black;
                    break;
            }

            this.listView1.Items.Add(item);
            item.EnsureVisible();
        }

        /// <summary>
        /// Setting true lets the user press Cancel while the operation runs; the delegate has to
        /// read IsOperationCanceled itself, since nothing here stops the task.
        /// </summary>
        public bool IsCancelOperationSupported
        {
            get => this.isCancelOperationSupported;
            set => this.Invoke(new Action(
                () =>
                {
                    this.isCancelOperationSupported = value;
                    this.buttonCancel.Enabled = value;
                }));
        }

        public bool IsOperationCanceled { get; private set; }

        /// <summary>
        /// Lets the delegate report a failure without throwing: setting true disables OK, enables
        /// Cancel, unchecks and locks the close-when-done box and hides the bar. Setting false
        /// changes only the flag.
        /// </summary>
        public bool HasOperationFailed
        {
            get => this.hasOperationFailed;
            set
            {
                this.hasOperationFailed = value;

                if (this.hasOperationFailed)
                {
                    this.Invoke(new Action(
                        () =>
                        {
                            this.buttonOK.Enabled = false;
                            this.buttonCancel.Enabled = true;

                            this.checkBoxCloseWhenDone.Checked = false;
                            this.checkBoxCloseWhenDone.Enabled = false;

                            this.progressBar1.Visible = false;
                        }));
                }
            }
        }

        /// <summary>
        /// The log line is written before IsOperationCanceled is set, because AddLog ignores
        /// entries once that is true. After a failure no canceling line is written.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            if (!hasOperationFailed)
            {
                this.AddLog(SourceLevels.Information, "Canceling operation");
            }
            
            this.buttonCancel.Enabled = false;
            this.IsOperationCanceled = true;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Shows the selected row's time and text in a multiline text box in a modal child window;
        /// KeyPreview lets Escape reach the form's KeyUp and close it.
        /// </summary>
        private void listView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (this.listView1.SelectedItems.Count < 1)
            {
                return;
            }

            var form = new Form {KeyPreview = true};
            form.KeyUp += (o, args) =>
            {
                if (args.KeyCode == Keys.Escape)
                {
                    form.Close();
                }
            };
            var textBox = new TextBox
            {
                Text =
                    this.listView1.SelectedItems[0].SubItems[0].Text + "\r\n\r\n" +
                    this.listView1.SelectedItems[0].SubItems[1].Text,
                Dock = DockStyle.Fill,
                Font = this.listView1.Font,
                Multiline = true
            };
            
            form.Controls.Add(textBox);
            form.Icon = this.Icon;
            form.StartPosition = FormStartPosition.CenterParent;
            form.Size = new Size(300,450);
            form.ShowDialog(this);
        }

        /// <summary>
        /// The timer is stopped and disposed inside the same check as the designer's components
        /// container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
                this.timer.Change(TimeSpan.FromMilliseconds(-1), TimeSpan.FromMilliseconds( -1));
                this.timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
