// A plain stand-in for MvvmCross 3's view model layer (Cirrious.MvvmCross.ViewModels, .Views): property
// change notification, commands, bundles, the application and its start, and navigation by request through
// the registered view dispatcher. Members the legacy app (086) calls only.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Views;

namespace Cirrious.MvvmCross.ViewModels
{
    /// <summary>
    /// View model plumbing for MvvmCross. Property changes are raised on the main thread when a
    /// main-thread dispatcher resolves, and directly otherwise. Navigation wraps a view model type
    /// and its bundled parameters in an MvxViewModelRequest for the resolved IMvxViewDispatcher,
    /// and closing sends a close presentation hint through the same dispatcher. Parameter objects
    /// that are not bundles become bundles of their readable, non-indexed properties as text.
    /// </summary>
    public class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public bool ShouldAlwaysRaiseInpcOnUserInterfaceThread { get; set; } = true;
        protected void RaisePropertyChanged<T>(Expression<Func<T>> property) =>
            RaisePropertyChanged(((MemberExpression)(property.Body is UnaryExpression u ? u.Operand : property.Body)).Member.Name);
        protected void RaisePropertyChanged(string name) => RaisePropertyChanged(new PropertyChangedEventArgs(name));
        protected void RaiseAllPropertiesChanged() => RaisePropertyChanged(new PropertyChangedEventArgs(string.Empty));
        protected virtual void RaisePropertyChanged(PropertyChangedEventArgs args)
        {
            var handler = PropertyChanged;
            if (handler == null) return;
            if (ShouldAlwaysRaiseInpcOnUserInterfaceThread && Mvx.TryResolve<CrossCore.Core.IMvxMainThreadDispatcher>(out var d))
                d.RequestMainThreadAction(() => handler(this, args));
            else handler(this, args);
        }
    }

    public interface IMvxBundle { IDictionary<string, string> Data { get; } }
    public class MvxBundle : IMvxBundle
    {
        public MvxBundle() : this(new Dictionary<string, string>()) { }
        public MvxBundle(IDictionary<string, string> data) { Data = data ?? new Dictionary<string, string>(); }
        /// <summary>A bundle of an object's simple properties (each as text), as navigation parameters are passed.</summary>
        public MvxBundle(object values) : this(values as IDictionary<string, string> ?? ToDictionary(values)) { }
        public IDictionary<string, string> Data { get; }
        internal static IDictionary<string, string> ToDictionary(object values) => values == null ? new Dictionary<string, string>() :
            values.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .ToDictionary(p => p.Name, p => p.GetValue(values)?.ToString());
    }

    public interface IMvxViewModel
    {
        void Init(IMvxBundle parameters);
        void ReloadState(IMvxBundle state);
        void SaveState(IMvxBundle state);
        void Start();
        MvxRequestedBy RequestedBy { get; set; }
    }
    public class MvxRequestedBy { public static readonly MvxRequestedBy Unknown = new(); public static readonly MvxRequestedBy UserAction = new(); }

    public abstract class MvxNavigatingObject : MvxNotifyPropertyChanged
    {
        protected IMvxViewDispatcher ViewDispatcher => Mvx.Resolve<IMvxViewDispatcher>();
        protected bool ShowViewModel<TViewModel>(object parameterValuesObject = null, IMvxBundle presentationBundle = null, MvxRequestedBy requestedBy = null) where TViewModel : IMvxViewModel =>
            ShowViewModel(typeof(TViewModel), parameterValuesObject as IMvxBundle ?? new MvxBundle(parameterValuesObject), presentationBundle, requestedBy);
        protected bool ShowViewModel<TViewModel>(IMvxBundle parameterBundle, IMvxBundle presentationBundle = null, MvxRequestedBy requestedBy = null) where TViewModel : IMvxViewModel =>
            ShowViewModel(typeof(TViewModel), parameterBundle, presentationBundle, requestedBy);
        protected bool ShowViewModel(Type viewModelType, IMvxBundle parameterBundle = null, IMvxBundle presentationBundle = null, MvxRequestedBy requestedBy = null) =>
            ViewDispatcher.ShowViewModel(new MvxViewModelRequest(viewModelType, parameterBundle, presentationBundle, requestedBy));
        protected bool ChangePresentation(MvxPresentationHint hint) => ViewDispatcher.ChangePresentation(hint);
    }

    public abstract class MvxViewModel : MvxNavigatingObject, IMvxViewModel
    {
        public MvxRequestedBy RequestedBy { get; set; }
        public void Init(IMvxBundle parameters) => InitFromBundle(parameters);
        public void ReloadState(IMvxBundle state) => ReloadFromBundle(state);
        public void SaveState(IMvxBundle state) => SaveStateToBundle(state);
        public virtual void Start() { }
        protected virtual void InitFromBundle(IMvxBundle parameters) { }
        protected virtual void ReloadFromBundle(IMvxBundle state) { }
        protected virtual void SaveStateToBundle(IMvxBundle bundle) { }
        protected bool Close(IMvxViewModel viewModel) => ChangePresentation(new MvxClosePresentationHint(viewModel));
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest() { }
        public MvxViewModelRequest(Type viewModelType, IMvxBundle parameterBundle, IMvxBundle presentationBundle, MvxRequestedBy requestedBy)
        {
            ViewModelType = viewModelType;
            ParameterValues = parameterBundle?.Data;
            PresentationValues = presentationBundle?.Data;
            RequestedBy = requestedBy ?? MvxRequestedBy.Unknown;
        }
        public Type ViewModelType { get; set; }
        public IDictionary<string, string> ParameterValues { get; set; }
        public IDictionary<string, string> PresentationValues { get; set; }
        public MvxRequestedBy RequestedBy { get; set; }
    }

    public abstract class MvxPresentationHint { }
    public class MvxClosePresentationHint : MvxPresentationHint { public MvxClosePresentationHint(IMvxViewModel viewModelToClose) { ViewModelToClose = viewModelToClose; } public IMvxViewModel ViewModelToClose { get; } }

    public interface IMvxCommand : ICommand { void RaiseCanExecuteChanged(); void Execute(); bool CanExecute(); }
    public class MvxCommand : IMvxCommand
    {
        private readonly Action execute; private readonly Func<bool> canExecute;
        public MvxCommand(Action execute, Func<bool> canExecute = null) { this.execute = execute; this.canExecute = canExecute; }
        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter) => canExecute == null || canExecute();
        public bool CanExecute() => CanExecute(null);
        public void Execute(object parameter) { if (CanExecute(parameter)) execute(); }
        public void Execute() => Execute(null);
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
    public class MvxCommand<T> : IMvxCommand
    {
        private readonly Action<T> execute; private readonly Func<T, bool> canExecute;
        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null) { this.execute = execute; this.canExecute = canExecute; }
        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter) => canExecute == null || canExecute(parameter is T t ? t : default);
        public bool CanExecute() => CanExecute(null);
        public void Execute(object parameter) { if (CanExecute(parameter)) execute(parameter is T t ? t : default); }
        public void Execute() => Execute(null);
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class MvxViewForAttribute : Attribute { public MvxViewForAttribute(Type viewModel) { ViewModel = viewModel; } public Type ViewModel { get; } }

    public interface IMvxAppStart { void Start(object hint = null); }
    public interface IMvxApplication { void Initialize(); }
    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void Initialize() { }
        protected void RegisterAppStart(IMvxAppStart appStart) => Mvx.RegisterSingleton(typeof(IMvxAppStart), appStart);
    }
}

namespace Cirrious.MvvmCross.Views
{
    using Cirrious.MvvmCross.ViewModels;
    public interface IMvxViewDispatcher : CrossCore.Core.IMvxMainThreadDispatcher
    {
        bool ShowViewModel(MvxViewModelRequest request);
        bool ChangePresentation(MvxPresentationHint hint);
    }
    public interface IMvxView { object DataContext { get; set; } IMvxViewModel ViewModel { get; set; } }
}
