/*
 * Describes a step that launches another app through a per-platform URI and whose output is a
 * record keyed by ExternalAppCallbackKeys. Create resolves the title, texts and URIs for the
 * current language. It also copies the variables listed in ExternalAppInputVariableCollection out
 * of the current trinkets into a separate space. Both spaces and the settings then go to an
 * ExternalAppLauncherItem. A constructor rebuilds the template from a type-converter container.
 */
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Extensions;
using ElbeRix.Framework.Serialization;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public class ExternalAppLauncherItemTemplate : InputInteractionItemTemplate, ITypeConvertable
    {
		/// <summary>
		/// Stores every argument as given. The lists and the variable collection are kept by
		/// reference, not copied.
		/// </summary>
		public ExternalAppLauncherItemTemplate(string outputVariableName, LocalizedTemplateString title, LocalizedTemplateString preLargeText, LocalizedTemplateString preSmallText, LocalizedTemplateString postLargeText, LocalizedTemplateString postSmallText, LocalizedTemplateString androidURI, LocalizedTemplateString iosUri, LocalizedTemplateString uwpURI, List<string> externalAppCallbackKeys, bool allowMultipleInvokes, bool autoRun, bool allowEmpty, string iconString, WorkflowVariableCollection externalAppInputVariableCollection, ReloadMergeStrategy reloadMergeStrategy)
			:base(outputVariableName, reloadMergeStrategy)
		{
			this.Title = title;
			this.AndroidURI = androidURI;
			this.UwpURI = uwpURI;
			this.IosURI = iosUri;
			this.ExternalAppCallbackKeys = externalAppCallbackKeys;
			this.AllowMultipleInvokes = allowMultipleInvokes;
			this.PreSmallText = preSmallText;
			this.PostLargeText = postLargeText;
			this.PostSmallText = postSmallText;
			this.AutoRun = autoRun;
			this.IconString = iconString;
			this.AllowEmpty = allowEmpty;
			this.PreLargeText = preLargeText;
			this.ExternalAppInputVariableCollection = externalAppInputVariableCollection;
		}

		public LocalizedTemplateString Title { get; }
		public LocalizedTemplateString PreLargeText { get; }
		public LocalizedTemplateString PreSmallText { get; }
		public LocalizedTemplateString PostLargeText { get; }
		public LocalizedTemplateString PostSmallText { get; }
		public LocalizedTemplateString AndroidURI { get; }
		public LocalizedTemplateString IosURI { get; }
		public LocalizedTemplateString UwpURI { get; }
		public List<string> ExternalAppCallbackKeys { get; }
		public bool AllowMultipleInvokes { get; }
		public bool AutoRun { get; }
		public string IconString { get; }
		public WorkflowVariableCollection ExternalAppInputVariableCollection { get; }
		public bool AllowEmpty { get; }

	
		public override async Task<InteractionItem> Create(
			ITrinketSpace trinkets,
			string languageCode,
			IInteractionItemHabitat habitat)
		{
			// Builds a separate trinket space holding only the listed input variables. Each is
			// keyed by its name and filled by reading that name from trinkets. The item receives
			// both this subset and the full space.
			var subTrinketSpace = new TrinketDictionary(await this.ExternalAppInputVariableCollection.ToDictionaryAsyncValue(v => v.Name, v => trinkets.Read(v.Name)));
			return new ExternalAppLauncherItem(
				this,
				habitat,
				await Title.ResolveToString(trinkets, languageCode),
				await PreLargeText.ResolveToString(trinkets, languageCode),
				await PreSmallText.ResolveToString(trinkets, languageCode),
				PostLargeText.GetTranslationOrDefault(languageCode),
				PostSmallText.GetTranslationOrDefault(languageCode),
				await AndroidURI.ResolveToString(trinkets, languageCode),
				await IosURI.ResolveToString(trinkets, languageCode),
				await UwpURI.ResolveToString(trinkets, languageCode),
				this.ExternalAppCallbackKeys,
				this.AllowMultipleInvokes,
				this.AutoRun,
				this.AllowEmpty,
				this.IconString,
				subTrinketSpace,
				trinkets,
				await ConditionToHideTemplate.IsTruthy(trinkets)
				);
		}

		/// <summary>
		/// Rebuilds the template from a converter container, taking every field as it is.
		/// </summary>
		public ExternalAppLauncherItemTemplate(
			ExternalAppLauncherItemContainer container, PackingContext context) : base(container.Parent, context)
		{
			PreLargeText = container.PreLargeText;
			PreSmallText = container.PreSmallText;
			PostLargeText = container.PostLargeText;
			PostSmallText = container.PostSmallText;
			AutoRun = container.AutoRun;
			Title = container.Title;
			AndroidURI = container.AndroidURI;
			IosURI = container.IosURI;
			UwpURI = container.UwpURI;
			ExternalAppCallbackKeys = container.ExternalAppCallbackKeys;
			AllowMultipleInvokes = container.AllowMultipleInvokes;
			AllowEmpty = container.AllowEmpty;
			IconString = container.IconString;
			ExternalAppInputVariableCollection = container.ExternalAppInputVariableCollection;
		}

		/// <summary>
		/// The output is a record variable named by OutputVariableName whose keys are
		/// ExternalAppCallbackKeys.
		/// </summary>
		public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
		{
			return new RecordVariable(OutputVariableName, ExternalAppCallbackKeys);
		}

		/// <summary>
		/// Covers the hide condition, all eight text and URI templates, and the names in
		/// ExternalAppInputVariableCollection, whose values Create copies into the sub-space.
		/// </summary>
		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			foreach (var v in ConditionToHideTemplate.GetNamesOfUsedVariables())
			{
				yield return v;
			}

			foreach (var v in Title.GetNamesOfUsedVariables())
			{
				yield return v;
			}

			foreach (var v in PreLargeText.GetNamesOfUsedVariables())
			{
				yield return v;
			}

			foreach (var v in PreSmallText.GetNamesOfUsedVariables())
			{
				yield return v;
			}

			foreach (var v in PostLargeText.GetNamesOfUsedVariables())
			{
				yield return v;
			}

			foreach (var v in PostSmallText.GetNamesOfUsedVariables())
			{
				yield return v;
			}

			foreach (var v in AndroidURI.GetNamesOfUsedVariables())
			{
				yield return v;
			}

			foreach (var v in IosURI.GetNamesOfUsedVariables())
			{
				yield return v;
			}

			foreach (var v in UwpURI.GetNamesOfUsedVariables())
			{
				yield return v;
			}

			foreach (var v in this.ExternalAppInputVariableCollection.GetNamesOfVariables())
			{
				yield return v;
			}
		}
	}
}
