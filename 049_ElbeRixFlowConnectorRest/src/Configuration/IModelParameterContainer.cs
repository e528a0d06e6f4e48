/*
 * Exposes a replaceable list of model parameters as its members.
 */
using System.Collections.Generic;


namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    public interface IModelParameterContainer
    {
        List<ModelParameter> Members { get; set; }
    }
}
