/*
 * Declares an empty interface that gives its implementers no members.
 */
namespace ElbeRix.Flow.Client.Presenter.Scanner;

public interface IScannerIntention
{

}
