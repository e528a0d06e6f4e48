/*
 * Adapts a VariableString template to ILiveValue. Create pre-resolves the captured trinkets named
 * as dependencies into fixed values. Each resolve method then merges these with caller-supplied
 * string values and evaluates the template. The three resolve methods differ only in how they read
 * the result: as text, as a key/value list from a record set, or as a field map from a record.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Common.Step;
using ElbeRix.Workflow.Variables;
using ElbeRix.Connector;
using System.Linq;

namespace ElbeRix.Workflow.Trinkets
{
	public class TrinketLiveValue : ILiveValue
	{
		Dictionary<string, Trinket> outsideTrinkets;
		string[] dependencies;
		VariableString template;
		
		public static async Task<TrinketLiveValue> Create(VariableString template, IReadOnlyDictionary<string, TrinketProxy> trinkets, IEnumerable<string> dependencies, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			// A null dependency list is treated as empty, so no trinkets are captured.
			if (dependencies == null) {
				dependencies = Enumerable.Empty<string> ();
			}

			Dictionary<string, Trinket> dict = new Dictionary<string, Trinket>();
			// Only trinkets whose names appear in dependencies are resolved here. Each is
			// flattened first, so references resolve through the given dictionary.
			foreach(var item in trinkets.Where(p => dependencies.Contains(p.Key))) {
				dict.Add (item.Key, await item.Value.Flatten(trinkets).ResolveAsync (trinkets, workflowTaskScheduler));
			}
			return new TrinketLiveValue (template ?? new VariableString(""), dict, dependencies);
		}

		private TrinketLiveValue(VariableString template, IReadOnlyDictionary<string, Trinket> trinkets, IEnumerable<string> dependencies)
		{
			this.template = template;
			this.dependencies = dependencies.ToArray ();
			this.outsideTrinkets = trinkets.ToDictionary (p => p.Key, p => p.Value);
		}

		#region ILiveValue implementation
		public async Task<string> ResolveToString (Dictionary<string, string> dependencyValues)
		{
			var proxies = dependencyValues.ToDictionary (p => p.Key, p => new TrinketValue (new StringTrinket(p.Value)) as TrinketProxy);
			// Captured outside values overwrite caller-supplied values with the same key, and the
			// template is resolved with no scheduler.
			foreach(var d in outsideTrinkets) {
				proxies [d.Key] = d.Value;
			}
			return await template.ResolveToStringAsync (proxies, null);
		}

		public async Task<IEnumerable<KeyValuePair<string, string>>> ResolveToKeyValueList (Dictionary<string, string> dependencyValues)
		{
			var proxies = dependencyValues.ToDictionary (p => p.Key, p => new TrinketValue (new StringTrinket(p.Value)) as TrinketProxy);
			foreach(var d in outsideTrinkets) {
				proxies [d.Key] = d.Value;
			}
			var list = template.ResolveToTrinket (proxies, null);
			if (!(list is RecordSetTrinket)) {
				throw new Exception ("Result must be a recordset");
			}

			var recordSet = list as RecordSetTrinket;
			// Field names are matched exactly, so the record set needs lowercase key and value
			// columns. Each row's two fields are converted to strings.
			if (!recordSet.Contract.FieldNames.Contains ("key") || !recordSet.Contract.FieldNames.Contains ("value")) {
				throw new Exception ("Expected columns 'key' and 'value'");
			}

			var res = new List<KeyValuePair<string, string>> ();

			using(var _r = recordSet.GetReader ())
			{
				while (_r.Read ()) {
					res.Add (new KeyValuePair<string, string> (TrinketConvert.Convert<StringTrinket> (_r ["key"]).Value, TrinketConvert.Convert<StringTrinket> (_r ["value"]).Value));
				}
			}
			return res;
		}

		public async Task<Dictionary<string, string>> ResolveToValidationResult (Dictionary<string, string> dependencyValues)
		{
			var proxies = dependencyValues.ToDictionary (p => p.Key, p => new TrinketValue(new StringTrinket(p.Value)) as TrinketProxy);
			foreach(var d in outsideTrinkets) {
				proxies [d.Key] = d.Value;
			}
			var trinket = template.ResolveToTrinket (proxies, null);
			// Any result other than a record yields an empty dictionary rather than an error.
			if (trinket is RecordTrinket) {
				return (trinket as RecordTrinket).Dictionary.ToDictionary (pair => pair.Key, pair => pair.Value.ToNativeType().ToString ());
			}

			return new Dictionary<string, string>();
		}



		public IEnumerable<string> Dependencies {
			get {
				return dependencies;
			}
		}

		/// <summary>
		/// Compares counts only: two declared dependencies with two captured trinkets give true,
		/// and with one captured they give false.
		/// </summary>
		public bool OnlyOutsideDependencies {
			get {
				return dependencies.Count() == outsideTrinkets.Count;
			}
		}
		#endregion
	}
}
