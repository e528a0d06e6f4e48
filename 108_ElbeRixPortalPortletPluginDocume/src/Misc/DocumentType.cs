/*
 * Holds six compile-time string constants that name document categories, including one named
 * unknown, each with text equal to its field name.
 */
using System.Web;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Misc
{
    public static class DocumentType
    {
        public const string pdf = "pdf";
        public const string excel = "excel";
        public const string word = "word";
        public const string powerpoint = "powerpoint";
        public const string image = "image";
        public const string unknown = "unknown";
    }
}
