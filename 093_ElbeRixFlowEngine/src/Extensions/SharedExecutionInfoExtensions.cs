/*
 * Maps a SharedExecutionInfo to the runtime ParallelTrackInfo for one language, and derives a
 * display name for it from its task name.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Extensions
{
    public static class SharedExecutionInfoExtensions
    {
        public static ParallelTrackInfo ToParallelTrackInfo(this SharedExecutionInfo e, string languageCode) {
            // A fixed placeholder title is used only when the title has no non-empty translation
            // in any language, because GetTranslationOrNull already falls back across languages.
            return new ParallelTrackInfo(e.Title.GetTranslationOrNull(languageCode) ?? "Workworkworkwork", ConvertStatus(e.Status), e.LastUser, e.LastUserFullName, e.ExecutionIdentity);
        }

        private static ParallelTrackInfo.ParallelTrackStatus ConvertStatus(SharedExecutionStatus executionStatus)
        {
            // Converts the shared execution status into the coarser track status.
            switch (executionStatus)
            {
                case SharedExecutionStatus.Available:
                    return ParallelTrackInfo.ParallelTrackStatus.Available;
                case SharedExecutionStatus.Completed:
                // Completed, CompletedWithErrors and Void all become Completed, so the track
                // status cannot tell them apart.
                case SharedExecutionStatus.CompletedWithErrors:
                case SharedExecutionStatus.Void:
                    return ParallelTrackInfo.ParallelTrackStatus.Completed;
                case SharedExecutionStatus.Ongoing:
                    return ParallelTrackInfo.ParallelTrackStatus.Ongoing;
                default:
                    // Any status without a case throws. A new SharedExecutionStatus member
                    // therefore needs a case here before executions with it are converted.
                    throw new System.NotImplementedException();
            }

        }

        public static string GetDisplayName(this SharedExecutionInfo self, string languageCode)
        {
            // taskname is null when the task name is missing or has no translation with a value.
            // In that case CalculatedProcessIdentity is passed as the alternative.
            var taskname = self.TaskName.GetTranslationOrNull(languageCode);

            return taskname.IfNullOrEmpty(self.CalculatedProcessIdentity);
        }

    }
}
