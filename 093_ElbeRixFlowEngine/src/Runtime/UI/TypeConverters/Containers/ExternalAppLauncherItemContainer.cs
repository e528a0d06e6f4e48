/*
 * Gathers what an external app launcher item carries: a title, plain pre-launch texts, template
 * post-launch texts, one launch URI each for Android, iOS and UWP, and the callback keys. It also
 * holds the multiple-invoke, auto-run, has-run-before and allow-empty flags, an icon string, an
 * input ITrinketSpace and a success flag. The constructor copies each argument straight into its
 * property, but in a different order from the parameter list, so match new fields by name rather
 * than position. Every property except IsSuccess is fixed after construction.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    using System.Collections.Generic;
    using ElbeRix.Flow.Engine.Text;

    public class ExternalAppLauncherItemContainer
    {
        public ExternalAppLauncherItemContainer(
            InputInteractionItemContainer parent,
            string title,
            string preLargeText,
            string preSmallText,
            TemplateString postLargeText,
            TemplateString postSmallText,
            string androidUri,
            string iosUri,
            string uwpUri,
            List<string> externalAppCallbackKeys,
            bool allowMultipleInvokes,
            bool autoRun,
            bool hasRunBefore,
            bool allowEmpty,
            string iconString,
            ITrinketSpace externalAppInputTrinketSpace,
            bool isSuccess)
        {
            this.Parent = parent;
            this.Title = title;
            this.AndroidUri = androidUri;
            this.IosUri = iosUri;
            this.UwpUri = uwpUri;
            // The list is kept by reference, not copied. Changes made to it later, by the caller
            // or through ExternalAppCallbackKeys, are seen by both sides.
            this.ExternalAppCallbackKeys = externalAppCallbackKeys;
            this.AllowMultipleInvokes = allowMultipleInvokes;
            this.PreLargeText = preLargeText;
            this.PreSmallText = preSmallText;
            this.PostLargeText = postLargeText;
            this.PostSmallText = postSmallText;
            this.AutoRun = autoRun;
            this.HasRunBefore = hasRunBefore;
            this.AllowEmpty = allowEmpty;
            this.IconString = iconString;
            this.ExternalAppInputTrinketSpace = externalAppInputTrinketSpace;
            this.IsSuccess = isSuccess;
        }

        public InputInteractionItemContainer Parent { get; private set; }

        public string Title { get; private set; }

        public string AndroidUri { get; private set; }

        public string IosUri { get; private set; }

        public string UwpUri { get; private set; }

        public List<string> ExternalAppCallbackKeys { get; private set; }

        public bool AllowMultipleInvokes { get; private set; }

        public string PreLargeText { get; private set; }

        public string PreSmallText { get; private set; }

        /// <summary>
        /// Only the two post texts are TemplateString; the pre texts, title and URIs are plain
        /// strings.
        /// </summary>
        public TemplateString PostLargeText { get; private set; }

        public TemplateString PostSmallText { get; private set; }

        public bool AutoRun { get; private set; }

        public bool HasRunBefore { get; private set; }

        public bool AllowEmpty { get; private set; }

        public string IconString { get; private set; }

        public ITrinketSpace ExternalAppInputTrinketSpace { get; private set; }

        /// <summary>
        /// Unlike every other property here, this has a public setter, so IsSuccess can be changed
        /// after construction.
        /// </summary>
        public bool IsSuccess { get; set; }
    }
}
