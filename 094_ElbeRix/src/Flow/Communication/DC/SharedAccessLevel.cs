/*
 * Access levels Work, AdministerWorkflows and AdministerBasicData, numbered 0 to 2.
 */
namespace ElbeRix.Flow.Communication.DC {
	public enum SharedAccessLevel
	{
		Work,
		AdministerWorkflows,
		AdministerBasicData
	}
}
