/*
 * Presents the inline signature control. Started and each update post ResolveValue, which gives
 * the view a loader for the stored signature or No when there is none. Open passes the instance
 * identifier and the full-screen presenter to the show action. The constructor subscribes to
 * signature updates, so a save or clear published by the full-screen page refreshes this view.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature
{
	using System;
	using System.IO;
	using System.Threading.Tasks;
	using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature.Fullscreen;
	using ElbeRix.Flow.Client.Presenter.Shared;
	using ElbeRix.Framework.Util;

	public class SignaturePresenter : ControlPresenter<ISignatureView>, ISignaturePresenter
	{
		private readonly ISignatureQuerist _querist;
		private readonly ISignatureMutator _mutator;
		private readonly ISignatureStrings _strings;
		private readonly ISignatureFullscreenPresenter _fullscreenSignaturePresenter;
		private readonly Action<SignatureInstanceId, ISignatureFullscreenPresenter> _showSignatureAction;

		public SignaturePresenter(ISignatureQuerist querist, ISignatureMutator mutator, ISignatureStrings strings,
			ISignatureFullscreenPresenter fullscreenSignaturePresenter, Action<SignatureInstanceId, ISignatureFullscreenPresenter> showSignatureAction,
			ISubscribable signatureUpdateSubscribable)
		{
			_querist = querist;
			_mutator = mutator;
			_strings = strings;
			_fullscreenSignaturePresenter = fullscreenSignaturePresenter;
			_showSignatureAction = showSignatureAction;


			OnOpen = new ActionStartableCommand(Open);
			OnClear = new ActionStartableCommand<IDialogViewer>(Clear);
			OnStarted = new UICommand(Started);
			// The subscription is made once, at construction; View is read only when the callback
			// runs.
			signatureUpdateSubscribable.Subscribe(() => View.Post(v => v.Update(ResolveValue())));
		}

		public IUICommand OnStarted { get; }
		public IStartableCommand OnOpen { get; }
		public IStartableCommand<IDialogViewer> OnClear { get; }

		public override void Initialize(ISignatureView view)
		{
			view.Initialize(_querist.Prompt());
		}

		private Task Started()
		{
			View.Post(v => v.Started(ResolveValue()));
			return Task.CompletedTask;
		}

		/// <summary>
		/// Returns a loader instead of the stream itself, so the stream is opened only if the view
		/// asks for it.
		/// </summary>
		private IMaybe<Func<Task<Stream>>> ResolveValue()
		{
			return _querist.HasValue()
				? Actually.Yes<Func<Task<Stream>>>(() => _querist.SignatureStream())
				: Actually.No<Func<Task<Stream>>>();
		}

		private void Open()
		{
			// The same full-screen presenter instance is handed over on every open.
			_showSignatureAction(_querist.InstanceIdentifier(), _fullscreenSignaturePresenter);
		}

		private void Clear(IDialogViewer viewer)
		{
			viewer.ShowQuestionDialog(_strings.Title, _strings.Message, true, _strings.Yes, _strings.No,
				() =>
				{
					_mutator.Clear();
					// This clear updates only this view directly and publishes nothing, unlike the
					// full-screen clear.
					View.Post(v => v.Update(ResolveValue()));
				},
				() => { },
				true);
		}

	}
}
