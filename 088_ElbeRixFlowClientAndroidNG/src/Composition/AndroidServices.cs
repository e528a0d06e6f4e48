using System.Collections.Concurrent;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Flow.Client.Presenter.Shared.SessionService;

namespace ElbeRix.Flow.Client.Android.NG.Composition
{
    /// <summary>
    /// Whether the thief screen shows (a session taken over elsewhere); one screen at a time.
    /// </summary>
    public class ThiefState : IThiefState
    {
        public bool IsShowing { get; private set; }

        public void SetShowing() => IsShowing = true;

        public void SetHiding() => IsShowing = false;
    }

    /// <summary>
    /// The view mode chosen for each grid, for as long as the app runs.
    /// </summary>
    public class GridViewModeProvider : IGridViewModeProvider
    {
        private readonly ConcurrentDictionary<string, GridViewMode> _modes = new();

        public GridViewMode Get(string gridIdentifier) => _modes.TryGetValue(gridIdentifier, out var mode) ? mode : default;

        public void Put(string gridIdentifier, GridViewMode value) => _modes[gridIdentifier] = value;
    }

    /// <summary>
    /// The app declares no background service that keeps a session alive, so none is started.
    /// </summary>
    public class SessionStateService : ISessionStateService
    {
        public bool StartService() => false;
    }

    /// <summary>
    /// Files are added at the size they have: a photo is kept as it was taken.
    /// </summary>
    public class FileResizer : IFileResizer
    {
        public bool IsResizable(FileInputData file) => false;

        public Task<FileInputData> ResizeFile(FileInputData file, FileSizeMode sizeMode) => Task.FromResult(file);
    }
}
