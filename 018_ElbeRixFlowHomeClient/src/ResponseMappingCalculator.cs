/*
 * Builds a map from type full name to version for a set of serializable objects by recursively
 * walking the declared types of their properties. Generic type arguments are visited. Interfaces
 * and abstract types are replaced by the assignable types defined in their own assembly. Other
 * ZalsaZoSerializable types are instantiated to read their name and version. Any exception during
 * the walk is logged and produces an empty map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Elberix.Framework.Serialization.BackwardCompatibility;
using System.Reflection;

namespace ElbeRix.Flow.Home.Client
{
  /// <summary>
  /// Implementation of BC version calculation
  /// </summary>
  public class ResponseMappingCalculator
  {
    public ILogger Logger { get; }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="logger"></param>
    public ResponseMappingCalculator(ILogger logger)
    {
      Logger = logger;
    }

    /// <summary>
    /// Calculates request response mapping
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, int> CalculateResponseMapping(List<ZalsaZoSerializable> responseObjects)
    {
      // The map is shared by every object in the list, so a type reached from several objects
      // appears once.
      var responseMapping = new Dictionary<string, int>();
      try
      {
        foreach (var responseObject in responseObjects)
        {
          CalculateTypeAndVersion(responseObject, responseMapping);
        }
      }
      catch (Exception e)
      {
        Logger.LogError(e, "Calculate response mapping exception");
        // Entries gathered before the exception are discarded.
        return new Dictionary<string, int>();
      }

      return responseMapping;
    }

    private static void CalculateTypeAndVersion(object responseObject, Dictionary<string, int> responseMapping)
    {
      if (!(responseObject is ZalsaZoSerializable responseObjectSerializable))
        return;

      var alreadyWalked = responseMapping.ContainsKey(responseObjectSerializable.TypeFullName);
      // The entry is written before the properties are walked, which is what stops
      // self-referencing types from recursing forever.
      responseMapping[responseObjectSerializable.TypeFullName] = responseObjectSerializable.Version;

      // A type whose properties were already walked, or are being walked, is not walked again.
      if (alreadyWalked)
        return;

      // Declared property types are walked, not property values, so a property holding null still
      // contributes its type.
      foreach (var propertyInfo in responseObjectSerializable.GetType().GetRuntimeProperties())
      {
        CalculateTypeAndVersion(propertyInfo.PropertyType, responseMapping);
      }
    }

    private static void CalculateTypeAndVersion(Type propertyType, Dictionary<string, int> responseMapping)
    {
      var typeInfo = propertyType.GetTypeInfo();

      // For a type such as LicenseCertificateFile<FlowServerUsageRights>, the argument type is
      // visited first. The checks below then still run on the generic type itself.
      if (typeInfo.IsGenericType)
      {
        foreach (var propertyGenericTypeArgument in typeInfo.GenericTypeArguments)
        {
          CalculateTypeAndVersion(propertyGenericTypeArgument, responseMapping);
        }
      }

      if (typeInfo.IsInterface || typeInfo.IsAbstract)
      {
        foreach (var derivedType in GetAllDerivedTypes(typeInfo))
        {
          CalculateTypeAndVersion(derivedType, responseMapping);
        }
        return;
      }

      if (!typeof(ZalsaZoSerializable).GetTypeInfo().IsAssignableFrom(typeInfo))
        return;

      // Needs a public parameterless constructor. A type without one throws, and that empties the
      // whole mapping.
      CalculateTypeAndVersion((ZalsaZoSerializable)Activator.CreateInstance(typeInfo.AsType()), responseMapping);
    }

    private static IEnumerable<Type> GetAllDerivedTypes(TypeInfo abstractOrInterfaceType)
    {
      // Only the assembly that defines the interface or abstract type is searched, so
      // implementations in other assemblies are not mapped.
      var assemblyName = new AssemblyName(abstractOrInterfaceType.Assembly.GetName().Name);
      var myAssembly = Assembly.Load(assemblyName);

      return myAssembly.DefinedTypes.Where(t => abstractOrInterfaceType.IsAssignableFrom(t) && !Equals(t, abstractOrInterfaceType)).Select(t => t.AsType());
    }
  }
}
