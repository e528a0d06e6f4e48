/*
 * Builds an OutputParameter tree from shared metadata in the same way as inputs. A dictionary of
 * resolved nodes keyed by the parsed Guid is shared, so repeated children become one instance. The
 * class also offers lookups over its output children by position or Id.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;

namespace Elberix.Connector.Service.Core.Areas.Execution.Assembly.Model
{
    public class OutputParameter : Parameter
    {
        public static OutputParameter FromShared(OutputParameterMetadata metadataModel, Dictionary<Guid, OutputParameter> alreadyResolved = null)
        {
            void LoadComplexContents(Parameter p, ParameterMetadata p2)
            {
                // Every child is taken, whatever its metadata subtype, and is loaded as an
                // OutputParameter.
                foreach (var c in p2.ComplexContents)
                {

                    // A child whose Id is already known is attached as the existing instance and
                    // not descended into again.
                    if (alreadyResolved.ContainsKey(Guid.Parse(c.Identifier)))
                    {
                        p.ComplexContents.Add(alreadyResolved[Guid.Parse(c.Identifier)]);
                    }
                    else
                    {
                        // Framework-style names are rewritten in the metadata itself before the
                        // type is resolved.
                        if(c.DotNetTypeName.IndexOf("mscorlib", StringComparison.OrdinalIgnoreCase) > -1)
                        {
                            c.DotNetTypeName = c.DotNetTypeName.Replace("mscorlib", "System.Private.CoreLib");
                        }

                        var outputParameter = new OutputParameter
                        {
                            Id = Guid.Parse(c.Identifier),
                            VariableType = (VariableType)c.Type,
                            Name = c.Name,
                            ComplexContents = new List<Parameter>(),
                            DotNetTypeName = c.DotNetTypeName,
                            DotNetType = ResolveType(c.DotNetTypeName)
                        };

                        if (!alreadyResolved.ContainsKey(outputParameter.Id))
                        {
                            alreadyResolved.Add(outputParameter.Id, outputParameter);
                        }

                        p.ComplexContents.Add(outputParameter);

                        // The child is registered before its own children load, so a cycle back to
                        // it stops here.
                        LoadComplexContents(outputParameter, c);
                    }
                }
            }

            // The local function reads alreadyResolved when called, so this assignment is in place
            // before the first call below.
            if (alreadyResolved == null)
            {
                alreadyResolved = new Dictionary<Guid, OutputParameter>();
            }

            if(metadataModel.DotNetTypeName.IndexOf("mscorlib", StringComparison.OrdinalIgnoreCase) > -1)
            {
                metadataModel.DotNetTypeName = metadataModel.DotNetTypeName.Replace("mscorlib", "System.Private.CoreLib");
            }

            var result = new OutputParameter
            {
                Id = Guid.Parse(metadataModel.Identifier),
                VariableType = (VariableType)metadataModel.Type,
                Name = metadataModel.Name,
                ComplexContents = new List<Parameter>(),
                DotNetTypeName = metadataModel.DotNetTypeName,
                DotNetType = ResolveType(metadataModel.DotNetTypeName)
            };

            LoadComplexContents(result, metadataModel);

            return result;
        }

        public bool Omitted { get; set; }
        public int RowLimit { get; set; }

        /// <summary>
        /// Each access filters ComplexContents and builds a new immutable list, so both indexers
        /// rebuild it on every call; non-output children are left out.
        /// </summary>
        public IReadOnlyList<OutputParameter> OutputParameters => ComplexContents.OfType<OutputParameter>().ToImmutableList();

        /// <summary>
        /// An index outside the filtered list throws ArgumentOutOfRangeException.
        /// </summary>
        public OutputParameter this[int i] => OutputParameters[i];

        /// <summary>
        /// First throws InvalidOperationException when no output child has the given Id.
        /// </summary>
        public OutputParameter this[Guid identifier] => OutputParameters.First(op => op.Id == identifier);
    }
}
