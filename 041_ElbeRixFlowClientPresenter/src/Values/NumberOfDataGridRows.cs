/*
 * Fixed set of row counts offered as choices for data grids.
 */
namespace ElbeRix.Flow.Client.Presenter.Values
{
  public static class NumberOfDataGridRows
  {
    public static int[] NumberOfRows { get; } =
      {
        10,
        25,
        50,
        100
      };
  }
}
