/*
 * Builds the shared workflow header from metadata plus a workflow identity and version, turning
 * the title and description into multi-language strings. The category is not carried into the
 * header.
 */
using System;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Extensions;

namespace ElbeRix.Flow.Engine.Model
{
    public static class WorkflowMetadataExtensions
    {
        public static SharedWorkflowHeader ToSharedWorkflowHeader(this WorkflowMetadata self, Guid workflowId, Guid workflowVersion)
        {
            return new SharedWorkflowHeader
            {
                Title = self.Title.ToMultiLanguageString(),
                Description = self.Description.ToMultiLanguageString(),
                ThemeColor = self.ThemeColor,
                IconIdentifier = self.IconIdentifier,
                Identity = workflowId,
                Version = workflowVersion
            };
        }
    }
}
