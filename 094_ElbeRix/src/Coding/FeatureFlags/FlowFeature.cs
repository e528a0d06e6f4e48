/*
 * Lists the product's named feature switches as an enum, one member per feature. Most members
 * carry an IssueNumber attribute that links them to a tracking entry; TestFeature1, TestFeature2
 * and NewPortal have none.
 */
namespace ElbeRix.Coding.FeatureFlags {
	public enum FlowFeature {
		/// <summary>
		/// The values are implicit and start at 0. Adding or removing a member anywhere but the end
		/// renumbers every member after it, which matters wherever these values are stored or
		/// compared as numbers.
		/// </summary>
		TestFeature1,
		TestFeature2,
		[IssueNumber("NCRND-16")] LogoType,
		[IssueNumber("NCRND-20")] CalendarControlBlurbs,
		[IssueNumber("NCRND-6")] SmarterGridColomnWidth,
		[IssueNumber("NCRND-24")] SystemEventLog,
		[IssueNumber("NCRND-2552")] SQLiteTableTrinkets,
		[IssueNumber("NCRND-14")] GridRowSelection,
		[IssueNumber("NCRND-8")] BrandingTheme,
		[IssueNumber("NCRND-18")] APIhardening,
		[IssueNumber("NCRND-13")] PortalPush,
		[IssueNumber("???")] ExternalProviderConnector,
		[IssueNumber("NCRND-1412")] ForceLogin,
		[IssueNumber("NCRND-1581")] NoThiefBetweenPortalAndWebClient,
		[IssueNumber("NCRND-1416")] WorkflowTestScriptDesignerSupport,
		[IssueNumber("NCRND-1415")] OpenIdConnect,
		[IssueNumber("NCRND-1404")] ErrorHandlingOfflineTransactions,
		[IssueNumber("NCRND-1579")] PictureFileResizing,
		[IssueNumber("NCNS-18")] ApplicationPackage,
		[IssueNumber("NCRND-7")] GridRowAndCellColoring,
		[IssueNumber("NCRND-1420")] PortalPreventLostData,
		[IssueNumber("NCRND-3403")] FlowScriptHTTPModule,
		[IssueNumber("NCRND-3753")] ListSelectionScanningMatchesSpecifiedColumns,
		[IssueNumber("NCRND-3466")] Scheduler,
		NewPortal,
		[IssueNumber("NCRND-3350")] ConnectorServicesViaASHX,
		[IssueNumber("NCRND-4571")] VerbSubtaskOutput,
		[IssueNumber("NCRND-3773")] ApplicationPackageLock
	}
}
