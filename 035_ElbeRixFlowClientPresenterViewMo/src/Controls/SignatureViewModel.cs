using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Shared;
using System;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
	/// <summary>
	/// SignatureCapture view-model
	/// </summary>
	public class SignatureViewModel : ControlViewModel, ISignatureView
	{
		#region Fields

		/// <summary>
		/// On open cmd
		/// </summary>
		private readonly Cmd _onOpenCmd;

		/// <summary>
		/// On clear command
		/// </summary>
		private readonly Cmd<IDialogViewer> _onClearCmd;

		/// <summary>
		/// Signature presenter
		/// </summary>
		private readonly ISignaturePresenter _presenter;

		#endregion Fields

		#region Constructor

		/// <summary>
		/// Constructs a new instance of <see cref="SignatureViewModel"/>
		/// </summary>
		public SignatureViewModel(ISignaturePresenter presenter, Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
		{
			// Save context...
			_presenter = presenter;

			// Run async commands...
			_onOpenCmd = new Cmd(() => presenter.OnOpen.Start(), true);
			// The open command starts the presenter action without awaiting it; clear runs with
			// the supplied dialog viewer.
			_onClearCmd = new Cmd<IDialogViewer>(viewer => presenter.OnClear.Run(viewer), true);

			// Enroll and get started...
			presenter.Enrol(this);
			// Enrol comes before start so that the presenter's callbacks find this view.
			presenter.OnInitialize.Start();
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// Prompt text
		/// </summary>
		public string Prompt { get; private set; }

		/// <summary>
		/// Openpress command
		/// </summary>
		public System.Windows.Input.ICommand OpenCommand => _onOpenCmd;

		/// <summary>
		/// Clear command
		/// </summary>
		public System.Windows.Input.ICommand ClearCommand => _onClearCmd;

		/// <summary>
		/// Value
		/// </summary>
		public ElbeRix.Framework.Util.IMaybe<Func<Task<Stream>>> Value { get; private set; } = ElbeRix.Framework.Util.Actually.No<Func<System.Threading.Tasks.Task<System.IO.Stream>>>();

		#endregion Properties

		/// <summary>
		/// Accept visitor
		/// </summary>
		public override T Accept<T>(IControlViewModelVisitor<T> visitor)
			=> visitor.Visit(this);

		/// <summary>
		/// Handle UI initialize
		/// </summary>
		/// <param name="prompt"></param>
		public void Initialize(string prompt)
		{
			// Set...
			this.Prompt = prompt;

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

			// We're done...
			return Task.CompletedTask;
		}

		/// <summary>
		/// Event raised when the value has been updated (aka saved)
		/// </summary>
		public event EventHandler OnValueUpdated;

		/// <summary>
		/// Handle subsequent presenter update
		/// </summary>
		public Task Update(ElbeRix.Framework.Util.IMaybe<Func<Task<Stream>>> value)
		{
			// Set...
			Value = value;

			// Notify the UI...
			OnValueUpdated?.Invoke(this, EventArgs.Empty);

			// We're done...
			return Task.CompletedTask;
		}
	}
}
