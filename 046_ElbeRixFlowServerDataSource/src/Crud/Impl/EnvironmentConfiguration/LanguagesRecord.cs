/*
 * A row of the DBLanguages table keyed by language Code, with a display Name. It converts to and
 * from SharedLanguage by copying both fields.
 */
namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.EnvironmentConfiguration
{
    using Communication.DC.Administration;

    [Table("DBLanguages")]
    public class LanguagesRecord
    {
        [PrimaryKey]
        public string Code { get; set; }

        public string Name { get; set; }

        public static LanguagesRecord FromDomain(SharedLanguage sharedLanguage)
        {
            return new LanguagesRecord
            {
                Code = sharedLanguage.Code,
                Name = sharedLanguage.Name
            };
        }

        public SharedLanguage ToDomain()
        {
            return new SharedLanguage
            {
                Code = Code,
                Name = Name
            };
        }
    }
}
