using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ElbeRix.Controls.TaskPanel
{
    /// <summary>
    /// This class is used to contains a control that is created asynchronous.<br/>
    /// Eg. you have a control, that requires data from the database, who takes a few seconds.<br/>
    /// Asynchronous loading will not lock the current thread, and will show a loading indicator instead.
    /// </summary>
    public partial class TaskPanel : UserControl
    {
        Control contentControl;

        private string idleText;
        private State state;
        private int loadVersion;

        /// <summary>
        /// The label starts out with IdleText. The loading label and progress bar are shown only by
        /// the calls below.
        /// </summary>
        public TaskPanel()
        {
            InitializeComponent();
            this.LoadingText = "Loading...";
            loadingLabel.Text = this.IdleText;
        }

        /// <summary>
        /// Set / get the loading text. Default text is "Loading..."
        /// </summary>
        [DefaultValue("Loading...")]
        public string LoadingText { get; set; }

        /// <summary>
        /// Set / get the idle text. If you set the idle text, the loading label will show the idle text when the loading spinner is not displayed. Default text is "(No Data)"
        /// </summary>
        [DefaultValue("(No Data)")]
        public string IdleText
        {
            get { return this.idleText; }
            set
            {
                this.idleText = value;
                // The label is only updated while idle, so a loading or error message already on
                // screen is not overwritten.
                if (this.state == State.Idle)
                {
                    this.loadingLabel.Text = value;
                }
            }
        }

        /// <summary>
        /// Occurs when the loading process is started through <see cref="SetContentControl{T}(Task{T})"/> call.
        /// </summary>
        public event EventHandler StartedLoading;

        /// <summary>
        /// Occurs when the loading process is finished through <see cref="SetContentControl{T}(Task{T})"/> call.
        /// </summary>
        public event EventHandler FinishedLoading;

        /// <summary>
        /// Is the loading process running at the moment
        /// </summary>
        public bool IsLoading { get { return this.state == State.Loading; } }

        /// <summary>
        /// Set the content control immediately.
        /// </summary>
        /// <param name="control"></param>
        public void SetContentControl(Control control)
        {
            SetContentControlImmediately(control);
        }

        /// <summary>
        /// Set the content control, once the loading task is set.
        /// </summary>
        public async Task SetContentControl<T>(Task<T> task) where T : Control
        {
            // The task is already running. This wraps it so both overloads share one path.
            await this.SetContentControl(() => task);
        }

        /// <summary>
        /// Set the content control, once the loading task is set.
        /// </summary>
        public async Task SetContentControl<T>(Func<Task<T>> task) where T : Control
        {
            // Any previous content is taken out before loading starts, so only the indicator is
            // visible. Removing it does not dispose it.
            if (this.contentControl != null)
            {
                this.panel.Controls.Remove(this.contentControl);
                this.contentControl = null;
            }

            // The state is set before StartedLoading is raised, so handlers already see IsLoading
            // as true.
            this.state = State.Loading;
            int version = ++this.loadVersion;
            this.loadingLabel.Text = this.LoadingText;
            this.loadingLabel.Visible = true;
            this.progressBar.Visible = true;

            if (this.StartedLoading != null)
                this.StartedLoading(this, null);

            try
            {
                // The await resumes on the captured context, so when called from the UI thread the
                // controls below are touched on that thread.
                T content = await task();
                if (version != this.loadVersion)
                    return;
                // A null result throws ArgumentNullException here, which the catch shows as an
                // error.
                this.SetContentControlImmediately(content);
            }
            catch (Exception ex)
            {
                // In the error state the label stays visible and shows the exception message in
                // place of the loading text.
                if (version != this.loadVersion)
                    return;
                this.state = State.Error;
                this.progressBar.Visible = false;
                this.loadingLabel.Text = ex.Message;

                errorIconPictureBox.Visible = true;
                this.errorIconPictureBox.Image = SystemIcons.Error.ToBitmap();
            }
            finally
            {
                // This is raised after both success and failure. Handlers use IsError to tell them
                // apart.
                if (this.FinishedLoading != null)
                    this.FinishedLoading(this, null);
            }
        }

        public bool IsError { get { return this.state == State.Error; } }

        public Control ContentControl { get { return this.contentControl; } }

        /// <summary>
        /// This returns to Idle and shows IdleText without the spinner or the error icon.
        /// </summary>
        public void RemoveContentControl()
        {
            if (this.contentControl != null)
            {
                this.panel.Controls.Remove(this.contentControl);
                this.contentControl = null;
            }

            this.loadingLabel.Visible = true;
            this.progressBar.Visible = false;
            this.errorIconPictureBox.Visible = false;
            this.loadingLabel.Text = this.IdleText;
            this.state = State.Idle;
        }

        /// <summary>
        /// Replaces any existing content and hides the loading label, progress bar and error icon.
        /// </summary>
        private void SetContentControlImmediately(Control control)
        {
            if (control == null) throw new ArgumentNullException("control");

            if (this.contentControl != null)
            {
                this.panel.Controls.Remove(this.contentControl);
                this.contentControl = null;
            }

            this.loadingLabel.Visible = this.progressBar.Visible = false;
            this.errorIconPictureBox.Visible = false;

            this.contentControl = control;
            this.panel.Controls.Add(control);
            this.state = State.Content;
            control.Dock = DockStyle.Fill;
            Console.WriteLine();
        }

        private enum State
        {
            Idle,
            Loading,
            Content,
            Error
        }
    }
}
