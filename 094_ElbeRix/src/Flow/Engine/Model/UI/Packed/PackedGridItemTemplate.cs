using System;
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    /// <summary>
    /// Grid input item that scans a list property and shows it through column templates.
    /// </summary>
    public class PackedGridItemTemplate : PackingContainer<PackedInputInteractionItemTemplate>
    {
        /// <summary>
        /// A bracketed path string such as [page2].[Timesheet], kept as plain text and not checked
        /// here.
        /// </summary>
        private PackedString source;
        private PackingContainer prompt;
        private PackedList columnTemplates;
        /// <summary>
        /// Guid list packed as one object; its entries are not checked against the column templates
        /// here.
        /// </summary>
        private PackedObject<List<Guid>> writeOrder;
        /// <summary>
        /// Keeper trinkets keep branch data in each row even when no column points to it.
        /// </summary>
        private PackedObject<List<string>> keeperTrinketNames;
        /// <summary>
        /// Extra trinkets are appended to each row on submit, for example TimeZoneID and
        /// WorkingTimeZoneID.
        /// </summary>
        private PackedObject<List<string>> extraTrinketNames;
        private PackedBoolean allowAdd;
        private PackedBoolean allowDelete;
        private PackedBoolean isSelectable;
        private PackedBoolean multiSelect;
        /// <summary>
        /// When change tracking is on, code that walks the list has to skip rows whose IsModified
        /// is false.
        /// </summary>
        private PackedBoolean useChangeTracking;
        /// <summary>
        /// Style template that columns are set off with, packed as a container.
        /// </summary>
        private PackingContainer itemStyleTemplate;

        /// <summary>
        ///     The collection holding the list property this grid is scanning. For example, when activity input scanning a
        ///     timesheet, this would be [page2].[Timesheet]
        /// </summary>
        public PackedString Source
        {
            get => source;
            set => source = value;
        }

        public PackingContainer Prompt
        {
            get => prompt;
            set => prompt = value;
        }

        /// <summary>
        ///     A list of column templates that the grid should use to pretty print the collection header and its values
        /// </summary>
        public PackedList ColumnTemplates
        {
            get => columnTemplates;
            set => columnTemplates = value;
        }

        public PackedObject<List<Guid>> WriteOrder
        {
            get => writeOrder;
            set => writeOrder = value;
        }

        /// <summary>
        ///     These are trinkets that point to branches within each list containing data we want to keep even if the columns
        ///     don't point to leaf properties on the target schema type
        /// </summary>
        public PackedObject<List<string>> KeeperTrinketNames
        {
            get => keeperTrinketNames;
            set => keeperTrinketNames = value;
        }

        /// <summary>
        ///     These are trinkets we want to add at the end of each row when submitting data to the server.  These could for
        ///     instance be TimeZoneID and WorkingTimeZoneID, where WorkingTimeZone is the time zone of the person doing the data
        ///     collection and TimeZoneID is the client-site timezone.  Server knows how to use these to convert as appropriate
        /// </summary>
        public PackedObject<List<string>> ExtraTrinketNames
        {
            get => extraTrinketNames;
            set => extraTrinketNames = value;
        }

        /// <summary>
        ///     True if we want the data collector to be able to add rows
        /// </summary>
        public PackedBoolean AllowAdd
        {
            get => allowAdd;
            set => allowAdd = value;
        }

        /// <summary>
        ///     True if we want the data collector to be able to delete rows
        /// </summary>
        public PackedBoolean AllowDelete
        {
            get => allowDelete;
            set => allowDelete = value;
        }

        /// <summary>
        ///     Indicates whether the choose button should be visible if we're allowing them to create new ones
        /// </summary>
        public PackedBoolean IsSelectable
        {
            get => isSelectable;
            set => isSelectable = value;
        }

        /// <summary>
        ///     This will tell the Choose button whether to return a single entity for single select activities, or a list of
        ///     entities for multi select
        /// </summary>
        public PackedBoolean MultiSelect
        {
            get => multiSelect;
            set => multiSelect = value;
        }

        /// <summary>
        ///     Indicates whether the grid should set IsModified on columns and rows whenever data changes. This will require
        ///     algorithms that iterate the list to ignore rows where IsModifed is false.
        /// </summary>
        public PackedBoolean UseChangeTracking
        {
            get => useChangeTracking;
            set => useChangeTracking = value;
        }

        /// <summary>
        ///     A style that columns are set off with
        /// </summary>
        public PackingContainer ItemStyleTemplate
        {
            get => itemStyleTemplate;
            set => itemStyleTemplate = value;
        }
    }
}
