namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.EnvironmentConfiguration
{
    using System;

    using Communication.DC.Administration.Branding;

    /// <summary>
    /// Holds only the logo metadata. The file content lives in the logo vault under FileServerName.
    /// </summary>
    [Table("DBCustomLogo")]
    public class CustomLogoRecord
    {
        [PrimaryKey]
        public Guid Identifier { get; set; }
        public string FileName { get; set; }
        public string FileServerName { get; set; }

        public static CustomLogoRecord FromDomain(SharedLogo sharedLogo)
        {
            return new CustomLogoRecord
            {
                Identifier = sharedLogo.Identifier,
                FileName = sharedLogo.FileName,
                FileServerName = sharedLogo.FileServerName
            };
        }

        /// <summary>
        /// Only FileName is carried into the domain object.
        /// </summary>
        public SharedLogo ToDomain()
        {
            return new SharedLogo
            {
                FileName = FileName
            };
        }
    }
}
