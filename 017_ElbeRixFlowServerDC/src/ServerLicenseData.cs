/*
 * Carries the result of a license check: whether a license exists and is valid, its info text and
 * type, and the domain, machine and motherboard values it refers to.
 */
namespace ElbeRix.Flow.Server.DC
{
	public class ServerLicenseData
	{
		#region Constructors

		public ServerLicenseData() { }
		#endregion Constructors

		#region Public Properties

		public bool IsValid { get; set; }
		public string LicenseInfo { get; set; }
		public bool LicenseExists { get; set; }
		public string DomainName { get; set; }
		public string MachineName { get; set; }
		public string MotherBoardId { get; set; }
		public string LicenseType { get; set; }

		#endregion Public Properties
	}
}
