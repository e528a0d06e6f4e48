using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    /// <summary>
    /// A Control which can be used to launch other apps
    /// and send back data
    /// </summary>
    public class ExternalAppLauncherItem : InputInteractionItem, ITypeConvertable
    {
        /// <summary>
        /// Key value pair with the received callback values
        /// </summary>
        public Dictionary<string, string> ExternalAppCallbackValues { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="template"></param>
        /// <param name="habitat"></param>
        /// <param name="title">Heading in the UI</param>
        /// <param name="preLargeText">Description before launching external app</param>
        /// <param name="preSmallText">subtext before launching external app</param>
        /// <param name="postLargeText">description after succesful return from external app</param>
        /// <param name="postSmallText">subtext after succesful return from external app</param>
        /// <param name="androidUri">Android uri to launch external app</param>
        /// <param name="uwpUri">UWP uri</param>
        /// <param name="externalAppCallbackKeys">expected return values from external app</param>
        /// <param name="allowMultipleInvokes">Whether or not calling the external app multiple times is allowed</param>
        /// <param name="autoRun">Whether the user is automatically routed to the external app upon item refresh</param>
        /// <param name="allowEmpty">Whether returning no data is allowed</param>
        /// <param name="iconString">Mauricon string for ui</param>
        /// <param name="externalAppInputTrinketSpace"></param>
        /// <param name="outerTrinkets">Data passed from the dynamoflow</param>
        /// <param name="hidden">Whether item is hidden</param>
        public ExternalAppLauncherItem(InputInteractionItemTemplate template, IInteractionItemHabitat habitat, string title, string preLargeText, string preSmallText, TemplateString postLargeText, TemplateString postSmallText, string androidUri, string iosUri, string uwpUri, List<string> externalAppCallbackKeys, bool allowMultipleInvokes, bool autoRun, bool allowEmpty, string iconString, ITrinketSpace externalAppInputTrinketSpace, ITrinketSpace outerTrinkets, bool hidden) : base(template, hidden, habitat)
        {
            Title = title;
            AndroidUri = androidUri;
            IosUri = iosUri;
            UwpUri = uwpUri;
            ExternalAppCallbackKeys = externalAppCallbackKeys;
            AllowMultipleInvokes = allowMultipleInvokes;
            PreLargeText = preLargeText;
            PreSmallText = preSmallText;
            PostLargeText = postLargeText;
            PostSmallText = postSmallText;
            AutoRun = autoRun;
            AllowEmpty = allowEmpty;
            IconString = iconString;
            ExternalAppInputTrinketSpace = externalAppInputTrinketSpace;
            // Only the variables that the post texts reference are kept from the outer trinkets,
            // so the item holds the data it needs to resolve those texts and nothing more.
            ResolvingTrinkets = GetNeededTrinkets(this, outerTrinkets);
        }

        /// <summary>
        /// Heading in the UI
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// Android External App Launch Uri
        /// </summary>
        public string AndroidUri { get; private set; }

        /// <summary>
        /// iOS External App Launch Uri
        /// </summary>
        public string IosUri { get; private set; }

        /// <summary>
        /// UWP External App Launch Uri
        /// </summary>
        public string UwpUri { get; private set; }

        /// <summary>
        /// Trinket keys expected to be returned from the external app
        /// </summary>
        public List<string> ExternalAppCallbackKeys { get; private set; }

        /// <summary>
        /// Whether multiple invokes of the external app are allowed
        /// </summary>
        public bool AllowMultipleInvokes { get; private set; }

        /// <summary>
        /// Description before successful run
        /// </summary>
        public string PreLargeText { get; private set; }

        /// <summary>
        /// subtext before successful run
        /// </summary>
        public string PreSmallText { get; private set; }

        /// <summary>
        /// Description after successful return from external app
        /// </summary>
        public TemplateString PostLargeText { get; private set; }

        /// <summary>
        /// subtext after successful return from external app
        /// </summary>
        public TemplateString PostSmallText { get; private set; }

        /// <summary>
        /// whether the user is automatically routed to the 
        /// external app on item refresh
        /// </summary>
        public bool AutoRun { get; private set; }

        /// <summary>
        /// Whether the app has run before
        /// </summary>
        public bool HasRunBefore { get; set; }

        /// <summary>
        /// Whether empty trinket is allowed as answer
        /// </summary>
        public bool AllowEmpty { get; private set; }

        /// <summary>
        /// Mauricon string
        /// </summary>
        public string IconString { get; private set; }

        /// <summary>
        /// Data to be passed to the external app
        /// </summary>
        public ITrinketSpace ExternalAppInputTrinketSpace { get; private set; }

        /// <summary>
        /// This is not packed or converted; both constructors rebuild it with GetNeededTrinkets
        /// from whatever outer space is available at that time.
        /// </summary>
        private ITrinketSpace ResolvingTrinkets { get; set; }

        /// <summary>
        /// Whether DynamoFlow returned successful from external app
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Dynamoflow template
        /// </summary>
        public ExternalAppLauncherItemTemplate Template => (ExternalAppLauncherItemTemplate)base.Template;

        /// <summary>
        /// Constructs a trinket from the external app launcher item
        /// </summary>
        /// <param name="trinkets"></param>
        /// <param name="context"></param>
        /// <returns>a task for the result</returns>
        protected override Task<Trinket> ToTrinket(ITrinketSpace trinkets, IExecutionContext context)
        {
            // Every callback value becomes a string member of one record, keyed by its callback
            // key; with no callbacks the result is an empty record.
            return Task.FromResult<Trinket>(new RecordTrinket(ExternalAppCallbackValues.Select(e => new KeyValuePair<string, Trinket>(e.Key, StringTrinket.Create(e.Value)))));
        }

        /// <summary>
        /// Gets the large text to be shown in the UI
        /// </summary>
        /// <returns>the stringtask</returns>
        public async ValueTask<string> GetLargeText()
        {
            // The post text is resolved only after success, using the app input space chained with
            // the filtered outer trinkets; before that the plain pre text is shown unresolved.
            return IsSuccess ? await PostLargeText.ResolveToString(ExternalAppInputTrinketSpace.Chain(ResolvingTrinkets)) : PreLargeText;
        }

        /// <summary>
        /// Gets the small text to be shown in the UI
        /// </summary>
        /// <returns>the stringtask</returns>
        public async ValueTask<string> GetSmallText()
        {
            return IsSuccess ? await PostSmallText.ResolveToString(ExternalAppInputTrinketSpace.Chain(ResolvingTrinkets)) : PreSmallText;
        }

        /// <summary>
        /// Used internally to copy over previously read inputs when triggering a refresh.
        /// </summary>
        /// <param name="predecessor">The deserialized state of the item in the UI.</param>
        /// <returns></returns>
        public override Task MergeFrom(InteractionItem predecessor)
        {
            // Callback values are carried over only if the old item actually ran the app;
            // otherwise this item keeps its own empty state even when changes are not discarded.
            if (predecessor is ExternalAppLauncherItem eali && Template.ReloadMergeStrategy != ReloadMergeStrategy.DiscardChanges && eali.HasRunBefore)
            {
                // The dictionary is shared by reference with the predecessor, not copied.
                ExternalAppCallbackValues = eali.ExternalAppCallbackValues;
                HasRunBefore = true;
                IsSuccess = eali.IsSuccess;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Visitor boilerplate    
        /// </summary>
        /// <param name="visitor"></param>
        /// <returns></returns>
        public override T Accept<T>(IInteractionItemVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Returns the treasures
        /// </summary>
        /// <returns>The treasures</returns>
        public override IAsyncEnumerable<Treasure> FindTreasures()
        {
            return AsyncEnumerable.Empty<Treasure>();
        }

        /// <summary>
        /// Whether the output is acceptable: the external app succeeded, empty answers are allowed or the item is hidden
        /// </summary>
        public override bool IsOutputAcceptable => IsSuccess || AllowEmpty || Hidden;
        /// <summary>
        /// Constructor for Typeconverting
        /// </summary>
        public ExternalAppLauncherItem(Runtime.UI.TypeConverters.Containers.ExternalAppLauncherItemContainer container, PackingContext context) : base(container.Parent, context)
        {
            AllowEmpty = container.AllowEmpty;
            IconString = container.IconString;
            Title = container.Title;
            PreLargeText = container.PreLargeText;
            PreSmallText = container.PreSmallText;
            PostLargeText = container.PostLargeText; 
            PostSmallText = container.PostSmallText;
            AndroidUri = container.AndroidUri;
            IosUri = container.IosUri;
            UwpUri = container.UwpUri;
            ExternalAppCallbackKeys = container.ExternalAppCallbackKeys; 
            AllowMultipleInvokes = container.AllowMultipleInvokes;
            AutoRun = container.AutoRun;
            HasRunBefore = container.HasRunBefore;
            ExternalAppInputTrinketSpace = container.ExternalAppInputTrinketSpace; 
            IsSuccess = container.IsSuccess;
            // When no trinket space has been pushed onto the context, an empty space is used, so
            // post texts that reference outer variables resolve without those values.
            ResolvingTrinkets = GetNeededTrinkets(this, context.TryPeek<ITrinketSpace>(EmptyTrinketSpace.Instance));
        }
        private static ITrinketSpace GetNeededTrinkets(ExternalAppLauncherItem item,ITrinketSpace space)
        {
            // Variable names from both post texts are joined and may repeat; the intersecting
            // space is given the full sequence.
            return new IntersectingTrinketSpace(space, item.PostLargeText.GetNamesOfUsedVariables().Concat(item.PostSmallText.GetNamesOfUsedVariables()));
        }
    }
}
