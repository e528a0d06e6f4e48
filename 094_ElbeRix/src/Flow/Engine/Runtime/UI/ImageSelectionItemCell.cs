/*
 * Describes one image choice: caption, image URL, position index and whether it is selected; only
 * IsSelected can be changed after construction, by the owning item.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI
{
	public class ImageSelectionItemCell
	{
		private string _text;
		private string _url;
		private bool _isSelected;
		private int _index;

		internal ImageSelectionItemCell(string text, string url, bool selected, int index)
		{
			this.Text = text; this.Url = url; this.IsSelected = selected; this.Index = index;
		}

		public string Text { get => _text; private set => _text = value; }
		public string Url { get => _url; private set => _url = value; }
		public bool IsSelected { get => _isSelected; set => _isSelected = value; }
		/// <summary>
		/// Index is the row position used to fetch the matching source record, not necessarily the
		/// position in the cell list.
		/// </summary>
		public int Index { get => _index; private set => _index = value; }
	}
}
