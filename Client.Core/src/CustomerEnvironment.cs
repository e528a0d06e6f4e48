using Client.Glossary;

namespace Client.Core;

/// <summary>One environment of an organization the user can work in.</summary>
public sealed record CustomerEnvironment(OrganizationId Organization, EnvironmentId Environment);

/// <summary>Names settings kept per environment: "{organization}-{environment}".</summary>
public sealed record UniqueEnvironmentKey(OrganizationId Organization, EnvironmentId Environment)
{
    public override string ToString() => $"{Organization}-{Environment}";
}

public interface ICancellationStateQuerist
{
    CancellationToken GetToken();
}

public interface ICancellationStateMutator
{
    void Reset();
}

public interface IPreloadProcessStatusManager
{
    void Reset();
}
