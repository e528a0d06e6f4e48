using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Connector.Data;
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;

namespace ElbeRix.Workflow.Trinkets
{
	/// <summary>
	/// This class resolves to a <see cref="Trinket"/>.
	/// </summary>
	/// <remarks>
	/// The sole reason for introducing this class is, that we need to resolve references which is not possible directly in
	/// the constructor of a trinket. Additionally, cachable trinkets can be introduced easily, e.g. a referenced trinket,
	/// included in a list, can be shared between all instances, so that it is accessed only once.
	/// </remarks>
	[Serializable()]
	[XmlInclude(typeof(Variables.WorkflowVariableReference))]
	[XmlInclude(typeof(Variables.RecordFieldVariableReference))]
	[XmlInclude(typeof(Variables.RecordVariableReference))]
	[XmlInclude(typeof(Variables.RecordSetVariableReference))]
	[XmlInclude(typeof(Variables.SimpleVariableReference))]
	[XmlInclude(typeof(Variables.ConstantReference))]
	[XmlInclude(typeof(TrinketValue))]
	[XmlInclude(typeof(TrinketFuture))]
	public abstract class TrinketProxy
	{
		/// <summary>
		/// Resolves the trinket.
		/// </summary>
		/// <param name="trinkets">References to this trinkets will be resolved with this dictionary.</param>
		/// <param name="workflowTaskScheduler">References on results on other services will be resolved with this scheduler.</param>
		/// <returns>The resolved trinket.</returns>
		public abstract Task<Trinket> ResolveAsync (IReadOnlyDictionary<string, TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler);

		/// <summary>
		/// Gets or sets the step instance guid.
		/// </summary>
		/// <value>The step instance guid identifies the step generating this trinket, if this proxy is the result of a step.</value>
		public Guid StepInstanceGuid { get; set; }

		/// <summary>
		/// Flattens the specified trinkets.
		/// </summary>
		/// <param name="trinkets">The trinkets the Proxy resolves to.</param>
		public virtual TrinketProxy Flatten (IReadOnlyDictionary<string, TrinketProxy> trinkets)
		{
			// Proxies that point at nothing else are their own flat form.
			return this;
		}

		/// <summary>
		/// Cancels the proxy. i.e. it cancels the WorkflowTask that this proxy references to.
		/// </summary>
		/// <param name="workflowTaskScheduler">This is required to cancel the WorkflowTask.</param>
		public virtual async Task CancelAsync (IWorkflowTaskScheduler workflowTaskScheduler)
		{
		}

		/// <summary>
		/// Blocks until the proxy is resolved, which is the point when the WorkflowTask that this proxy references to is either completed, failed, or cancelled.
		/// </summary>
		/// <param name="workflowTaskScheduler">This is required to get informations about the referenced WorkflowTask.</param>
		public virtual async Task When (IWorkflowTaskScheduler workflowTaskScheduler)
		{
		}

		/// <summary>
		/// Lets a plain trinket be passed wherever a proxy is expected by wrapping it in a value
		/// proxy; a null trinket throws from that constructor.
		/// </summary>
		public static implicit operator TrinketProxy (Trinket trinket)
		{
			return new TrinketValue (trinket);
		}
	}

	/// <summary>
	/// This Proxy is a reference to another proxy
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	[Serializable()]
	public class TrinketReference : TrinketProxy
	{
		/// <summary>
		/// Used by XmlSerializer
		/// </summary>
		[Obsolete("Used by XmlSerializer", true)]
		public TrinketReference ()
		{
		}

		/// <summary>
		/// The source is the key of another proxy in the dictionary passed to resolve or flatten,
		/// so that key must be present or the lookup throws.
		/// </summary>
		public TrinketReference (string source)
		{
			if (source == null) {
				throw new ArgumentNullException ("source");
			}
			Source = source;
		}

		/// <summary>
		/// Gets the source proxy.
		/// </summary>
		/// <value>A proxy guid.</value>
		[XmlIgnore]
		public string Source { get; private set; }
		
		/// <summary>
		/// Follows the chain of references until a non-reference proxy resolves; a reference cycle
		/// never ends.
		/// </summary>
		public override Task<Trinket> ResolveAsync (IReadOnlyDictionary<string, TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			return trinkets [Source].ResolveAsync (trinkets, workflowTaskScheduler);
		}

		/// <summary>
		/// Returns the proxy at the end of the reference chain, so the result no longer depends on
		/// the dictionary.
		/// </summary>
		public override TrinketProxy Flatten (IReadOnlyDictionary<string, TrinketProxy> trinkets)
		{
			return trinkets [Source].Flatten (trinkets);
		}

		public override string ToString ()
		{
			return Source.ToString ();
		}

		/// <summary>
		/// Two references are equal when they name the same source, whatever that source currently
		/// holds.
		/// </summary>
		public override bool Equals (object obj)
		{
			var tr = obj as TrinketReference;
			return tr != null && Object.Equals (Source, tr.Source);
		}

		public override int GetHashCode ()
		{
			if (Source == null)
				return base.GetHashCode ();

			return Source.GetHashCode ();
		}

		#region Serialization Helper
		/// <summary>
		/// Serialization goes through this public setter because the Source setter is private.
		/// </summary>
		[XmlElement("Source")]
		[JsonProperty("Source")]
		public string __Source { get{ return Source;} set{ Source = value;}}
		#endregion
	}

	/// <summary>
	/// This proxy resolves to the specified trinket.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	[Serializable()]
	public class TrinketValue : TrinketProxy
	{
		/// <summary>
		/// Used by XmlSerializer
		/// </summary>
		[Obsolete("Used by XmlSerializer", true)]
		public TrinketValue ()
		{
		}

		/// <summary>
		/// The trinket is never null once built through this constructor or ReplaceTrinket; only
		/// deserialization can leave it unset.
		/// </summary>
		public TrinketValue (Trinket trinket)
		{
			if (trinket == null) {
				throw new ArgumentNullException ("trinket");
			}
			Trinket = trinket;
		}

		/// <summary>
		/// Gets the trinket.
		/// </summary>
		[XmlIgnore]
		public Trinket Trinket { get; private set; }

		/// <summary>
		/// Swaps the held trinket in place, so every holder of this proxy sees the new value.
		/// </summary>
		public void ReplaceTrinket (Trinket newTrinket)
		{
			if (newTrinket == null) {
				throw new ArgumentNullException ("newTrinket");
			}
			Trinket = newTrinket;
		}
		
		public override async Task<Trinket> ResolveAsync (IReadOnlyDictionary<string, TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			return Trinket;
		}

		public override string ToString ()
		{
			return Trinket.ToString ();
		}

		public override bool Equals (object obj)
		{
			var tv = obj as TrinketValue;
			return tv != null && Object.Equals (Trinket, tv.Trinket);
		}

		public override int GetHashCode ()
		{
			if (Trinket == null)
				return base.GetHashCode ();

			return Trinket.GetHashCode ();
		}

		#region Serialization Helper
		/// <summary>
		/// Serialization goes through this public setter because the Trinket setter is private.
		/// </summary>
		[XmlElement("Trinket")]
		[JsonProperty("Trinket")]
		public Trinket __Trinket { get { return Trinket;} set{ Trinket = value;}}
		#endregion
	}
}
