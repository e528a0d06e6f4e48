namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    /// <summary>
    /// Lays out the controls of a user step row by row, followed by the buttons. Each row holds the
    /// controls of its groups side by side, each as wide as fits in twelve columns but never
    /// narrower than the minimum width; what does not fit moves to the next line.
    /// </summary>
    public class ControlLayout : IControlLayout
    {
        private readonly List<(ControlWidth Width, bool NewGroup, int Line)> _controls = new();

        public ControlLayout(ControlWidth minControlWidth, IReadOnlyList<List<IControlGroup>> rows, int buttonCount)
        {
            var line = 0;
            foreach (var row in rows)
            {
                var groups = row.Select(g => g.ControlSelectors().Count()).ToList();
                line = AddRow(groups, minControlWidth, line);
            }

            AddRow(new List<int> { buttonCount }, minControlWidth, line);
        }

        private int AddRow(IReadOnlyList<int> groupSizes, ControlWidth minControlWidth, int line)
        {
            var count = groupSizes.Sum();
            if (count == 0) return line;
            var width = new[] { ControlWidth.Whole, ControlWidth.Half, ControlWidth.OneThird, ControlWidth.OneFourth }
                .Where(w => w >= minControlWidth)
                .FirstOrNone(w => count * (int)w <= 12)
                .Otherwise(minControlWidth);
            var used = 0;
            foreach (var size in groupSizes)
            {
                for (var i = 0; i < size; i++)
                {
                    if (used + (int)width > 12)
                    {
                        line++;
                        used = 0;
                    }

                    _controls.Add((width, i == 0, line));
                    used += (int)width;
                }
            }

            return line + 1;
        }

        public ControlWidth WidthOf(int controlIndex) => _controls[controlIndex].Width;

        public bool IsNewGroup(int controlIndex) => _controls[controlIndex].NewGroup;

        public bool HasContentToTheRight(int controlIndex) =>
            controlIndex + 1 < _controls.Count && _controls[controlIndex + 1].Line == _controls[controlIndex].Line;

        public bool HasContentToTheLeft(int controlIndex) =>
            controlIndex > 0 && _controls[controlIndex - 1].Line == _controls[controlIndex].Line;
    }
}
