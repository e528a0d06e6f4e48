/*
 * Maps shared execution info to a ParallelTrackInfo for one language and converts its status. It
 * also builds a display name from the task name, using the calculated process identity as the
 * fallback.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Extensions
{
    public static class SharedExecutionInfoExtensions
    {
        public static ParallelTrackInfo ToParallelTrackInfo(this SharedExecutionInfo e, string languageCode)
        {
            // GetTranslationOrNull already falls back to any non-empty translation, so the fixed
            // placeholder title is used only when none exists.
            return new ParallelTrackInfo(e.Title.GetTranslationOrNull(languageCode)?? "Workworkworkwork",
                e.Status.ConvertStatus(), e.LastUser, e.LastUserFullName, e.ExecutionIdentity);
        }

        /// <summary>
        /// Completed, PartCompleted and Done all map to Completed. Any other status throws, and the
        /// exception propagates out of ToParallelTrackInfo.
        /// </summary>
        static ParallelTrackInfo.ParallelTrackStatus ConvertStatus(this SharedExecutionStatus executionStatus)
        {
            switch (executionStatus)
            {
                case SharedExecutionStatus.Available:
                    return ParallelTrackInfo.ParallelTrackStatus.Available;

                case SharedExecutionStatus.Completed:
                case SharedExecutionStatus.PartCompleted:
                case SharedExecutionStatus.Done:
                    return ParallelTrackInfo.ParallelTrackStatus.Completed;
                case SharedExecutionStatus.Ongoing:
                    return ParallelTrackInfo.ParallelTrackStatus.Ongoing;
                default:
                    throw new System.NotImplementedException();
            }
        }
        public static string GetDisplayName(this SharedExecutionInfo self, string languageCode)
        {
            return self.TaskName.GetTranslationOrNull(languageCode).IfNullOrEmpty(self.CalculatedProcessIdentity);
        }

    }
}
