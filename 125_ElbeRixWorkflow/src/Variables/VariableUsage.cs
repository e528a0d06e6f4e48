/*
 * Refers to a variable by a dotted path, such as "order.customer", together with the type that the
 * resolved value must have. ResolveAsync looks up the first path component in the proxy dictionary
 * and resolves it. It then indexes record fields for each remaining component and finally checks
 * the result against ExpectedType. Equals and GetHashCode both use the path and the type, so equal
 * usages match as dictionary keys. Path and ExpectedType are XmlIgnore, so XML serialization goes
 * through __Path, __Type and the parameterless constructor.
 */
using System;
using System.Linq;
using ElbeRix.Workflow.Trinkets;
using System.Collections.Generic;
using ElbeRix.Common;
using ElbeRix.Connector.Data;
using System.Threading.Tasks;

namespace ElbeRix.Workflow.Variables
{
	[Serializable]
	public class VariableUsage : TrinketProxy
	{
		public VariableUsage (WorkflowVariable.VariableType expectedType, IEnumerable<string> path)
		{
			if (path == null)
			{
				throw new ArgumentNullException ("path");
			}
			// An empty path is rejected, so Path.First() in ResolveAsync and Flatten has an
			// element for any instance built through these constructors.
			if (path.Any () == false)
			{
				throw new ArgumentException ("The path must have at least one element");
			}
			ExpectedType = expectedType;
			// ToList copies the sequence, so later changes to the caller's collection do not reach
			// Path.
			Path = path.ToList ();
		}

		public VariableUsage (WorkflowVariable.VariableType expectedType, string firstPathComponent)
			: this (expectedType, Enumerable.Repeat (firstPathComponent, 1))
		{

		}

		public override bool Equals (object obj)
		{
			if (obj is VariableUsage)
			{
				var objU = obj as VariableUsage;
				return objU.Path.SequenceEqual (Path) && (objU.ExpectedType == ExpectedType);
			}
			// For any other type this falls back to reference equality. GetHashCode is
			// overridden to match.
			return base.Equals (obj);
		}

		public override int GetHashCode ()
		{
			unchecked
			{
				// For the path ["a","b"], hash starts as the type's hash, then becomes
				// hash*31+hash("a"), then that value *31+hash("b"); because of the ordering, "a.b"
				// and "b.a" usually hash differently, and unchecked lets the value wrap on
				// overflow.
				int hash = ExpectedType.GetHashCode ();
				if (Path != null)
				{
					foreach (var part in Path)
					{
						hash = hash * 31 + (part == null ? 0 : part.GetHashCode ());
					}
				}
				return hash;
			}
		}

		public override string ToString()
		{
			// This joins the components with the separator, for example ["a","b","c"] becomes
			// "a.b.c".
			return Path.Aggregate( (string sum, string next) => sum + PathSeparator + next);
		}

		public static char PathSeparator { get { return '.'; } }

		public static VariableUsage Parse(string path, WorkflowVariable.VariableType type)
		{
			if (string.IsNullOrEmpty(path))
			{
				throw new ArgumentException("Path must not be null or empty");
			}
			// Splitting "a.b" gives ["a","b"]; "a..b" keeps an empty middle component.
			return new VariableUsage(type, path.Split(PathSeparator));
		}

		public VariableUsage Child(string fieldName, WorkflowVariable.VariableType type)
		{
			// The new usage has the type passed in here, not this usage's ExpectedType.
			return new VariableUsage(type, Path.And(fieldName));
		}

		[System.Xml.Serialization.XmlIgnore]
		public WorkflowVariable.VariableType ExpectedType { get; private set; }

		[System.Xml.Serialization.XmlIgnore]
		public IReadOnlyList<string> Path { get; private set; }

		public override async Task<Trinket> ResolveAsync (IReadOnlyDictionary<string, TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			if (trinkets == null)
			{
				throw new ArgumentNullException("trinkets");
			}
			// The first component must be a key in trinkets; the resolved proxy receives the same
			// dictionary and scheduler.
			var result = (await trinkets[Path.First()].ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false));
			foreach (var subPath in Path.Skip(1))
			{
				// For "a.b.c", "a" must resolve to a record, and field "b" of that record must
				// itself be a record so that "c" can be looked up in it.
				var record = result as RecordTrinket;
				if (record != null)
				{
					result = record [subPath];
				} else
				{
					throw new Exception("Not a record trinket");
				}
			}

			// Only the final value is checked against ExpectedType; the values passed through on
			// the way are only required to be records.
			if ((ExpectedType == WorkflowVariable.VariableType.Simple) && !(result is SimpleTrinket))
			{
				throw new Exception("Expected a simple value");
			}
			if ((ExpectedType == WorkflowVariable.VariableType.Record) && !(result is RecordTrinket))
			{
				throw new Exception("Expected a record");
			}
			if ((ExpectedType == WorkflowVariable.VariableType.RecordSet) && !(result is RecordSetTrinket))
			{
				throw new Exception("Expected a record set");
			}
			if ((ExpectedType == WorkflowVariable.VariableType.Tuple) && !(result is TupleTrinket))
			{
				throw new Exception("Expected a tuple");
			}

			return result;
		}

		public override TrinketProxy Flatten(IReadOnlyDictionary<string, TrinketProxy> trinkets)
		{
			// Only the first component is used, so the rest of the path and ExpectedType have no
			// effect on flattening.
			return trinkets[Path.First()].Flatten(trinkets);
		}

		[Obsolete("Only for deserialization", true)]
		public VariableUsage()
		{
		}

		/// <summary>
		/// A null Path is written out as an empty array.
		/// </summary>
		public string[] __Path { get { return (Path ?? Enumerable.Empty<string>()).ToArray(); } set { Path = value; } }
		public WorkflowVariable.VariableType __Type { get { return ExpectedType; } set { ExpectedType = value; } }
	}
}
