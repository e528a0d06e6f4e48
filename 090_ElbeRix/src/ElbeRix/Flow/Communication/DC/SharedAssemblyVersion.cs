namespace ElbeRix.Flow.Communication.DC
{
	public class SharedAssemblyVersion
	{
		public int Major { get; set; }
		public int Minor { get; set; }

		public int Build { get; set; }

		public int Revision { get; set; }

		public string VersionInfo => $"{Major}.{Minor}.{Build}.{Revision}";
	}
}
