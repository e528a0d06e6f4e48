/*
 * Lists the names that a feature string may enable. FeatureSet matches each trimmed entry of that
 * string against these member names with Enum.TryParse. Each member except the first two carries
 * an IssueNumberAttribute, which holds a free-form string and has no effect on parsing. The
 * members have no explicit values, so each one's numeric value is its position in the list.
 */
namespace ElbeRix.Coding.FeatureFlags
{
    /// <summary>
    /// Renaming a member disables it wherever a resource still uses the old name, because the match
    /// is exact and case-sensitive. Inserting or reordering members shifts their numeric values,
    /// which changes what numeric entries in a feature string resolve to.
    /// </summary>
    public enum FlowFeature
    {
        /// <summary>
        /// The only two members without an IssueNumberAttribute.
        /// </summary>
        TestFeature1,
        TestFeature2,
        [IssueNumber("NCRND-16")]
        LogoType,
        [IssueNumber("NCRND-20")]
        CalendarControlBlurbs,
        [IssueNumber("NCRND-6")]
        SmarterGridColomnWidth,
        [IssueNumber("NCRND-24")]
        SystemEventLog,
        [IssueNumber("NCRND-2552")]
        SQLiteTableTrinkets,
        [IssueNumber("NCRND-14")]
        GridRowSelection,
        [IssueNumber("NCRND-8")]
        BrandingTheme,
        [IssueNumber("NCRND-18")]
        APIhardening,
        [IssueNumber("NCRND-13")]
        PortalPush,
        [IssueNumber("???")]
        ExternalProviderConnector,
        [IssueNumber("NCRND-1412")]
        ForceLogin,
        [IssueNumber("NCRND-1581")]
        NoThiefBetweenPortalAndWebClient,
        [IssueNumber("NCRND-1416")]
        WorkflowTestScriptDesignerSupport,
        [IssueNumber("NCRND-1415")]
        OpenIdConnect,
        [IssueNumber("NCRND-1404")]
        ErrorHandlingOfflineTransactions,
        [IssueNumber("NCRND-1579")]
        PictureFileResizing,
        [IssueNumber("NCNS-18")]
        ApplicationPackage,
        [IssueNumber("NCRND-7")]
        GridRowAndCellColoring,
        [IssueNumber("NCRND-1420")]
        PortalPreventLostData,
        [IssueNumber("NCRND-3403")]
        FlowScriptHTTPModule,
        [IssueNumber("NCRND-3753")]
        ListSelectionScanningMatchesSpecifiedColumns,
        [IssueNumber("NCRND-3466")]
        Scheduler,
        [IssueNumber("NCRND-4571")]
        VerbSubtaskOutput,
        [IssueNumber("NCRND-3773")]
        ApplicationPackageLock,
        [IssueNumber("NCRND-5972")]
        TypeConvertable,
        [IssueNumber("NCRND-3896")]
        AlwaysEnabledExits,
        [IssueNumber("NCRND-6164")]
        DemoLicenseAzure,
        [IssueNumber("NCRND-5729")]
        EditorWindowForFlowScript,
        [IssueNumber("NCRND-7356")]
        Reports,
        [IssueNumber("NCRND-4548")]
        AppToApp,
        [IssueNumber("NCRND-5555")]
        NgPortalInstall,
        [IssueNumber("NCRND-8016")]
        CustomerRelatedData,
        [IssueNumber("NCRND-7583")]
        SqlServerAsDatasource,
        [IssueNumber("NCRND-3321")]
        ConcurrentSessionsTest,
        [IssueNumber("NCRND-10008")]
        TestBenchBreakpoints,
        [IssueNumber("NCRND-12663")]
        ViewEditWorkflowSourceCode,
        [IssueNumber("NCRND-12713")]
        StartEditWorkflowFromStepEditors,
        [IssueNumber("NCRND-9872")]
        AlwaysUseLatestVersion,
        [IssueNumber("NCRND-13175")]
        HardStopOnAddingUsersAboveTheLicensedNumber
    }
}
