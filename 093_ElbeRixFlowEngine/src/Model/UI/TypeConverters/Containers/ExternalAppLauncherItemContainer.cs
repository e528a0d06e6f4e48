/*
 * Gathers the settings of an external app launcher input item. These are a title, pre and post
 * large and small texts, localized URIs for Android, iOS and UWP, callback keys, flags for
 * multiple invokes, auto-run and empty values, an icon string and a collection of input variables.
 * The constructor assigns each of its fifteen arguments directly to a property, with no
 * validation.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
    public class ExternalAppLauncherItemContainer
    {
        public ExternalAppLauncherItemContainer(
            InputInteractionItemTemplateContainer parent,
            LocalizedTemplateString title,
            LocalizedTemplateString preLargeText,
            LocalizedTemplateString preSmallText,
            LocalizedTemplateString postLargeText,
            LocalizedTemplateString postSmallText,
            LocalizedTemplateString androidUri,
            LocalizedTemplateString iosUri,
            LocalizedTemplateString uwpUri,
            List<string> externalAppCallbackKeys,
            bool allowMultipleInvokes,
            bool autoRun,
            bool allowEmpty,
            string iconString,
            WorkflowVariableCollection externalAppInputVariableCollection
        )
        {
            Parent = parent;
            Title = title;
            PreLargeText = preLargeText;
            PreSmallText = preSmallText;
            PostLargeText = postLargeText;
            PostSmallText = postSmallText;
            AndroidURI = androidUri;
            IosURI = iosUri;
            UwpURI = uwpUri;
            ExternalAppCallbackKeys = externalAppCallbackKeys;
            AllowMultipleInvokes = allowMultipleInvokes;
            AutoRun = autoRun;
            AllowEmpty = allowEmpty;
            IconString = iconString;
            ExternalAppInputVariableCollection = externalAppInputVariableCollection;
        }

        /// <summary>
        /// Parent is the only property here with a public setter, so unlike the other values it can
        /// be replaced after construction.
        /// </summary>
        public InputInteractionItemTemplateContainer Parent { get; set; }
        public LocalizedTemplateString Title { get; private set; }
        public LocalizedTemplateString PreLargeText { get; private set; }
        public LocalizedTemplateString PreSmallText { get; private set; }
        public LocalizedTemplateString PostLargeText { get; private set; }
        public LocalizedTemplateString PostSmallText { get; private set; }
        public LocalizedTemplateString AndroidURI { get; private set; }
        public LocalizedTemplateString IosURI { get; private set; }
        public LocalizedTemplateString UwpURI { get; private set; }
        /// <summary>
        /// A concrete List held by reference: code that holds the same list can add or remove keys
        /// after construction, and this container sees the change because nothing is copied.
        /// </summary>
        public List<string> ExternalAppCallbackKeys { get; private set; }
        public bool AllowMultipleInvokes { get; private set; }
        public bool AutoRun { get; private set; }
        public bool AllowEmpty { get; private set; }
        public string IconString { get; private set; }
        public WorkflowVariableCollection ExternalAppInputVariableCollection { get; private set; }
    }
}
