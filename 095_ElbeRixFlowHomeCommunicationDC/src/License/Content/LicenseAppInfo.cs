/*
 * Version 1 record of one licensed app, holding its name, its Guid identifier and a user count.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Content
{
	public class LicenseAppInfo : BcObject
	{
		public LicenseAppInfo()
		{
			Version = 1;
		}
		
		public string AppName { get; set; }
		public Guid AppId { get; set; }
		public int NumberOfAppUsers { get; set; }
	}
}
