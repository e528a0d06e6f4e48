/*
 * Turns the compiled XML of a connector task into a ConnectorServiceTask and translates its
 * design-time output variable into the flow engine's variable model. ParseTask walks the element
 * with an XmlReader and picks out the reversible flag, the task config string, the serialized
 * variable mappings and the output variable; it skips everything else. GetOutputVariable renames
 * the stored output variable to the target name and passes it to GetAsWorkflowVariable. That
 * method recurses through complex children and registers each record or table row type once in a
 * shared TypeCollection. A shared list of resolved names lets a type already seen be referenced by
 * name instead of rebuilt.
 */
using Elberix.Connector.Shared.DesignTime.Model;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using VariableType = ElbeRix.Flow.Engine.Model.Variables.VariableType;
using WorkflowVariable = ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable;
using static System.String;

namespace Elberix.Connector.Service.Core.Areas.Workflows;

public class ConnectorServiceTask
{
  /// <summary> 
  ///   Parse the connectortask element from a Compiled workflow. 
  /// </summary> 
  /// <param name="xElement">
  ///   The element to parse. (Should be the command Element of the 
  ///   connectortask) 
  /// </param> 
  public static ConnectorServiceTask ParseTask(XElement xElement) 
  { 
    var task = new ConnectorServiceTask(); 
    // The connector attribute is optional; ConnectorName stays null when it is absent.
    task.ConnectorName = xElement.Attribute("connector")?.Value; 
    var serializer = new DataContractSerializer(typeof(string[])); 
    using var reader = xElement.CreateReader(); 
    // Every branch advances the reader, either by reading the element's content or by calling
    // Read, so the loop always reaches EOF.
    while (!reader.EOF) 
    {
      if (reader.IsStartElement()) 
      { 
        // Elements are matched by local name against the property names, so XML namespaces are
        // ignored.
        switch (reader.LocalName) 
        { 
          case nameof(IsReversible): 
            task.IsReversible = reader.ReadElementContentAsBoolean(); 
            break; 
          case nameof(TaskConfig): 
            task.TaskConfig = reader.ReadElementContentAsString(); 
            break; 
          case nameof(VariableMappings):
            // The element's inner XML is re-encoded as UTF-8 and fed to the data contract
            // serializer as a string array.
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(reader.ReadInnerXml()))) 
            { 
              ms.Position = 0; 
              // A result that is not a string array falls back to an empty array.
              task.VariableMappings = (serializer.ReadObject(ms) as string[]) ?? Array.Empty<string>(); 
            } 
            break; 
          case nameof(OutputVariable): 
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(reader.ReadInnerXml()))) 
            { 
              ms.Position = 0; 
              var 
                s = new DataContractSerializer(typeof(Elberix.Connector.Shared.DesignTime.Model.WorkflowVariable)); 
              // Stays null if the inner XML does not deserialize to a design-time
              // WorkflowVariable.
              task.OutputVariable = s.ReadObject(ms) as Elberix.Connector.Shared.DesignTime.Model.WorkflowVariable; 
            } 

            break; 
          default: 
            reader.Read(); 
            break; 
        } 
      } 
      else 
        reader.Read(); 
    }

    return task; 
  }

  /// <summary>
  /// Keeps the part before the first comma, strips every character other than letters, digits and
  /// underscore, and prefixes "_" when a name longer than one character starts with a digit. For
  /// example, "System.Object, mscorlib" becomes "SystemObject", "1abc" becomes "_1abc", and null
  /// becomes "Systemstring".
  /// </summary>
  private static string ToSafeTypeName(string typeName)
  {
    if (typeName is null)
      return ToSafeTypeName("System.string");

    typeName = typeName.Split(',')[0];

    var safeTypeName = Regex.Replace(typeName, "[^0-9a-zA-Z_]+", "");

    if (safeTypeName.Length > 1 && char.IsNumber(safeTypeName[0]))
      safeTypeName = "_" + safeTypeName;

    return safeTypeName;
  }

  public WorkflowVariable GetAsWorkflowVariable(
    Elberix.Connector.Shared.DesignTime.Model.WorkflowVariable caasVariable,
    string? name = null,
    List<string>? resolved = null,
    TypeCollection? typeCollection = null)
  {
    // Builds the member list of a complex variable and skips null children. A complex child whose
    // type key is already in resolved becomes a reference to that type by name; otherwise it is
    // built by recursion with the same resolved list and type collection.
    List<WorkflowVariable> GetMembers(ComplexWorkflowVariable complexWorkflowVariable)
    {

        var members = new List<WorkflowVariable>();
        foreach (var complexVariable in complexWorkflowVariable.Children)
        {
          if (complexVariable is null)
            continue;

          if (complexVariable.VariableType == Elberix.Connector.Shared.DesignTime.Model.VariableType.Simple)
          {
            // Simple children need no type registration, so they are converted without passing
            // resolved or the type collection.
            var memberVariable = GetAsWorkflowVariable(complexVariable);
            if (memberVariable is not null)
              members.Add(memberVariable);
          }
          else if (complexVariable.VariableType is Elberix.Connector.Shared.DesignTime.Model.VariableType.Dynamic or Elberix.Connector.Shared.DesignTime.Model.VariableType.Table)
          {
            string? memberSafeTypeName = null;

            {
              // Table and dynamic children are keyed by their row type name, the type name plus
              // "_Item", as at the top level.
              memberSafeTypeName = ToSafeTypeName(complexVariable.TypeName + "_Item");
            }

            //"Resolve"
            if (resolved.Any(t => t == memberSafeTypeName) == true)
              members.Add(new TableVariable(complexVariable.Name,
                new DerivedComplexContents(typeCollection, memberSafeTypeName!)));
            else
            {
              var memberVariable = GetAsWorkflowVariable(complexVariable, null, resolved, typeCollection);
              if (memberVariable is not null)
                members.Add(memberVariable);
            }
          }
          else // Record
          {
            string? memberSafeTypeName = null;

            {
              // Record children are keyed by their own safe type name.
              memberSafeTypeName = ToSafeTypeName(complexVariable.TypeName);
            }

            //"Resolve"
            if (resolved.Any(t => t == memberSafeTypeName) == true)
              members.Add(new RecordVariable(complexVariable.Name,
                new DerivedComplexContents(typeCollection, memberSafeTypeName!)));
            else
            {
              var memberVariable = GetAsWorkflowVariable(complexVariable, null, resolved, typeCollection);
              if (memberVariable is not null)
                members.Add(memberVariable);
            }
          }
        }
  
        return members;
    }


    name ??= caasVariable.Name;
    // The variable's own name, from the name argument or the design-time name, is sanitized the
    // same way as type names.
    var safeName = ToSafeTypeName(name);
    resolved ??= new List<string>();
    typeCollection ??= new TypeCollection();

    //getting rid of the concept of anonymous types in this context, this change might have unwanted side effects in another context.
    //we set the name of the type temporarily to an unique value here to make the functionallity work within this method.
    //the caller will implement a new type if absent.
    var typeName = ToSafeTypeName(caasVariable.TypeName);

    if (typeName == "SystemObject")
      //using Guid instead of Random since the variable name in the Variables form should have more randomness
      typeName = "Record_" + Guid.NewGuid().ToString().Replace("-", "");
    // A table's row type is keyed as its type name plus "_Item", matching the member lookup.
    else if (caasVariable.VariableType is Elberix.Connector.Shared.DesignTime.Model.VariableType.Dynamic or Elberix.Connector.Shared.DesignTime.Model.VariableType.Table)
      typeName = ToSafeTypeName(caasVariable.TypeName + "_Item");

    // The type name is recorded before members are built, so a child that refers back to this type
    // gets a name reference instead of recursing without end.
    resolved.Add(typeName);

    switch (caasVariable.VariableType)
    {
      case Elberix.Connector.Shared.DesignTime.Model.VariableType.Simple:
        return new SimpleVariable(safeName);
      case Elberix.Connector.Shared.DesignTime.Model.VariableType.Record:
        // The record type is registered once under its type name. The returned variable is named
        // after the variable and refers to that type through the collection.
        var record = new RecordVariable(typeName,
          GetMembers(caasVariable as Elberix.Connector.Shared.DesignTime.Model.ComplexWorkflowVariable));
        if (typeCollection.ContainsType(typeName) == false)
          typeCollection.Add(record);
        return new RecordVariable(safeName, new DerivedComplexContents(typeCollection, typeName));
      case Elberix.Connector.Shared.DesignTime.Model.VariableType.Table:
      case Elberix.Connector.Shared.DesignTime.Model.VariableType.Dynamic:
        // A table variable carries its members directly, and its contents are registered under the
        // row type name if that name is not yet present.
        var tableVariable =
          new TableVariable(safeName,
              GetMembers(caasVariable as Elberix.Connector.Shared.DesignTime.Model.ComplexWorkflowVariable));
        if (typeCollection.ContainsType(typeName) == false)
          typeCollection.Add(typeName, tableVariable.ComplexContents);
        return tableVariable;
      default:
        // VariableType None, or any other value not handled above, throws.
        throw new ArgumentOutOfRangeException();
    }
  }

  public Elberix.Connector.Shared.DesignTime.Model.WorkflowVariable
    OutputVariable { get; set; }

  public WorkflowVariable? GetOutputVariable(string targetName)
  {
    // Returns null when there is no output variable, its type is None, or the target name is
    // blank.
    if (OutputVariable is null || OutputVariable.VariableType == Elberix.Connector.Shared.DesignTime.Model.VariableType.None ||
        IsNullOrWhiteSpace(targetName))
      return null;
    // Overwrites the stored output variable's name, so it keeps the last target name passed in.
    OutputVariable.Name = targetName;
    return GetAsWorkflowVariable(OutputVariable);
  }

  public bool IsReversible { get; set; }
  public string TaskConfig { get; set; } = "";
  public string[] VariableMappings { get; set; } = Array.Empty<string>();
  public string? ConnectorName { get; set; } = null;
  public string? ConnectorId { get; set; } = null;
}
