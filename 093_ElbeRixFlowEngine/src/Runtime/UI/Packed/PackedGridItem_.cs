/*
 * Packed grid input that PackedCalendarItem builds on. It carries the prompt, the column list,
 * item style, the raw cell data, keeper trinkets, extras, the selected row ids and the intrinsic
 * sort column and direction.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedGridItem_ : PackingContainer<PackedInputInteractionItem>
    {
        public PackedString Prompt
        {
            get;
            set;
        }

        public PackedList Columns
        {
            get;
            set;
        }

        public PackingContainer ItemStyle
        {
            get;
            set;
        }

        /// <summary>
        /// Cell data as a list of rows, where each row is a list of strings.
        /// </summary>
        public PackedObject<List<List<string>>> Data
        {
            get;
            set;
        }

        public PackingContainer KeeperTrinkets
        {
            get;
            set;
        }

        public PackedDictionary Extras
        {
            get;
            set;
        }

        /// <summary>
        /// Selected rows are identified by Guid, not by position.
        /// </summary>
        public PackedObject<List<Guid>> SelectedRowIds
        {
            get;
            set;
        }

        public PackedString IntrinsicSortedColumnIdOrEmpty
        {
            get;
            set;
        }

        /// <summary>
        /// The sort direction is kept apart from the sort column string.
        /// </summary>
        public PackedBoolean InstrisicSortingDescending
        {
            get;
            set;
        }
    }
}
