/*
 * Base class for grid cell bridges. It applies a value change and then makes sure every value-list
 * cell in the same row has a selection, picking its first item if none is selected. Only after
 * that does it run the shared value-changed callback.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public abstract class CellBridge
    {
        private readonly Func<Task> _valueChangedAction;
        private readonly IExceptionCatcher _catcher;
        private readonly GridCell _cell;

        protected CellBridge(Func<Task> valueChangedAction, IExceptionCatcher catcher, GridCell cell)
        {
            _valueChangedAction = valueChangedAction;
            _catcher = catcher;
            _cell = cell;
        }

        /// <summary>
        /// This is async void, so callers cannot await it. Any exception from the action, the
        /// selection fix-up or the callback is swallowed here.
        /// </summary>
        protected async void ChangeValue(Action action)
        {
            try
            {
                action();
                await EnsureValueListsHaveSelection();
                await _valueChangedAction();
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// The change and the selection fix-up run inside the exception catcher's RunAsync. The
        /// value-changed callback is awaited after that call, outside it.
        /// </summary>
        protected async Task AsyncChangeValue(Func<Task> func)
        {
            await _catcher.RunAsync(async () =>
            {
                await func();
                await EnsureValueListsHaveSelection();
            });
            await _valueChangedAction();
        }

        private async Task EnsureValueListsHaveSelection()
        {
            foreach (var valueListCell in _cell.Row.Cells.OfType<ValueListCell>())
            {
                if (valueListCell.SelectedEntryOrNull == null)
                {
                    await valueListCell.TrySelectFirstItem();
                }
            }
        }
    }
}
