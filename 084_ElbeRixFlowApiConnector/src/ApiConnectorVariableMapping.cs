using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace ElbeRix.Flow.ApiConnector
{
  /// <summary>
  /// Kept only for converting mappings from older saved workflows.
  /// </summary>
  [Obsolete("Not to be used. Only available for upgrades from ApiConnector 1.1 to 1.2")]
  public class ApiConnectorVariableMapping : VariableMapping
  {
    public List<ApiConnectorVariableMapping> Children { get; set; } = new List<ApiConnectorVariableMapping>();
    public Type DotnetType { get; set; } = typeof(object);

    /// <summary>
    /// True by default, so a mapping counts as unassigned until something clears this flag.
    /// </summary>
    bool selfUnassigned = true;

    public ApiConnectorVariableMapping()
    {
    }

    public static ApiConnectorVariableMapping FromVariableMapping(VariableMapping mapping)
    {
      var result = new ApiConnectorVariableMapping
      {
        VariableType = mapping.VariableType,
        DisplayName = mapping.DisplayName,
        MappingExpression = mapping.MappingExpression,
        VariableName = mapping.VariableName
      };

      // Clears the flag only when the source mapping has a non-blank expression.
      if (!string.IsNullOrWhiteSpace(mapping.MappingExpression))
      {
        result.IsUnassigned = false;
      }

      // FromVariableMapping adds children here, recursively through FromVariableMapping.
      AddChildren(result, mapping.Childs);

      return result;
    }

    private static void AddChildren(ApiConnectorVariableMapping apiConnectorVariableMapping, List<VariableMapping> mappings)
    {
      foreach (var variableMapping in mappings)
      {
        var apiConnectorMapping = FromVariableMapping(variableMapping);
        apiConnectorVariableMapping.Children.Add(apiConnectorMapping);
      }
    }

    public InputParameterDescription InputParameterDescription { get; set; }

    public bool IsCustomTableMapping { get; set; }

    [XmlIgnore]
    public bool IsConstant
    {
      get
      {
        // New style constants will never be surrounded with { }, since a CDATA section was used.
        // We used to provide a new style "mapping" in that case. Now we strip those off, choosing
        // to interpret it as a constant if it is surrounded by { and }.
        return MappingExpression != null && (!MappingExpression.StartsWith("{") || !MappingExpression.EndsWith("}"));
      }
    }

    public bool IsUnassigned
    {
      get
      {
        // While the flag is set, this returns true unless the expression is blank and there are
        // children; those then decide.
        if (selfUnassigned && (Children == null || !Children.Any() || !string.IsNullOrWhiteSpace(MappingExpression)))
        {
          return true;
        }

        if (!string.IsNullOrWhiteSpace(MappingExpression))
        {
          // It's assigned if MappingExpression has some content in it.
          return false;
        }

        // With the flag set, the children (there are some here) decide; otherwise it is assigned.
        return selfUnassigned && Children.All(c => c.IsUnassigned);
      }
      set
      {
        selfUnassigned = value;
      }
    }

    [XmlIgnore]
    public new List<VariableMapping> Childs
    {
      // Hides the base list so callers must use Children.
      get { throw new NotSupportedException("Use Children property"); }
    }

    public override string ToExpression()
    {
      switch (VariableType)
      {
        case WorkflowVariable.VariableType.Simple:
          return TemplateString.Parse(MappingExpression).ToSingleExpression().Code;
        case WorkflowVariable.VariableType.Record:
          if (Children != null && Children.Any() && string.IsNullOrWhiteSpace(MappingExpression))
          {
            return ""; // think: if an unassigned table is mapped to an unassigned record, as is the case when you map a table to a record
          }
          return TemplateString.Parse(MappingExpression).ToSingleExpression().Code;
        case WorkflowVariable.VariableType.Table:
          if (Children != null && Children.Any() && !string.IsNullOrWhiteSpace(MappingExpression))
          {
            // Reached only with a non-blank expression, which produces a map over the assigned child
            // members.
            return $"map {TemplateString.Parse(MappingExpression).ToSingleExpression().Code} as {GetChildMemberList()}";
          }
          return TemplateString.Parse(MappingExpression).ToSingleExpression().Code;
        default:
          // Every variable type other than Simple, Record and Table throws.
          throw new NotImplementedException();
      }
    }

    public WorkflowVariable ToWorkflowVariable()
    {
      switch (VariableType)
      {
        case WorkflowVariable.VariableType.Record:
          return new RecordVariable(this.VariableName, Children.Select(v => v.ToWorkflowVariable()));
        case WorkflowVariable.VariableType.Table:
          return new TableVariable(VariableName, Children.Select(v => v.ToWorkflowVariable()));
        case WorkflowVariable.VariableType.Simple:
          return new SimpleVariable(VariableName);
        default:
          return null;
      }
    }

    private string GetChildMemberList()
    {
      // Worked example: children a and b, both assigned, give "[a: <expr>, b: <expr>]"; unassigned
      // children are left out.
      return "[" + string.Join(", ", Children.Where(c => !c.IsUnassigned).Select(m => m.VariableName + ": " + m.ToExpression()).ToArray()) + "]";
    }
  }
}
