namespace ElbeRix.Portal.Services.Roles
{
    /// <summary>
    /// Role names as string constants. Each value is spelled exactly like its field name.
    /// </summary>
    public class PortalRole
    {
        /// <summary>
        /// Администратор
        /// </summary>
        public const string Administator = "Administator";
        /// <summary>
        /// Вьювер
        /// </summary>
        public const string Viewer = "Viewer";
    }
}
