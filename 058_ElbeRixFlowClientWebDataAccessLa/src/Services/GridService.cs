/*
 * Carries out row edits from the web client on a grid control in the current user step of a job:
 * appending rows, appending a calendar row, writing changed cell values back and deleting rows.
 * Each public method runs inside webSession.Work for the given job and finds the control by step
 * row index, then by control index, in the four-column layout. Engine calls are async, so each one
 * is run with Task.Run and blocked on until it finishes. Every method that returns a row passes
 * the engine row through gridRowMapper, so the client receives the row's state after the edit.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Grid;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services
{
	public class GridService : IGridService
	{
		/// <summary>
		/// Turns engine grid rows into web rows; it is the final step of AppendRow,
		/// AppendCalendarRow and UpdateRow.
		/// </summary>
		private readonly IMapper<GridRow, WebGridRow> gridRowMapper;
		/// <summary>
		/// Both column mappers return a bool that decides whether UpdateRow may write a cell in
		/// that column.
		/// </summary>
		private readonly WebGridColumnEditableMapper webGridColumnEditableMapper;
		private readonly WebGridColumnEditableForNewMapper webGridColumnEditableForNewMapper;

		public GridService(IMapper<GridRow, WebGridRow> gridRowMapper, WebGridColumnEditableMapper webGridColumnEditableMapper, 
			WebGridColumnEditableForNewMapper webGridColumnEditableForNewMapper)
		{
			this.gridRowMapper = gridRowMapper ?? throw new ArgumentNullException(nameof(gridRowMapper));
			this.webGridColumnEditableMapper = webGridColumnEditableMapper ?? throw new ArgumentNullException(nameof(webGridColumnEditableMapper));
			this.webGridColumnEditableForNewMapper = webGridColumnEditableForNewMapper ?? throw new ArgumentNullException(nameof(webGridColumnEditableForNewMapper));
		}

		public WebGridRow AppendRow(string jobIdentity, int controlIndex, int stepRowIndex, IWebSession webSession, WebGridRow row)
		{
			return webSession.Work(jobIdentity, job =>
			{
				// Row and control indexes address the current user step in four columns, the rows the step factory sends; an
				// index out of range throws IndexOutOfRangeException inside the session work.
				var stepRow = job.CurrentUserStepInstance.GetInteractionItems(LayoutDimension.FourColumn).ToArray()[stepRowIndex];
				// GetAwaiter().GetResult() blocks until the new row exists and rethrows the
				// original exception rather than an AggregateException.
				var gridRow = Task.Run(() => ((GridItem)stepRow.ToArray()[controlIndex]).AppendRow()).GetAwaiter().GetResult();
				return gridRowMapper.MapFrom(gridRow);
			});
		}

		public WebGridRow AppendCalendarRow(string jobIdentity, int controlIndex, int stepRowIndex, IWebSession webSession, WebGridRow row)
		{
			return webSession.Work(jobIdentity, job =>
			{
				var stepRow = job.CurrentUserStepInstance.GetInteractionItems(LayoutDimension.FourColumn).ToArray()[stepRowIndex];
				// The same interaction item is read as a calendar for its selected date and then
				// as a grid for the row it appends.
				var selectedDate = ((CalendarItem)stepRow.ToArray()[controlIndex]).SelectedDate;
				var gridItem = (GridItem)stepRow.ToArray()[controlIndex];
				var gridRow = Task.Run(() => gridItem.AppendRow()).GetAwaiter().GetResult();

				// The selected date is written to the first cell of the new row as yyyy-MM-dd
				// text, for example 2024-03-07, before the row is mapped. The row returned
				// therefore already carries the date.
				Task.Run(() =>
				{
					return gridRow[0].AsText().SetValue(selectedDate.ToString("yyyy-MM-dd"));
				}).GetAwaiter().GetResult();

				return gridRowMapper.MapFrom(gridRow);
			});
		}

		public WebGridRow UpdateRow(string jobIdentity, int controlIndex, int stepRowIndex, IWebSession webSession, WebGridRow row)
		{
			return webSession.Work(jobIdentity, job =>
			{
				var stepRow = job.CurrentUserStepInstance.GetInteractionItems(LayoutDimension.FourColumn).ToArray()[stepRowIndex];
				var gridItem = (GridItem)stepRow.ToArray()[controlIndex];
				// The web row id must be a Guid string, or Guid.Parse throws FormatException. It
				// selects the engine row to update.
				var rowToUpdate = gridItem.Rows[Guid.Parse(row.Id)];
				// index moves in step across the engine row's cells, gridItem.Columns and
				// row.Cells, so it assumes all three share the same column order.
				var index = 0;

				foreach (var cell in rowToUpdate)
				{
					// A cell may be written when its column is editable, or when it is editable
					// only for new rows and this row is in the Added state. Cells in other columns
					// are skipped unchanged.
					if (webGridColumnEditableMapper.Map(gridItem.Columns[index]) || (webGridColumnEditableForNewMapper.Map(gridItem.Columns[index])
																					 && rowToUpdate.State == GridRowState.Added))
					{
						if (cell.IsText())
						{
							if (((TextCell)cell).Value != ((WebGridTextCell)row.Cells[index]).Value)
							{
								// Each setter runs only when the web value differs from the engine
								// value, so unchanged cells are not rewritten. The lambda captures
								// index, but it is read before index++ because the task is waited
								// on at once.
								Task.Run(() =>
								{
									return ((TextCell)cell).SetValue(((WebGridTextCell)row.Cells[index]).Value);
								}).GetAwaiter().GetResult();
							}
						}
						else if (cell.IsValueList())
						{
							if (((ValueListCell)cell).SelectedEntryKeyOrNull != ((WebGridValueListCell)row.Cells[index]).Value)
							{
								Task.Run(() =>
								{
									return ((ValueListCell)cell).SetSelectedEntryKeyOrNull(((WebGridValueListCell)row.Cells[index]).Value);
								}).GetAwaiter().GetResult();
							}
						}
						else if (cell.IsCheck())
						{
							if (((CheckboxCell)cell).Value != ((WebGridCheckBoxCell)row.Cells[index]).Value)
							{
								Task.Run(() =>
								{
									return ((CheckboxCell)cell).SetValue(((WebGridCheckBoxCell)row.Cells[index]).Value);
								}).GetAwaiter().GetResult();
							}
						}
						else if (cell.IsNumeric())
						{
							// A numeric cell is rewritten when its value's ToString() differs from
							// the web text, or when it has no value and the web text is not blank.
							// Empty on both sides means no change.
							if ((((NumericCell)cell).HasValue && ((NumericCell)cell).Value.ToString() != ((WebGridNumericCell)row.Cells[index]).Value) ||
								(!((NumericCell)cell).HasValue && !string.IsNullOrWhiteSpace(((WebGridNumericCell)row.Cells[index]).Value)))
							{
								// Blank web text clears the value with null.
								if (string.IsNullOrWhiteSpace(((WebGridNumericCell)row.Cells[index]).Value))
								{
									Task.Run(() =>
									{
										return ((NumericCell)cell).SetValue(null);
									}).GetAwaiter().GetResult();
								}
								else
								{
									// The text is parsed with invariant culture, so "12.5" becomes
									// 12.5. If parsing fails, TryParse leaves updatedValue at 0,
									// and 0 is written.
									decimal.TryParse(((WebGridNumericCell)row.Cells[index]).Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var updatedValue);
									Task.Run(() =>
									{
										return ((NumericCell)cell).SetValue(updatedValue);
									}).GetAwaiter().GetResult();
								}
							}
						}
					}

					index++;
				}

				// Style is reapplied from the grid's style after all cell writes, so it reflects
				// the new values before the row is mapped and returned.
				Task.Run(() =>
				{
					return rowToUpdate.UpdateRowStyle(gridItem.Style);
				}).GetAwaiter().GetResult();
				
				return gridRowMapper.MapFrom(rowToUpdate);
			});
		}

		public void DeleteRow(string jobIdentity, int controlIndex, int stepRowIndex, IWebSession webSession, string rowId)
		{
			webSession.Work(jobIdentity, job =>
			{
				// Uses the same addressing as the other methods. rowId must parse as a Guid.
				var stepRow = job.CurrentUserStepInstance.GetInteractionItems(LayoutDimension.FourColumn).ToArray()[stepRowIndex];
				((GridItem)stepRow.ToArray()[controlIndex]).DeleteRow(Guid.Parse(rowId));
			});
		}
	}
}
