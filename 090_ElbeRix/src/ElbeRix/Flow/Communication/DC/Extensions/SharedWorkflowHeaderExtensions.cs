/*
 * Builds a workflow header from server object metadata and the active theme. Title, description
 * and icon come from fixed metadata keys, and the given ids become identity and version.
 */
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
    public static class SharedWorkflowHeaderExtensions
    {
        public static SharedWorkflowHeader ToSharedWorkflowHeader(this SharedFlowServerObjectMetaData serverObjectMetaData,
   SharedTheme activeTheme, System.Guid workflowId, System.Guid workflowVersion)
        {
            // A missing ApplicationName or ApplicationShortDescription key gives an empty
            // multilanguage string, and a missing IconStringName gives an empty icon identifier.
            var title = serverObjectMetaData.ApplicationMetaData.TryGetValue("ApplicationName", out var displayNameValue) ? displayNameValue.FromSimpleString() : new SharedMultilanguageString();
            var description = serverObjectMetaData.ApplicationMetaData.TryGetValue("ApplicationShortDescription", out var shortDescriptionValue) ? shortDescriptionValue.FromSimpleString() : new SharedMultilanguageString();
            var colorIndex = serverObjectMetaData.GetBackgroundColorIndex();
            // The color falls back to the theme's first code when the index is out of range, and
            // to empty when the theme is null or has no codes.
            var colorHex = activeTheme.HexCodeForIndexOrFirstOrEmpty(colorIndex);
            var iconStringName = serverObjectMetaData.ApplicationMetaData.TryGetValue("IconStringName", out var iconIdentifierValue) ? iconIdentifierValue : string.Empty;
            return new SharedWorkflowHeader
            {
                Title = title,
                Description = description,
                ThemeColor = colorHex,
                IconIdentifier = iconStringName,
                Identity = workflowId,
                Version = workflowVersion
            };
        }
        
    }
}
