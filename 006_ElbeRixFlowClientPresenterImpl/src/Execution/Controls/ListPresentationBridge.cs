/*
 * Presents a grouped, non-selectable list in which groups act as categories. Each row is addressed
 * by a position holding its row index within the group and the group index. Every row query
 * resolves its position through ToRow. Whether any row has a style, and the total row count, are
 * worked out once in the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation;
using ElbeRix.Flow.Client.Presenter.Shared.Branding;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class ListPresentationBridge : IListPresentationQuerist
    {
        private readonly ListPresentationItem _item;
        private readonly bool _hasRowStyles;
        private readonly int _totalAmountOfDataRows;
        private readonly StyleTemplateToColorCodeConverter _styleParser = new StyleTemplateToColorCodeConverter(new StrongItemStyleToColorConverter());

        public ListPresentationBridge(ListPresentationItem item)
        {
            _item = item;
            // Both values are computed once here, so they describe the rows present when the
            // bridge is built; styles are checked over AllRows, and the count comes from the group
            // rows.
            _hasRowStyles = _item.AllRows.Any(r => !string.IsNullOrEmpty(r.Style));
            // For groups of 3 and 2 rows this gives 5.
            _totalAmountOfDataRows = _item.Groups.Sum(x => x.Rows.Count);
        }

        public string Prompt()
        {
            return _item.Prompt;
        }

        public string SmallTextOfRow(ListPresentationPosition position)
        {
            return ToRow(position).SmallText;
        }

        public string LargeTextOfRow(ListPresentationPosition position)
        {
            return ToRow(position).LargeText;
        }

        public IMaybe<string> TitleOfCategory(int index)
        {
            var text = _item.Groups[index].Text;
            // A null or empty group text yields no value rather than an empty title.
            return string.IsNullOrEmpty(text) ? Actually.No<string>() : text.ToSome();
        }

        public IEnumerable<ListPresentationPosition> PositionsInCategory(int index)
        {
            // Positions are numbered from 0 within the group, so the third row of group 1 is (row
            // 2, group 1).
            return _item.Groups[index].Rows.Select((r, rIndex) => new ListPresentationPosition(rIndex, index));
        }

        public IMaybe<ColorCode> ColorOfRow(ListPresentationPosition position)
        {
            return _styleParser.Get(ToRow(position).Style);
        }

        public int NumberOfCategories()
        {
            return _item.Groups.Count;
        }

        private NonSelectableListRow ToRow(ListPresentationPosition position)
        {
            return _item.Groups[position.Group].Rows[position.Row];
        }

        public ListPresentationPosition ToPosition(int index, int group)
        {
            return new ListPresentationPosition(index, group);
        }

        public bool IsFirstItemOfCategory(ListPresentationPosition position)
        {
            // Only the row index is checked, so row 0 of any group is its first item.
            return position.Row == 0;
        }

        public IMaybe<string> Hyperlink(ListPresentationPosition position)
        {
            // A null or empty hyperlink is reported as none.
            if (string.IsNullOrEmpty(ToRow(position).Hyperlink))
            {
                return Actually.No<string>();
            }

            return ToRow(position).Hyperlink.ToSome();
        }

        public bool HasRowStyles()
        {
            return _hasRowStyles;
        }

        public int TotalAmountOfDataRows()
        {
            return _totalAmountOfDataRows;
        }
    }
}
