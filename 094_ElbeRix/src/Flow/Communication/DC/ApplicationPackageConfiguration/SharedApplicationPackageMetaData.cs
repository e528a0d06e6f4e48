/*
 * Metadata for an application package, kept mostly as a string-to-string dictionary plus a name
 * and a folder Guid. The full constructor seeds the dictionary with a fixed set of keys, some
 * filled from its arguments and the rest empty for later editing, while the parameterless one
 * leaves it empty. The keys are literal class-qualified names of properties on
 * SharedApplicationPackageMetaDataConsts, whose attributes give each entry a display name, a
 * category and, for two of them, a read-only flag.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Framework;
using ElbeRix.Framework.Attributes;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
	public class SharedApplicationPackageMetaData
	{
		#region public string Name { get; set; }
		private string name;
		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		#endregion

		#region public Guid FolderIdentifier { get; set; }
		private Guid folderIdentifier;
		public Guid FolderIdentifier
		{
			get { return folderIdentifier; }
			set { folderIdentifier = value; }
		}
		#endregion

		#region public Dictionary<string, string> ApplicationMetaData { get; set; }
		private Dictionary<string, string> applicationMetaData;
		public Dictionary<string, string> ApplicationMetaData
		{
			get { return applicationMetaData; }
			set { applicationMetaData = value; }
		}
		#endregion

		public SharedApplicationPackageMetaData()
		{
			// The field is always null on entry to a constructor, so this check always creates a
			// new empty dictionary.
			if (ApplicationMetaData == null)
				ApplicationMetaData = new Dictionary<string, string>();
		}

		public SharedApplicationPackageMetaData(string createdByUserLogin, DateTime createdDate, string environmentOrigin, string flowVersion, string imageString)
		{
			if (ApplicationMetaData == null)
				ApplicationMetaData = new Dictionary<string, string>();
			// Each key is a literal string matching a property name on
			// SharedApplicationPackageMetaDataConsts, so renaming one of those properties does not
			// change the key stored here. Add throws on a duplicate key, which cannot happen on
			// this fresh dictionary.
			ApplicationMetaData.Add("SharedApplicationPackageMetaDataConsts.Description", string.Empty);
			ApplicationMetaData.Add("SharedApplicationPackageMetaDataConsts.CreatedByUser", createdByUserLogin);

			// The date is stored as text: two-digit day, abbreviated month name from the current
			// culture, four-digit year.
			ApplicationMetaData.Add("SharedApplicationPackageMetaDataConsts.CreatedDate", createdDate.ToString("dd MMM yyyy"));
			ApplicationMetaData.Add("SharedApplicationPackageMetaDataConsts.PackageOwner", string.Empty);
			ApplicationMetaData.Add("SharedApplicationPackageMetaDataConsts.Copyright", string.Empty);
			ApplicationMetaData.Add("SharedApplicationPackageMetaDataConsts.EnvironmentOrigin", environmentOrigin);
			ApplicationMetaData.Add("SharedApplicationPackageMetaDataConsts.OriginalFlowVersion", flowVersion);
			ApplicationMetaData.Add("SharedApplicationPackageMetaDataConsts.ProcessBusinessSegment", string.Empty);
			ApplicationMetaData.Add("SharedApplicationPackageMetaDataConsts.CustomerProcess", string.Empty);
			// No BackgroundColorIndex entry is added, although the consts class declares one.
			ApplicationMetaData.Add("SharedApplicationPackageMetaDataConsts.ImageString", imageString);
		}
	}
	
	
	public class SharedApplicationPackageMetaDataConsts
	{
		[Category("Basic Properties")]
		[FriendlyName("Created By User")]
		public string CreatedByUser { get; set; }
		[Category("Basic Properties")]
		[FriendlyName("Date Created")]
		public static string CreatedDate { get; set; }
		[Multiline(true)]
		[Category("Basic Properties")]
		[FriendlyName("Package Short Description")]
		public static string Description { get; set; }
		[Category("Basic Properties")]
		[FriendlyName("Package Owner")]
		public static string PackageOwner { get; set; }
		[Category("Basic Properties")]
		[FriendlyName("Copyright")]
		public static string Copyright { get; set; }
		[Category("Import Information")]
		[FriendlyName("Environment Origin")]
		[ReadOnlyAtrribute(true)]
		public static string EnvironmentOrigin { get; set; }
		[Category("Import Information")]
		[FriendlyName("Original Flow Version")]
		[ReadOnlyAtrribute(true)]
		public static string OriginalFlowVersion { get; set; }
		[FriendlyName("Business Segment")]
		[Category("Process")]
		public static string ProcessBusinessSegment { get; set; }
		[FriendlyName("Process")]
		[Category("Process")]
		public static string CustomerProcess { get; set; }
		public static string BackgroundColorIndex { get; set; }
		public static string ImageString { get; set; }
	}
}
