/*
 * Lets the presenter hand its login model to the form.
 */
using Elberix.Flow.Studio.Common.Model;

namespace Elberix.Flow.Studio.Common.Presenter
{
    public interface ILoginView
    {
        void BindModel(LoginModel model);
    }
}
