/*
 * Runs a statement block whose bind variables are split by name: out_ names are outputs and the
 * rest are inputs. Execution checks the inputs, lets the database language turn outputs into
 * parameters and bind the rest, runs the text once, and returns output values keyed without the
 * prefix. An iterator name makes the required inputs skip that table's columns and turns the
 * output into a table. ExecuteLooped runs the script once per input set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Elberix.Connector.Database.Shared
{
    using Elberix.Connector.Shared.DesignTime;
    using Elberix.Connector.Shared.DesignTime.Model;

    public class Script : Command, IScript
	{
		private readonly IUIHost uiHost;

		/// <summary>
		/// Unlike queries, the text is not trimmed of trailing semicolons or newlines before
		/// comments are removed.
		/// </summary>
		public Script(string commandText, DatabaseLanguage language, IUIHost uiHost, string iterator = null)
			: base(language.RemoveComments(commandText), language)
		{
			this.uiHost = uiHost;
			IteratorName = iterator;
		}

		/// <summary>
		/// A whitespace-only name counts as no iterator.
		/// </summary>
		public bool HasIterator => !string.IsNullOrWhiteSpace(this.IteratorName);

		public string IteratorName { get; set; }

		public IEnumerable<string> InputVariables
			=> this.BindVariables.Where(v => !v.StartsWith("out_"));

		/// <summary>
		/// The prefix is cut off, e.g. out_total gives total. A bare out_ is neither an input nor
		/// an output.
		/// </summary>
		public IEnumerable<string> OutputVariables
			=> this.BindVariables.Where(v => v.Length > "out_".Length && v.StartsWith("out_")).Select(v => v.Substring("out_".Length));

		public virtual Task<Dictionary<string, DatabaseValue>> ExecuteAsync(IDbConnection connection, IDbTransaction transaction, IDictionary<string, object> inputs, CancellationToken token)
		{
			// Each input name needs a key in inputs; the first missing one, in InputVariables
			// order, is reported.
			if (this.InputVariables.Any(v => !inputs.ContainsKey(v)))
			{
				throw new MissingParameterException(this.InputVariables.First(v => !inputs.ContainsKey(v)));
			}

			using (IDbCommand cmd = this.DBLanguage.CreateCommand(connection))
			{
				cmd.Transaction = transaction;
				// Working on a copy keeps any additions or changes made by the language off the
				// caller's dictionary.
				var copyOfInputs = new Dictionary<string, object>(inputs);
				Dictionary<string, string> outputVarNameMap = new Dictionary<string, string>();

				string commandText = this.CommandText;
				// CreateWithParameters binds this rewritten text, not CommandText.
				// outputVarNameMap is filled only by this call and maps parameter names back for
				// the result loop.
				commandText = this.DBLanguage.ReplaceOutputParameters(commandText, this.OutputVariables, copyOfInputs, outputVarNameMap);
				ParameterizedCommand cmdWithParams = this.DBLanguage.CreateWithParameters(cmd, commandText, copyOfInputs);
				cmd.CommandText = cmdWithParams.CommandText;

				cmd.AddParameters(cmdWithParams.Parameters.Select(p => p.DbParameter));

				cmd.ExecuteNonQuery();

				// read the parameters
				var ret = new Dictionary<string, DatabaseValue>();

				// Only parameters whose Direction is Output are read; input-output and
				// return-value parameters are skipped.
				var outputParameters = cmdWithParams.Parameters.Where(p => p.DbParameter.Direction == ParameterDirection.Output);

				foreach (var param in outputParameters)
				{
					var paramName = param.Name;
					// A mapped name replaces the parameter name, and then four characters are cut,
					// so out_total gives the key total. A repeated key makes Add throw.
					if (outputVarNameMap.ContainsKey(paramName))
					{
						paramName = outputVarNameMap[paramName];
					}
					var identifier = paramName.Substring("out_".Length);
					ret.Add(identifier, new DatabaseValue(param.DbParameter.Value, param.DbParameter.Value.GetType()));
				}
				return Task.FromResult(ret);
			}
		}

		/// <summary>
		/// Runs each input set in order, awaiting each one, on one connection and transaction
		/// without cancellation. An exception stops the loop and drops the earlier results.
		/// </summary>
		public async Task<List<Dictionary<string, DatabaseValue>>> ExecuteLooped(IDbConnection connection, IDbTransaction transaction, IEnumerable<IDictionary<string, object>> inputs)
		{
			var retList = new List<Dictionary<string, DatabaseValue>>();
			foreach (var input in inputs)
			{
				retList.Add(await this.ExecuteAsync(connection, transaction, input, CancellationToken.None));
			}
			return retList;
		}

		public virtual string ToTaskConfiguration()
		{
            XNamespace ns = this.Namespace;

            var xElement = new XElement(ns + "script", new XElement(ns + "code", new XCData(this.CommandText)));
			if (this.HasIterator)
			{
				xElement.Add(new XAttribute("iterator", this.IteratorName));
			}
			return xElement.ToString();
		}

		public override IEnumerable<VariableUsage> GetRequiredVariables(WorkflowVariableCollection variableSpace)
		{
			foreach (var baseVariable in base.GetRequiredVariables(variableSpace))
			{
				yield return baseVariable;
			}

			if (!this.HasIterator)
			{
				// add regular input variables
				foreach (VariableUsage usage in this.InputVariables.Select(ToVariableUsage))
				{
					yield return usage;
				}
			}
			else
			{
				// add iterator variable
				yield return new VariableUsage(VariableType.Table, new[] { this.IteratorName });
				// Only a complex table variable with that name filters the inputs, e.g. columns id
				// and name with inputs id and limit leave just limit.
				var iteratorVariable = variableSpace.FirstOrDefault(w => w.VariableType == VariableType.Table && w.Name == this.IteratorName);
				if (iteratorVariable is ComplexWorkflowVariable typedVariable)
				{
					// add input variables that are columns of the iterator variable
					foreach (var usage in this.InputVariables.Where(v => typedVariable.Children.All(c => c.Name != v)).Select(ToVariableUsage))
					{
						yield return usage;
					}
				}
				else
				{
					// do not filter
					foreach (VariableUsage usage in this.InputVariables.Select(ToVariableUsage))
					{
						yield return usage;
					}
				}
			}
		}

        public bool IsReversible => false;

		public override WorkflowVariable GetOutputVariable()
		{
			// With no output names there is no output variable, so null is returned.
			if (!this.OutputVariables.Any())
			{
				return null;
			}
			if (this.HasIterator)
			{
				// Every iteration must return a new value for each name, so it is a table return type.
				return new TableWorkflowVariable
				{
					Name = "output",
					Children = new List<WorkflowVariable>(this.OutputVariables.Select(s => new SimpleWorkflowVariable { Name = s, TypeName = typeof(string).FullName }))
				};
			}
			else
			{
				// With a UI host, output names it rejects are dropped; without one, every output
				// name is kept.
				if (this.uiHost != null)
				{
					return new RecordWorkflowVariable
					{
						Name = "output",
						Children = new List<WorkflowVariable>(
							this.OutputVariables.Where(v => uiHost.IsValidVariableName(v, false))
								.Select(s => new SimpleWorkflowVariable { Name = s, TypeName = typeof(string).FullName }).ToList()
						)
					};
				}

				return new RecordWorkflowVariable
				{
					Name = "output",
					Children = new List<WorkflowVariable>(
						this.OutputVariables.Select(s => new SimpleWorkflowVariable { Name = s, TypeName = typeof(string).FullName }).ToList()
					)
				};
			}
		}
	}
}
