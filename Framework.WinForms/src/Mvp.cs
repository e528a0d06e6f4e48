using System.Windows.Forms;
using ElbeRix.Framework.DependencyInjection;

namespace ElbeRix.Framework.WinForms.MVP
{
    /// <summary> A screen shown by a presenter. </summary>
    public interface IView
    {
    }

    /// <summary> The data a presenter hands its view. </summary>
    public interface IModel
    {
    }

    public interface IPresenter
    {
        IView View { get; }
        IModel Model { get; }
        void Initialize();
        void SetModel(IModel model);
        void SetEmptyModel();
    }

    /// <summary> A presenter whose view is a form. </summary>
    public interface IFormPresenter : IPresenter
    {
        Form Form { get; }
    }

    public static class PresenterFactory
    {
        /// <summary> Resolves the presenter (with its services) from the registered resolver, initializes it and gives it the model. </summary>
        public static T GetPresenter<T>(IModel model) where T : IPresenter
        {
            var presenter = NcDependencyResolver.Instance.Resolve<T>();
            presenter.Initialize();
            if (model == null) presenter.SetEmptyModel();
            else presenter.SetModel(model);
            return presenter;
        }
    }
}
