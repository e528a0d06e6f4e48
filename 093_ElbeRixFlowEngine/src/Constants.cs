/*
 * Holds three shared member-name strings: one for seed record tables and two for file records.
 */
namespace ElbeRix.Flow.Engine;

public static class Constants
{
	public const string SeedRecordTableMember = "seeds";
	public const string FileRecordDataMember = "data";
	public const string FileRecordFilenameMember = "filename";
}
