/*
 * Fixed string names for kinds of portal content; being const, their values are compiled into each
 * caller that uses them.
 */
namespace ElbeRix.Portal.DTO
{
    public static class ContentType
    {
        public const string Lov = "Lov";
        public const string Connector = "Connector";
        public const string Plugin = "Plugin";
        public const string Translations = "Translations";
        public const string GlobalVariable = "GlobalVariable";
        public const string Command = "Command";
        public const string Workflow = "Workflow";
    }
}
