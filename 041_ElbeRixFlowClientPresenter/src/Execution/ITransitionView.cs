/*
 * Shows progress text. Initialize sets visibility along with the current and previous messages,
 * Update replaces both message parts, and SetVisible changes visibility alone.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface ITransitionView
    {
        void Initialize(
            bool visible,
            IMaybe<string> currentProgressMessage,
            IReadOnlyList<string> previousProgressMessages);

        void Update(
            IMaybe<string> currentProgressMessage,
            IReadOnlyList<string> previousProgressMessages);

        void SetVisible(bool visible);
    }
}
