using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
	/// <summary>
	/// A row holds the controls laid out together at one position of the prompt.
	/// </summary>
	public class RowViewModel
	{
		public RowViewModel(IReadOnlyList<ControlViewModel> controls, int index)
		{
			Controls = controls;
			this.Index = index;
		}

		/// <summary>
		/// Controls in row
		/// </summary>
		public IReadOnlyList<ControlViewModel> Controls { get; }

		/// <summary>
		/// Which index in the prompt is that true
		/// </summary>
		public int Index { get; }

		/// <summary>
		/// First needs at least one control, and Second needs at least two; with fewer, the indexer
		/// throws.
		/// </summary>
		public ControlViewModel First => Controls[0];

		public ControlViewModel Second => Controls[1];
	}
}
