using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageMetaData
    {
        public SharedApplicationPackageMetaData() {
            // ApplicationMetaData is always null at this point in a constructor, so a new
            // dictionary is always made.
            if (ApplicationMetaData == null) ApplicationMetaData = new Dictionary<string, string>();
        }

        public SharedApplicationPackageMetaData(string createdByUserLogin, DateTime createdDate, string environmentOrigin, string flowVersion, string imageString)
        {
            if (ApplicationMetaData == null) ApplicationMetaData = new Dictionary<string, string>();

            ApplicationMetaData.Add("Description", string.Empty);
            ApplicationMetaData.Add("CreatedByUser", createdByUserLogin);
            // Uses the current culture: two-digit day, abbreviated month name and four-digit year,
            // so the stored text differs between cultures.
            ApplicationMetaData.Add("CreatedDate", createdDate.ToString("dd MMM yyyy"));
            ApplicationMetaData.Add("PackageOwner", string.Empty);
            ApplicationMetaData.Add("Copyright", string.Empty);
            ApplicationMetaData.Add("EnvironmentOrigin", environmentOrigin);
            ApplicationMetaData.Add("OriginalFlowVersion", flowVersion);
            ApplicationMetaData.Add("ProcessBusinessSegment", string.Empty);
            ApplicationMetaData.Add("CustomerProcess", string.Empty);
            ApplicationMetaData.Add("ImageString", imageString);
        }

        public string Name { get; set; }
         public Guid FolderIdentifier { get; set; }
         public Dictionary<string,string> ApplicationMetaData { get; set; }
    }
}
