/*
 * Adapts an image-selection item to the presenter, which addresses images by position. Each query
 * reads one cell of the item's Cells list. Selection changes are written back through the item and
 * then announced through the callback given to the constructor.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class ImageSelectionBridge : IImageSelectionQuerist, IImageSelectionMutator
    {
        private readonly Action _valueChangedAction;
        private readonly ImageSelectionItem _item;

        public ImageSelectionBridge(ImageSelectionItem item, Action valueChangedAction)
        {
            _valueChangedAction = valueChangedAction;
            _item = item;
        }

        /// <summary>
        /// Valid indices run from 0 to NumberOfItems() minus one; with three cells, index 2 is the
        /// last.
        /// </summary>
        public bool IsItemSelected(int index)
        {
            return _item.Cells[index].IsSelected;
        }

        public bool Multiselect()
        {
            return _item.Template.MultiSelect;
        }

        public int NumberOfItems()
        {
            return _item.Cells.Count;
        }

        public string Prompt()
        {
            return _item.Prompt;
        }

        public void SetItemSelected(int index, bool selected)
        {
            _item.SetCellSelection(index, selected);
            // Runs after the item is updated, so the callback already sees the new selection.
            _valueChangedAction();
        }

        public string TitleOfItem(int index)
        {
            return _item.Cells[index].Text;
        }

        public string UrlOfItem(int index)
        {
            return _item.Cells[index].Url;
        }
    }
}
