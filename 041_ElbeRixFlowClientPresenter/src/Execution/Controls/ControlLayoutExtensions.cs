namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public static class ControlLayoutExtensions
    {
        /// <summary>
        /// Groups the items, one per control index, into the lines the layout puts them on.
        /// </summary>
        public static IEnumerable<IReadOnlyList<T>> InRows<T>(this IControlLayout layout, IReadOnlyList<T> items) =>
            items.Select((item, index) => (item, index))
                .Split((left, right) => layout.HasContentToTheLeft(right.index))
                .Select(row => (IReadOnlyList<T>)row.Select(r => r.item).ToList());
    }
}
