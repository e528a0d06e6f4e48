/*
 * Read-only view of one environment by id: each property access asks the querist again, so this
 * class caches nothing and always reflects the querist's current answer.
 */
using System.Diagnostics.CodeAnalysis;

using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Env;

public class Environment(IEnvironmentViewQuerist source, EnvironmentId environmentId)
{
    public EnvironmentId Id => environmentId;

    public string Name => source.GetNameOfEnvironment(environmentId);

    [SuppressMessage("ReSharper", "StringLiteralTypo")]
    public string Type => source.GetTypeOfEnvironment(environmentId);

    public int SortOrder => source.GetSortOrderOfEnvironment(environmentId);
}
