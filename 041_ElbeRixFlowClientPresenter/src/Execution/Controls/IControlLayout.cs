/*
 * Layout queries answered per control index: the width, whether a new group starts there, and
 * whether content sits on either side.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public interface IControlLayout
    {
        ControlWidth WidthOf(Int32 controlIndex);
        Boolean IsNewGroup(Int32 controlIndex);
        Boolean HasContentToTheRight(Int32 controlIndex);
        Boolean HasContentToTheLeft(Int32 controlIndex);
    }
}
