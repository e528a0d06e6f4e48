/*
 * Drives the full-screen signature page. Initialize posts the prompt and the clear label, and
 * Started hands the view a loader for the stored signature when there is one. Save and a confirmed
 * Clear change the stored signature through the mutator and then publish on the update publisher.
 * Publishing lets subscribers such as the inline signature control refresh their own views.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature.Fullscreen
{
	using System;
	using System.IO;
	using System.Threading.Tasks;
	using ElbeRix.Flow.Client.Presenter.Shared;
	using ElbeRix.Framework.Util;

	public class SignatureFullscreenPresenter : PagePresenter<ISignatureFullscreenView>, ISignatureFullscreenPresenter
	{
		private readonly ISignatureQuerist _querist;
		private readonly ISignatureMutator _mutator;
		private readonly ISignatureStrings _strings;
		private readonly IPublisher _signatureUpdatePublisher;

		public SignatureFullscreenPresenter(ISignatureQuerist querist, ISignatureMutator mutator, ISignatureStrings strings, IPublisher signatureUpdatePublisher)
		{
			_querist = querist;
			_mutator = mutator;
			_strings = strings;
			_signatureUpdatePublisher = signatureUpdatePublisher;
			
			OnInitialize = new ActionStartableCommand(Initialize);
			OnStarted = new UICommand(Started);
			OnSave = new UICommand<Func<Stream>>(Save);
			OnClear = new ActionStartableCommand<IDialogViewer>(Clear);
		}

		public IStartableCommand OnInitialize { get; }
		public IUICommand OnStarted { get; }
		public IUICommand<Func<Stream>> OnSave { get; }
		public IStartableCommand<IDialogViewer> OnClear { get; }

		private void Initialize()
		{
			View.Post(v => v.Initialize(_querist.Prompt(), _strings.Clear));
		}

		/// <summary>
		/// The view receives a function rather than a stream, so the signature stream is opened
		/// only when the view calls it. When there is no stored value, the view receives No.
		/// </summary>
		private Task Started()
		{
			View.Post(v => v.Started(_querist.HasValue()
				? Actually.Yes<Func<Task<Stream>>>(() => _querist.SignatureStream())
				: Actually.No<Func<Task<Stream>>>()));
			return Task.CompletedTask;
		}

		private void Clear(IDialogViewer viewer)
		{
			// Clearing happens only when the user confirms with Yes; the No action is empty, so
			// the signature stays unchanged.
			viewer.ShowQuestionDialog(_strings.Title, _strings.Message, true, _strings.Yes, _strings.No,
				() =>
				{
					_mutator.Clear();
					View.Post(v => v.Clear());
					// Publishing comes after the mutator clear, so subscribers that re-read the
					// querist see the cleared state.
					_signatureUpdatePublisher.Publish();
				},
				() => { },
				true);
		}

		private async Task Save(Func<Stream> stream)
		{
			// The publish waits for the save to finish; if Save throws, no update is published.
			await _mutator.Save(stream);
			_signatureUpdatePublisher.Publish();
		}
	}
}
