/*
 * Validates against a context list of T and returns the results as strings.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    public interface IValidate<T>
    {
        List<string> Validate(List<T> context);
    }
}
