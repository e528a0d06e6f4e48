namespace ElbeRix.Flow.Client.Presenter.Impl.Login;

/// <summary>Keeps the result of a sign-in until an environment is chosen.</summary>
public interface ILoginStateMemory : ILoginStateMemoryReader, ILoginStateMemoryWriter;
