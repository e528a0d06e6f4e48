/*
 * Maps a connector user setting between the shared domain object and a row of the
 * DBConnectorUserSetting table, keyed by connector and upper-cased login. On the way in, the
 * Password column is always written as null. A supplied plain password is stored only in encrypted
 * form; otherwise the setting's existing encrypted value is kept.
 */
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.User
{
    [Table("DBConnectorUserSetting")]
    public class ConnectorUserSettingRecord
    {
        [PrimaryKey] public string Connector { get; set; }
        [PrimaryKey] public string Login { get; set; }
        public string? Username { get; set; }
        public string? Password { get; set; }
        public string? PasswordEncrypted { get; set; }

        public static ConnectorUserSettingRecord FromDomain(SharedConnectorUserSettings setting, IEncryptionService encryptionService)
        {
            // This upper-cases the caller's object as well as the record, so a login of "abc" is
            // keyed as "ABC" and the caller afterwards sees "ABC" too.
            setting.Login = setting.Login.ToUpper();
            // A non-empty plain password wins and is encrypted. A null or empty one passes the
            // already encrypted value through unchanged.
            if (!string.IsNullOrEmpty(setting.Password))
            {
                return new ConnectorUserSettingRecord
                {
                    Connector = setting.ConnectorInstance,
                    Login = setting.Login,
                    Username = setting.Username,
                    Password = null,
                    PasswordEncrypted = encryptionService.Encrypt(setting.Password)
                };
            }
            return new ConnectorUserSettingRecord
            {
                Connector = setting.ConnectorInstance,
                Login = setting.Login,
                Username = setting.Username,
                Password = null,
                PasswordEncrypted = setting.PasswordEncrypted
            };
        }

        public SharedConnectorUserSettings ToDomain()
        {
            // For rows written by FromDomain, Password comes back null and only PasswordEncrypted
            // carries the secret.
            return new SharedConnectorUserSettings(Connector, Login, Username, Password, PasswordEncrypted);
        }
    }
}
