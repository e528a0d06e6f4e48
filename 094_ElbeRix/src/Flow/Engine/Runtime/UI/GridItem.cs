/*
 * An input item showing a grid of columns and rows, whose output is a table trinket built from its
 * rows. On both construction paths, each column gets a back-reference to this grid. Rows are added
 * through AppendRow and removed through DeleteRow, and the template's flags guard both. Pack
 * stores each visible row's saved values, the selected row ids, the per-row extras keyed by short
 * guid, and the outer trinkets. The packed constructor rebuilds the rows in that order and then
 * restores selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    /// <summary>
    /// A grid control.
    /// </summary>
	public class GridItem : InputInteractionItem, ICanBePacked
	{
		/// <summary>
		/// The trinket space handed to every new or restored row. It is packed as KeeperTrinkets so
		/// that rows rebuilt after unpacking receive the same trinkets.
		/// </summary>
		private readonly ITrinketSpace outerTrinkets;

		internal GridItem(GridItemTemplate template, IInteractionItemHabitat habitat, ITrinketSpace outerTrinkets, GridColumnCollection columns, GridRowCollection rows, String prompt)
			: base(template, habitat)
		{
		    this.Rows = rows;
			this.Columns = columns;
            // The columns need this back-reference, and the packed constructor repeats the
            // assignment.
            Columns.ForEach(c => c.Grid = this);

			this.outerTrinkets = outerTrinkets;

			Prompt = prompt;
		}

        public String Prompt { get; set; }

        public TemplateString Style { get { return GridItemTemplate.ItemStyleTemplate; } }

		public GridItemTemplate GridItemTemplate => (GridItemTemplate)Template;

		protected override Trinket ToTrinket(ITrinketSpace trinkets, IExecutionContext context)
		{
		    // The output names are the column output names plus the template's extra names.
		    // RowState is appended when change tracking is on, and IsSelected when selection is
		    // on.
		    var names = Columns.Select(c => c.OutputName).Concat(GridItemTemplate.ExtraTrinketNames);
			if (GridItemTemplate.UseChangeTracking)
			    names = names.And("RowState");
			if (GridItemTemplate.IsSelectable)
			    names = names.And("IsSelected");

		    // With change tracking, every row in AllRows is written, so RowState can describe rows
		    // that are no longer visible. Otherwise only visible rows are written.
		    var rowsToSave = GridItemTemplate.UseChangeTracking ? Rows.AllRows : Rows.VisibleRows;

            var t = new RecordTrinketEnumerableReader(rowsToSave.Select(r => r.ToRecordTrinket(Columns, true, GridItemTemplate)), names);
			return context.TableFactory.CreateTableTrinket(t, names);
		}

		#region Accessors

        /// <summary>
        /// The columns of the grid
        /// </summary>
		public GridColumnCollection Columns { get; set; }

        /// <summary>
        /// The rows of the grid
        /// </summary>
		public GridRowCollection Rows { get; set; }

		#endregion

		#region GridItemTemplate properties

		public bool AllowAdd => GridItemTemplate.AllowAdd;

		public bool AllowDelete => GridItemTemplate.AllowDelete;

		public bool IsSelectable => GridItemTemplate.IsSelectable;

		public bool MultiSelect => GridItemTemplate.MultiSelect;

		#endregion

        /// <summary>
        /// Appends a new row to the grid
        /// </summary>
		public GridRow AppendRow()
		{
			// The template decides whether rows may be added, and calling this anyway throws.
			if (!AllowAdd)
				throw new ProgrammerSanityException("Cannot add rows");

			// The new row gets the outer trinkets, the template's column write order and the item
			// style.
			var row = GridRow.CreateNew(outerTrinkets, GridItemTemplate.ColumnOrdinalWriteOrder, Columns, GridItemTemplate.ItemStyleTemplate);

			Rows.Add(row);

		    return row;
		}

        ///<summary>
        /// Deletes a row from the grid
        ///</summary>
        ///<param name="identifier">The id of the row to delete</param>
        public void DeleteRow(Guid identifier)
		{
			// Deletion is likewise gated by the template, with the same exception.
			if (!AllowDelete)
				throw new ProgrammerSanityException("Cannot delete rows");

			Rows.Delete(identifier);
		}

        ///<summary>
        ///Whether every visible row of the grid is acceptable
        ///</summary>
		public override bool IsOutputAcceptable => Rows.VisibleRows.All(row => row.IsAcceptable);

	    public PackingContainer Pack(PackingContext packingContext)
		{
			var packed = new PackedGridItem_
			    {
					Columns = Packer.PackMany(Columns.Cast<ICanBePacked>(), packingContext),
					Data = CreatePackingData(),
					Prompt = Prompt,
				    ItemStyle = packingContext.Pack(Style),
				    SelectedRowIds = Rows.VisibleRows.Where(r => r.IsSelected).Select(r => r.Identifier).ToList(),
				    Extras = Packer.PackDictionary(Rows.VisibleRows.Select(r => r.Identifier.ToShortGuid()), Rows.VisibleRows.Select(r => r.Extras).Cast<ICanBePacked>(), packingContext),
					KeeperTrinkets = Packer.Pack(new TrinketDictionary(outerTrinkets), packingContext)
			    };
			return packed.WithParent(base.Pack(packingContext));
		}

		private List<List<string>> CreatePackingData()
		{
			// Each visible row becomes a list of strings from SaveValues, and rows outside
			// VisibleRows are not packed.
			return Rows.VisibleRows.Select(r => r.SaveValues()).ToList();
		}

		public GridItem(PackedGridItem_ packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
			var data = packed.Data.Thing;
			outerTrinkets = Unpacker.Unpack<TrinketDictionary>(packed.KeeperTrinkets, packingContext);
			Prompt = packed.Prompt;
			Columns = new GridColumnCollection(Unpacker.UnpackMany<GridColumn, GridItemTemplate>(packed.Columns, packingContext, GridItemTemplate));
            Columns.ForEach(c => c.Grid = this);
			Rows = new GridRowCollection();
		    // Extras were keyed by short guid strings and are parsed back to Guid so that lookups
		    // match row identifiers.
		    var extras = Unpacker.UnpackDictionary<RecordTrinket>(packed.Extras, packingContext)
		                         .ToDictionary(p => p.Key.ParseShortGuid(), p => p.Value);
			foreach( List<string> row in data)
			{
				// Rows are restored in the order their data was packed, each receiving the
				// unpacked outer trinkets and its extras.
				Rows.Add(GridRow.CreateFromSaved(row, outerTrinkets, GridItemTemplate.ColumnOrdinalWriteOrder, Columns, outerTrinkets, extras, GridItemTemplate.ItemStyleTemplate));
			}
		    // A null list leaves every row unselected.
		    if (packed.SelectedRowIds != null)
		    {
                // First throws if a stored id matches no restored row, so every selected id must
                // belong to a row in the packed data.
                foreach (Guid selectedId in packed.SelectedRowIds.Thing)
		            Rows.AllRows.First(r => r.Identifier == selectedId).IsSelected = true;
		    }		    
		}
	}
}
