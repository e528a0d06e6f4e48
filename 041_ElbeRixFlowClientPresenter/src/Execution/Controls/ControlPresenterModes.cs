/*
 * Mode switches for control presenters. Each member is a distinct power of two, so modes combine
 * with bitwise OR; for example, Edit | Camera = 576.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    [Flags]
    public enum ControlPresenterModes
    {
        None = 0,
        GridAlwaysFullScreen = 1,
        ListSelectionGrouped = 2,
        ListPresentationGrouped = 4,
        CombinedUserStepExits = 8,
        InlineOnlyGridMode = 16,
        CalendarWithGrid = 32,
        Edit = 64,
        CollectiveExecution = 128,
        Scanner = 256,
        Camera = 512,
        File = 1024,
        Signature = 2048,
        FileGallery = 4096,
        SubTask = 8192
    }
}
