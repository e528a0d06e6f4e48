/*
 * Callback invoked with no arguments when an annotation completes.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Annotation;

public interface IAnnotationCompleteListener
{
    void OnAnnotationComplete();
}
