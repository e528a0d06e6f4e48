/*
 * An ILink record that carries no data of its own.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution
{  
    public record UnsupportedLink : ILink;
}
