/*
 * Holds the texts and flags for a grid's button cell and hands them to the view in one Initialize
 * call. The add, delete and show-more commands forward straight to the grid row modifier given at
 * construction. All values are fixed once the presenter is constructed, so changing them means
 * building a new presenter.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Individualized;

public class GridIndividualButtonsCellPresenter : ControlPresenter<IGridIndividualButtonView>, IGridIndividualButtonPresenter {
    readonly string _addRowText;
    readonly string _deleteRowText;
    readonly string _searchText;
    readonly string _rowsPerPageText;
    readonly string _showMoreText;
    readonly bool _canAddRow;
    readonly bool _allowDelete;
    readonly bool _hasMore;
    readonly bool _deleteEnabled;

    public GridIndividualButtonsCellPresenter(IGridRowModifier gridModifier,
                                              string addRowText,
                                              string deleteRowText,
                                              string searchText,
                                              string rowsPerPageText,
                                              string showMoreText,
                                              bool canAddRow,
                                              bool allowDelete,
                                              bool hasMore,
                                              bool deleteEnabled
                                              ) {
        _addRowText = addRowText;
        _deleteRowText = deleteRowText;
        _searchText = searchText;
        _rowsPerPageText = rowsPerPageText;
        _showMoreText = showMoreText;
        _canAddRow = canAddRow;
        _allowDelete = allowDelete;
        _hasMore = hasMore;
        _deleteEnabled = deleteEnabled;
        // Each command wraps a method group of gridModifier, which binds the modifier instance
        // here; the presenter keeps no other reference to it.
        OnAddRow = new ActionStartableCommand(gridModifier.AddRow);
        OnDeleteRow = new ActionStartableCommand(gridModifier.DeleteRows);
        OnShowMore = new ActionStartableCommand(gridModifier.ShowMore);
    }

    public IStartableCommand OnAddRow { get; }

    public IStartableCommand OnDeleteRow { get; }

    public IStartableCommand OnShowMore { get; }

    public override void Initialize(IGridIndividualButtonView view) {
        // The view receives allowDelete before canAddRow, the reverse of the constructor's
        // parameter order, so both signatures must be kept in step when either changes.
        view.Initialize(_addRowText, _deleteRowText, _searchText, _rowsPerPageText, _showMoreText, _allowDelete, _canAddRow, _hasMore, _deleteEnabled);
    }
}
