/*
 * Settings for one custom button: a numeric Id, a name, a translation key and an optional icon. It
 * also holds the workflow id, input table and parameter list it carries. Flags plus a FirstValue,
 * Operator and SecondValue triple govern when the button is enabled. With no constructor, the
 * strings, Icon and WorkflowParameters start null and the flags false.
 */
using Elberix.Flow.Client.Portal2.Plugins.Common;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration
{
    public class CustomButtonsConfiguration
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string WorkflowId { get; set; }
        public string InputTable { get; set; }
        public bool IsUserWorkflow { get; set; }
        public bool AlwaysEnabled { get; set; }
        public bool EnableOnRowSelected { get; set; }
        public bool EnableOnRowSelectedEnabled { get; set; }
        public string FirstValue { get; set; }
        public string Operator { get; set; }
        public string SecondValue { get; set; }
        public bool IsWorkflowButton { get; set; }
        public string TranslationKey { get; set; }
        public bool IsIconPickerEnabled { get; set; }
        public Icon Icon { get; set; }
        public List<WorkflowParameterConfiguration> WorkflowParameters { get; set; }
    }
}
