/*
 * Copies the settings entered in a flow onto the matching input or output parameter descriptions,
 * changing them in place. A runtime value whose Identifier parses as a Guid is matched by Id
 * first, then by name; an unmatched value is ignored. Input parameters receive a
 * RuntimeConfiguration, while output parameters receive the Omitted and RowLimit values that
 * ConvertToTrinket reads. Both methods repeat the same steps for nested ComplexContent, down to
 * MaxLevel.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Elberix.Connector.Service.Core.Areas.Execution.Assembly.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Model;

using Elberix.Connector.ApiConnector.Shared.DesignTime;

namespace Elberix.Connector.Service.Core.Areas.Execution.Assembly {
    public class Utils {
        /// <summary>
        /// Recursion stops once level reaches 10, so runtime values nested more than ten levels
        /// below the top are ignored.
        /// </summary>
        private const int MaxLevel = 10;
        /// <summary>
        /// Populates input parameters with values entered in the flow.
        /// </summary>
        /// <param name="inputParameters">List of input parameters.</param>
        /// <param name="runtimeValues">List of values entered in the flow.</param>
        /// <param name="level">Recursiveness level</param>
        public static void PopulateRuntimeValuesOnInputParameters(IList<InputParameter> inputParameters, IEnumerable<InputParameterRuntimeValue> runtimeValues, int level = 0) {
            // Name matching compares the parameter Name with both Identifier and Name, so an
            // Identifier that is not a Guid can still match by name.
            InputParameter GetParameterByName(InputParameterRuntimeValue rtv) => inputParameters.FirstOrDefault(m => m.Name == rtv.Identifier || m.Name == rtv.Name);
            foreach (var rtv in runtimeValues) {
                InputParameter? parameter;

                if (!Guid.TryParse(rtv.Identifier, out Guid parameterId)) {
                    parameter = GetParameterByName(rtv);
                }
                else {
                    parameter = inputParameters.FirstOrDefault(m => m.Id == parameterId) ?? GetParameterByName(rtv);
                }

                if (parameter != null) {
                    // Replaces any earlier RuntimeConfiguration completely; if two runtime values
                    // match the same parameter, the later one wins.
                    parameter.RuntimeConfiguration = new RuntimeConfiguration() {
                        MappingExpression = rtv.MappingExpression,
                        Mode = rtv.Mode,
                        Value = rtv.Value,
                    };
                    var complexContent = rtv.ComplexContent;
                    if (complexContent != null && complexContent.Any() && level < MaxLevel) {
                        // Only InputParameter children are searched; other kinds of entries in
                        // ComplexContents are skipped.
                        PopulateRuntimeValuesOnInputParameters(parameter.ComplexContents.OfType<InputParameter>().ToList(), complexContent, level + 1);
                    }
                }
            }
        }
        /// <summary>
        /// Populates output parameters with values entered in the flow.
        /// </summary>
        /// <param name="outputParameters">List of output parameters</param>
        /// <param name="runtimeValues">List of values entered in the flow.</param>
        /// <param name="level">Recursiveness level</param>
        public static void PopulateRuntimeValuesOnOutputParameters(IList<OutputParameter> outputParameters, IEnumerable<OutputParameterRuntimeValue> runtimeValues, int level = 0) {
            OutputParameter? GetParameterByName(OutputParameterRuntimeValue rtv) => outputParameters.FirstOrDefault(m => m.Name == rtv.Identifier || m.Name == rtv.Name);
            foreach (var rtv in runtimeValues) {
                OutputParameter? parameter;

                if (!Guid.TryParse(rtv.Identifier, out Guid parameterId)) {
                    parameter = GetParameterByName(rtv);
                }
                else {
                    parameter = outputParameters.FirstOrDefault(m => m.Id == parameterId) ?? GetParameterByName(rtv);
                }

                if (parameter != null) {
                    // Omitted and RowLimit are overwritten on every match, so a later runtime
                    // value for the same parameter replaces earlier settings.
                    parameter.Omitted = rtv.Omitted;

                    // A RowLimit of zero or less means no row limit in the table conversion.
                    parameter.RowLimit = rtv.RowLimit;
                    var complexContent = rtv.ComplexContent;
                    if (complexContent != null && complexContent.Any() && level < MaxLevel) {
                        // Only OutputParameter children are searched, with the same depth cap as
                        // for inputs.
                        PopulateRuntimeValuesOnOutputParameters(parameter.ComplexContents.OfType<OutputParameter>().ToList(), complexContent, level + 1);
                    }
                }
            }
        }
    }
}
