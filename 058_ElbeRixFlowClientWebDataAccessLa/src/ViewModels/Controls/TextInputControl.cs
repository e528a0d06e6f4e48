/*
 * Text input view model: the current value plus flags for multiline, allowing empty, password
 * masking, forced upper case, and numeric, URL or e-mail input.
 */
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class TextInputControl : WebBaseControl
    {
        public String Value { get; set; }
        public bool Multiline { get; set; }
        public bool AllowEmpty { get; set; }
        public bool PasswordMask { get; set; }
        public bool NumericInput { get; set; }
        public bool UrlInput { get; set; }
        public bool EmailInput { get; set; }
        public bool ForceUppercase { get; set; }
    }
}
