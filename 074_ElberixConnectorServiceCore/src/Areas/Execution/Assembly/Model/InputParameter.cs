/*
 * Builds an InputParameter tree from metadata, resolving each node's .NET type and keeping its
 * configuration mapping. Nodes are keyed by the Guid parsed from Identifier. One dictionary of
 * resolved nodes, which the caller may pass in, is shared by the whole recursion, so a child that
 * appears twice becomes the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Model;

namespace Elberix.Connector.Service.Core.Areas.Execution.Assembly.Model
{
    public class InputParameter : Parameter
    {
        /// <summary>
        /// If the input value of this input parameter is set, it will <b>instead</b> be used to map
        /// the value to some configuration value of the function, if that configuration value is empty
        /// </summary>
        public string ConfigurationMapping { get; set; }

        public RuntimeConfiguration RuntimeConfiguration { get; set; }

        public static InputParameter FromMetadata(InputParameterMetadata metadataModel, Dictionary<Guid, InputParameter> alreadyResolved = null)
        {
            // The local function captures the alreadyResolved variable, so it sees the dictionary
            // assigned below even when the caller passed null.
            void LoadComplexContents(Parameter p, InputParameterMetadata p2)
            {
                // Only children that are InputParameterMetadata are loaded; other children are
                // skipped.
                foreach (var c in p2.ComplexContents.OfType<InputParameterMetadata>())
                {
                    // A known Id is reused, which also stops recursion when metadata refers back
                    // to a node already registered.
                    if (alreadyResolved.ContainsKey(Guid.Parse(c.Identifier)))
                    {
                        p.ComplexContents.Add(alreadyResolved[Guid.Parse(c.Identifier)]);
                    }
                    else
                    {
                        // Framework type names are rewritten in place on the metadata, e.g.
                        // "System.String, mscorlib" becomes "System.String,
                        // System.Private.CoreLib", so that Type.GetType can find them.
                        if(c.DotNetTypeName.IndexOf("mscorlib", StringComparison.OrdinalIgnoreCase) > -1)
                        {
                            c.DotNetTypeName = c.DotNetTypeName.Replace("mscorlib", "System.Private.CoreLib");
                        }

                        var inputParameter = new InputParameter
                        {
                            Id = Guid.Parse(c.Identifier),
                            VariableType = (VariableType)c.Type,
                            Name = c.Name,
                            ComplexContents = new List<Parameter>(),
                            ConfigurationMapping = c.ConfigurationMapping,
                            DotNetTypeName = c.DotNetTypeName,
                            DotNetType = ResolveType(c.DotNetTypeName)
                        };

                        if (!alreadyResolved.ContainsKey(inputParameter.Id))
                        {
                            alreadyResolved.Add(inputParameter.Id, inputParameter);
                        }

                        p.ComplexContents.Add(inputParameter);

                        // The node is registered before recursing, so a later reference to its Id
                        // reuses this instance instead of building another.
                        LoadComplexContents(inputParameter, c);
                    }
                }
            }

            if (alreadyResolved == null)
            {
                alreadyResolved = new Dictionary<Guid, InputParameter>();
            }

            // The root is renamed the same way but never added to alreadyResolved, so a descendant
            // carrying the root's Id gets a separate instance.
            if(metadataModel.DotNetTypeName.IndexOf("mscorlib", StringComparison.OrdinalIgnoreCase) > -1)
            {
                metadataModel.DotNetTypeName = metadataModel.DotNetTypeName.Replace("mscorlib", "System.Private.CoreLib");
            }

            var result = new InputParameter
            {
                Id = Guid.Parse(metadataModel.Identifier),
                VariableType = (VariableType)metadataModel.Type,
                Name = metadataModel.Name,
                ComplexContents = new List<Parameter>(),
                ConfigurationMapping = metadataModel.ConfigurationMapping,
                DotNetTypeName = metadataModel.DotNetTypeName,
                DotNetType = ResolveType(metadataModel.DotNetTypeName)
            };

            LoadComplexContents(result, metadataModel);

            return result;
        }
    }
}
