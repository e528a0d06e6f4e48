using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
	/// <summary>
	/// Prompt for file size _desicion arguments
	/// </summary>
	public class PromptSizeDecisionEventArgs : System.EventArgs
	{
		/// <summary>
		/// File size mode
		/// </summary>
		public System.Action<FileSizeMode> SizeMode { get; }

		/// <summary>
		/// Constructs a new instance of <see cref="PromptSizeDecisionEventArgs"/>
		/// </summary>
		public PromptSizeDecisionEventArgs(System.Action<FileSizeMode> sizeMode) => SizeMode = sizeMode;
	}
}
