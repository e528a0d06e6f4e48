using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature.Fullscreen;
using ElbeRix.Flow.Client.Presenter.Shared;
using System;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
	/// <summary>
	/// SignatureCapture view-model
	/// </summary>
	public class SignatureFullscreenViewModel : ViewModel, ISignatureFullscreenView
	{
		#region Events

		/// <summary>
		/// Clear was requested
		/// </summary>
		public event EventHandler OnClear;

		/// <summary>
		/// Control was initialized
		/// </summary>
		public event EventHandler OnStarted;

		/// <summary>
		/// Control is closing
		/// </summary>
		public event EventHandler OnClose;

		#endregion Events

		#region Fields
		/// <summary>
		/// On save cmd
		/// </summary>
		private readonly Cmd<Func<Stream>> _onSaveCmd;

		/// <summary>
		/// On clear command
		/// </summary>
		private readonly Cmd<IDialogViewer> _onClearCmd;

		/// <summary>
		/// Signature presenter
		/// </summary>
		private readonly ISignatureFullscreenPresenter _presenter;

		#endregion Fields

		#region Constructor

		/// <summary>
		/// Constructs a new instance of <see cref="SignatureFullscreenViewModel"/>
		/// </summary>
		public SignatureFullscreenViewModel(ISignatureFullscreenPresenter presenter)
		{
			// Save context...
			_presenter = presenter;

			// Run async commands...
			_onSaveCmd = new Cmd<Func<Stream>>(func => presenter.OnSave.InLoadMask(this).Run(func).ContinueWith(_ => OnClose?.Invoke(this, EventArgs.Empty)), true);
			// Clear passes the dialog viewer through to the presenter unchanged.
			_onClearCmd = new Cmd<IDialogViewer>(viewer => presenter.OnClear.Run(viewer), true);

			// Enroll and initialize...
			_presenter.Enrol(this);
			// The presenter is enrolled before OnInitialize runs so that Initialize and Started
			// can call back into this view.
			_presenter.OnInitialize.Start();
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// Prompt text
		/// </summary>
		public string Prompt { get; private set; }

		/// <summary>
		/// Savve command
		/// </summary>
		public System.Windows.Input.ICommand SaveCommand => _onSaveCmd;

		/// <summary>
		/// Clear command
		/// </summary>
		public System.Windows.Input.ICommand ClearCommand => _onClearCmd;

		/// <summary>
		/// Value
		/// </summary>
		public ElbeRix.Framework.Util.IMaybe<Func<Task<Stream>>> Value { get; private set; } = ElbeRix.Framework.Util.Actually.No<Func<System.Threading.Tasks.Task<System.IO.Stream>>>();

		/// <summary>
		/// Clear text
		/// </summary>
		public string ClearString { get; private set; }

		#endregion Properties

		/// <summary>
		/// Clear button press from UI
		/// </summary>
		public void Clear()
			=> OnClear?.Invoke(this, EventArgs.Empty);

		/// <summary>
		/// Handle UI initialize
		/// </summary>
		public void Initialize(string prompt, string clear)
		{
			// Set...
			this.Prompt = prompt;
			// There is no property notification, so the view is expected to read these values
			// after the OnStarted event.
			this.ClearString = clear;

			// Invoke...
			_presenter.OnStarted.InLoadMask(this).Run();
		}

		/// <summary>
		/// Handle first update from presenter
		/// </summary>
		public Task Started(ElbeRix.Framework.Util.IMaybe<Func<Task<Stream>>> value)
		{
			// Set...
			Value = value;

			// Notify the UI...
			OnStarted?.Invoke(this, EventArgs.Empty);

			// We're done...
			return Task.CompletedTask;
		}
	}
}
