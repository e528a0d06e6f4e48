// A plain stand-in for MvvmCross 3's Android layer (Cirrious.MvvmCross.Droid, .Binding.Droid,
// Cirrious.CrossCore.Droid), which NuGet does not serve: the setup that starts the core app, activities
// that make their view model from the request they were started with, the view presenter, the current
// top activity, and bindings: layouts inflated through the binding context bind each view's MvxBind
// text ("Target Path[, Converter=Name]; ...") to the data context, a view property (two-way for text
// and checked state), a click to a command, or a custom binding registered by name (a spinner's "SelectedItem" is
// registered by the setup, as MvvmCross does). Called members only.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Bindings.Target;
using Cirrious.MvvmCross.Binding.Bindings.Target.Construction;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;

namespace Cirrious.CrossCore.Droid.Platform
{
    public interface IMvxAndroidCurrentTopActivity { Activity Activity { get; } }
    public interface IMvxAndroidGlobals { Context ApplicationContext { get; } string ExecutableNamespace { get; } }
}

namespace Cirrious.MvvmCross.Binding
{
    public enum MvxBindingMode { Default, TwoWay, OneWay, OneTime, OneWayToSource }
}

namespace Cirrious.MvvmCross.Binding.Bindings.Target
{
    public interface IMvxTargetBinding : IDisposable
    {
        Type TargetType { get; }
        MvxBindingMode DefaultMode { get; }
        void SetValue(object value);
        void SubscribeToEvents();
        event EventHandler<MvxTargetChangedEventArgs> ValueChanged;
    }
    public class MvxTargetChangedEventArgs : EventArgs { public MvxTargetChangedEventArgs(object value) { Value = value; } public object Value { get; } }
    public abstract class MvxTargetBinding : IMvxTargetBinding
    {
        protected MvxTargetBinding(object target) { Target = target; }
        protected object Target { get; private set; }
        public abstract Type TargetType { get; }
        public virtual MvxBindingMode DefaultMode => MvxBindingMode.OneWay;
        public abstract void SetValue(object value);
        public virtual void SubscribeToEvents() { }
        public event EventHandler<MvxTargetChangedEventArgs> ValueChanged;
        protected void FireValueChanged(object newValue) => ValueChanged?.Invoke(this, new MvxTargetChangedEventArgs(newValue));
        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool isDisposing) { }
    }
}

namespace Cirrious.MvvmCross.Binding.Bindings.Target.Construction
{
    using Cirrious.MvvmCross.Binding.Bindings.Target;
    public interface IMvxPluginTargetBindingFactory { bool Supports(object target, string name); IMvxTargetBinding CreateBinding(object target, string targetName); }
    public interface IMvxTargetBindingFactoryRegistry { void RegisterFactory(IMvxPluginTargetBindingFactory factory); }
    public class MvxCustomBindingFactory<TTarget> : IMvxPluginTargetBindingFactory where TTarget : class
    {
        private readonly string name; private readonly Func<TTarget, IMvxTargetBinding> make;
        public MvxCustomBindingFactory(string targetName, Func<TTarget, IMvxTargetBinding> bindingCreator) { name = targetName; make = bindingCreator; }
        public bool Supports(object target, string targetName) => target is TTarget && targetName == name;
        public IMvxTargetBinding CreateBinding(object target, string targetName) => make((TTarget)target);
    }
    /// <summary>The registered custom bindings, looked up by target and name (the latest registered first).</summary>
    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly List<IMvxPluginTargetBindingFactory> factories = new();
        public void RegisterFactory(IMvxPluginTargetBindingFactory factory) => factories.Insert(0, factory);
        public IMvxTargetBinding Create(object target, string name) => factories.FirstOrDefault(f => f.Supports(target, name))?.CreateBinding(target, name);
    }
}

namespace Cirrious.MvvmCross.Binding.Droid.Target
{
    using Cirrious.MvvmCross.Binding.Bindings.Target;
    /// <summary>A binding to an Android view: values are set on the main looper.</summary>
    public abstract class MvxAndroidTargetBinding : MvxTargetBinding
    {
        protected MvxAndroidTargetBinding(object target) : base(target) { }
        public override void SetValue(object value)
        {
            var target = Target;
            if (target == null) return;
            if (Looper.MainLooper.IsCurrentThread) SetValueImpl(target, value);
            else new Handler(Looper.MainLooper).Post(() => SetValueImpl(target, value));
        }
        protected abstract void SetValueImpl(object target, object value);
    }
}

namespace Cirrious.MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContext : Cirrious.CrossCore.Core.IMvxDataConsumer { void ClearAllBindings(); void RegisterBinding(object target, IDisposable binding); }
    public interface IMvxBindingContextOwner { IMvxBindingContext BindingContext { get; set; } }
}

namespace Cirrious.MvvmCross.Binding.Droid.BindingContext
{
    using Cirrious.MvvmCross.Binding.Bindings.Target;
    using Cirrious.MvvmCross.Binding.Bindings.Target.Construction;

    public interface IMvxAndroidBindingContext : IMvxBindingContext
    {
        LayoutInflater LayoutInflater { get; set; }
        View BindingInflate(int resourceId, ViewGroup viewGroup);
        View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot);
    }

    public class MvxAndroidBindingContext : IMvxAndroidBindingContext
    {
        private readonly List<(object Target, IDisposable Binding)> bindings = new();
        private readonly List<Binding> live = new();
        private object dataContext;
        /// <summary>
        /// The layout inflater holder argument is ignored and the inflater comes from the context,
        /// whereas MvvmCross takes its inflater from that holder.
        /// </summary>
        public MvxAndroidBindingContext(Context context, object layoutInflaterHolder, object source = null) { Context = context; dataContext = source; LayoutInflater = LayoutInflater.From(context); }
        public Context Context { get; }
        public LayoutInflater LayoutInflater { get; set; }
        public object DataContext
        {
            get => dataContext;
            set { dataContext = value; foreach (var b in live) b.Source = value; }
        }
        public void ClearAllBindings()
        {
            foreach (var b in live) b.Dispose();
            live.Clear();
            foreach (var b in bindings) b.Binding.Dispose();
            bindings.Clear();
        }
        public void RegisterBinding(object target, IDisposable binding) => bindings.Add((target, binding));
        public View BindingInflate(int resourceId, ViewGroup viewGroup) => BindingInflate(resourceId, viewGroup, viewGroup != null);
        public View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            MvxAndroidBindingContextHelpers.Stack.Push(this);
            View view;
            // Inflating with no root means the parent's layout parameters are not applied, even
            // when the view is then added to viewGroup; LayoutInflater.Inflate given a root builds
            // the view's layout parameters from that root.
            try { view = LayoutInflater.Inflate(resourceId, null, false); }
            finally { MvxAndroidBindingContextHelpers.Stack.Pop(); }
            var xml = Android.App.Platform.Resources.Xml("layout", resourceId);
            if (xml != null) Bind(xml.Root, view);
            if (attachToRoot && viewGroup != null) { viewGroup.AddView(view); return viewGroup; }
            return view;
        }
        // The layout file and the views made from it have the same shape: each element's MvxBind text binds its view.
        private void Bind(XElement element, View view)
        {
            var text = element.Attributes().FirstOrDefault(a => a.Name.LocalName == "MvxBind")?.Value;
            if (text != null)
                foreach (var part in text.Split(';').Select(p => p.Trim()).Where(p => p.Length > 0))
                {
                    var b = Binding.Parse(view, part);
                    b.Source = dataContext;
                    live.Add(b);
                }
            if (view is ViewGroup group && element.Name.LocalName is not "include")
            {
                var children = element.Elements().ToList();
                // Children are paired with layout elements by position only, so views that are
                // added, removed or reordered during inflation bind to the wrong element or not at
                // all; MvvmCross binds each view from its own attributes as the inflater creates
                // it.
                for (var i = 0; i < children.Count && i < group.ChildCount; i++) Bind(children[i], group.GetChildAt(i));
            }
        }
    }

    /// <summary>One binding of a view target to a source path.</summary>
    internal sealed class Binding : IDisposable
    {
        internal static readonly MvxTargetBindingFactoryRegistry Registry = new();
        private readonly View view; private readonly string targetName; private readonly string[] path;
        private readonly IMvxValueConverter converter; private readonly object converterParameter;
        private IMvxTargetBinding custom; private object source; private ICommand command;
        private void CommandChanged(object sender, EventArgs e) => Post(() => view.Enabled = command?.CanExecute(null) ?? false);
        private bool setting;

        private Binding(View view, string targetName, string path, IMvxValueConverter converter, object parameter)
        {
            this.view = view; this.targetName = targetName; this.path = path is "" or "." ? new string[0] : path.Split('.'); // ".": the data context itself
            this.converter = converter; converterParameter = parameter;
            custom = Registry.Create(view, targetName);
            if (custom != null) { custom.SubscribeToEvents(); custom.ValueChanged += (s, e) => Write(e.Value); }
            else if (targetName == "Text" && view is EditText edit) edit.TextChanged += (s, e) => Write(edit.Text);
            else if (targetName == "Checked" && view is CompoundButton check) check.CheckedChange += (s, e) => Write(check.Checked);
            else if (targetName == "Click") view.Click += (s, e) => { if (Read() is ICommand c && c.CanExecute(null)) c.Execute(null); };
        }

        internal static Binding Parse(View view, string text)
        {
            var space = text.IndexOf(' ');
            var target = space < 0 ? text : text.Substring(0, space);
            var rest = space < 0 ? "" : text.Substring(space + 1);
            var parts = rest.Split(',').Select(p => p.Trim()).ToList();
            // Only Converter and ConverterParameter are read from the options; Mode, FallbackValue
            // and the other MvvmCross binding options are ignored, and the target name alone
            // decides the binding direction.
            string Option(string name) => parts.Skip(1).Select(p => p.Split('=')).Where(kv => kv[0].Trim() == name).Select(kv => kv[1].Trim().Trim('\'')).FirstOrDefault();
            var converterName = Option("Converter");
            var converter = converterName == null ? null : Converters.Find(converterName);
            return new Binding(view, target, parts[0], converter, Option("ConverterParameter"));
        }

        internal object Source
        {
            set { source = value; Rewire(); Update(); }
        }
        // Every object along the path that tells of its changes is watched: a change of the next step's
        // property re-reads the path.
        private readonly List<INotifyPropertyChanged> watchedAlongPath = new();
        private void Rewire()
        {
            foreach (var w in watchedAlongPath) w.PropertyChanged -= Changed;
            watchedAlongPath.Clear();
            var o = source;
            for (var i = 0; i < path.Length && o != null; i++)
            {
                if (o is INotifyPropertyChanged n) { n.PropertyChanged += Changed; watchedAlongPath.Add(n); }
                if (i < path.Length - 1) o = o.GetType().GetProperty(path[i])?.GetValue(o);
            }
        }
        private object Owner()
        {
            var o = source;
            for (var i = 0; i < path.Length - 1 && o != null; i++) o = o.GetType().GetProperty(path[i])?.GetValue(o);
            return o;
        }
        private object Read()
        {
            if (path.Length == 0) return source;
            var o = Owner();
            return o?.GetType().GetProperty(path[^1])?.GetValue(o);
        }
        private void Changed(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || path.Length == 0 || path.Contains(e.PropertyName)) Post(() => { Rewire(); Update(); });
        }
        private static void Post(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread) action(); else new Handler(Looper.MainLooper).Post(action);
        }
        private void Update()
        {
            if (targetName == "Click" && custom == null)
            {
                // The view is enabled while its command can run.
                if (command != null) command.CanExecuteChanged -= CommandChanged;
                command = Read() as ICommand;
                if (command != null) { command.CanExecuteChanged += CommandChanged; view.Enabled = command.CanExecute(null); }
                return;
            }
            var value = Read();
            if (converter != null) value = converter.Convert(value, typeof(object), converterParameter, CultureInfo.CurrentUICulture);
            setting = true;
            try
            {
                if (custom != null) custom.SetValue(value);
                else
                {
                    var p = view.GetType().GetProperty(targetName);
                    // A view with no writable property of that name throws here, whereas MvvmCross
                    // traces the failure and leaves that binding out.
                    if (p == null || !p.CanWrite) throw new InvalidOperationException($"No bindable property {targetName} on {view.GetType().Name}");
                    if (p.PropertyType == typeof(string)) value = value?.ToString();
                    else if (value != null && !p.PropertyType.IsInstanceOfType(value)) value = Convert.ChangeType(value, p.PropertyType, CultureInfo.InvariantCulture);
                    if (!Equals(p.GetValue(view), value)) p.SetValue(view, value);
                }
            }
            finally { setting = false; }
        }
        private void Write(object value)
        {
            if (setting || path.Length == 0) return;
            var o = Owner();
            var p = o?.GetType().GetProperty(path[^1]);
            if (p == null || !p.CanWrite) return;
            if (converter != null) value = converter.ConvertBack(value, p.PropertyType, converterParameter, CultureInfo.CurrentUICulture);
            p.SetValue(o, value);
        }
        public void Dispose()
        {
            foreach (var w in watchedAlongPath) w.PropertyChanged -= Changed;
            if (command != null) command.CanExecuteChanged -= CommandChanged;
            custom?.Dispose();
        }
    }

    /// <summary>Value converters by name: the app's converter classes, named without "ValueConverter"/"Converter".</summary>
    internal static class Converters
    {
        internal static IMvxValueConverter Find(string name)
        {
            var type = Android.App.Platform.AppAssembly.GetTypes().FirstOrDefault(t => typeof(IMvxValueConverter).IsAssignableFrom(t) && !t.IsAbstract &&
                (t.Name == name + "ValueConverter" || t.Name == name + "Converter" || t.Name == name));
            return type == null ? throw new InvalidOperationException("No value converter " + name) : (IMvxValueConverter)Activator.CreateInstance(type);
        }
    }
}

namespace Cirrious.MvvmCross.Droid.Views
{
    using Cirrious.MvvmCross.Binding.Droid.BindingContext;
    using Cirrious.MvvmCross.Binding.Bindings.Target.Construction;

    public interface IMvxAndroidView : IMvxView, IMvxBindingContextOwner { }
    public interface IMvxAndroidViewPresenter { void Show(MvxViewModelRequest request); void ChangePresentation(MvxPresentationHint hint); }

    /// <summary>Shows a request as the activity for its view model (the one marked MvxViewFor, else named after it); a
    /// close hint finishes the activity showing that view model.</summary>
    public class MvxAndroidViewPresenter : IMvxAndroidViewPresenter
    {
        internal const string RequestExtra = "MvxLaunchData";
        internal static readonly Dictionary<string, MvxViewModelRequest> Requests = new();
        protected Activity Activity => Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
        public virtual void Show(MvxViewModelRequest request)
        {
            var views = Android.App.Platform.AppAssembly.GetTypes().Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract).ToList();
            var view = views.FirstOrDefault(t => t.GetCustomAttribute<MvxViewForAttribute>()?.ViewModel == request.ViewModelType)
                ?? views.FirstOrDefault(t => t.Name == request.ViewModelType.Name.Replace("ViewModel", "View"))
                ?? throw new InvalidOperationException("No view for " + request.ViewModelType.Name);
            var key = Guid.NewGuid().ToString();
            // The request stays in a static in-process table and only its key travels in the
            // intent, so once the process restarts the activity finds no request and gets no view
            // model; MvvmCross serializes the request itself into the intent extra.
            lock (Requests) Requests[key] = request;
            var context = (Context)Activity ?? Android.App.Application.Context;
            var intent = new Intent(context, view);
            intent.PutExtra(RequestExtra, key);
            if (Activity == null) intent.AddFlags(ActivityFlags.NewTask);
            Show(intent);
        }
        protected virtual void Show(Intent intent) => ((Context)Activity ?? Android.App.Application.Context).StartActivity(intent);
        public virtual void ChangePresentation(MvxPresentationHint hint)
        {
            if (hint is MvxClosePresentationHint close)
                foreach (var a in Android.App.Platform.Activities.OfType<IMvxAndroidView>().Where(v => v.ViewModel == close.ViewModelToClose).ToList())
                    ((Activity)a).Finish();
        }
    }

    /// <summary>An activity shown for a view model: it makes the view model of the request it was started with
    /// (its constructor's services resolved), initializes and starts it, then calls OnViewModelSet.</summary>
    public abstract class MvxActivity : Activity, IMvxAndroidView
    {
        protected MvxActivity() { BindingContext = new MvxAndroidBindingContext(this, this); }
        public IMvxBindingContext BindingContext { get; set; }
        public object DataContext { get => BindingContext.DataContext; set => BindingContext.DataContext = value; }
        private IMvxViewModel viewModel;
        public IMvxViewModel ViewModel
        {
            get => viewModel;
            set { viewModel = value; DataContext = value; OnViewModelSet(); }
        }
        protected virtual void OnViewModelSet() { }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Platform.MvxAndroidSetupSingleton.EnsureInitialized(this);
            if (viewModel == null) ViewModel = MvxViewModelLoader.Load(Intent);
        }
        public override void SetContentView(int layoutResId) => SetContentView(((IMvxAndroidBindingContext)BindingContext).BindingInflate(layoutResId, null));
        protected override void OnDestroy() { BindingContext.ClearAllBindings(); base.OnDestroy(); }
    }
    public abstract class MvxFragmentActivity : AndroidX.Fragment.App.FragmentActivity, IMvxAndroidView
    {
        protected MvxFragmentActivity() { BindingContext = new MvxAndroidBindingContext(this, this); }
        public IMvxBindingContext BindingContext { get; set; }
        public object DataContext { get => BindingContext.DataContext; set => BindingContext.DataContext = value; }
        private IMvxViewModel viewModel;
        public IMvxViewModel ViewModel { get => viewModel; set { viewModel = value; DataContext = value; OnViewModelSet(); } }
        protected virtual void OnViewModelSet() { }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Platform.MvxAndroidSetupSingleton.EnsureInitialized(this);
            if (viewModel == null) ViewModel = MvxViewModelLoader.Load(Intent);
        }
        /// <summary>
        /// Unlike MvxActivity here, this class has no OnDestroy that clears its bindings, while
        /// MvvmCross clears them when the activity is destroyed.
        /// </summary>
        public override void SetContentView(int layoutResId) => SetContentView(((IMvxAndroidBindingContext)BindingContext).BindingInflate(layoutResId, null));
    }

    internal static class MvxViewModelLoader
    {
        internal static IMvxViewModel Load(Intent intent)
        {
            var key = intent?.GetStringExtra(MvxAndroidViewPresenter.RequestExtra);
            MvxViewModelRequest request = null;
            if (key != null) lock (MvxAndroidViewPresenter.Requests) MvxAndroidViewPresenter.Requests.TryGetValue(key, out request);
            if (request == null) return null;
            var vm = (IMvxViewModel)Mvx.IocConstruct(request.ViewModelType);
            vm.RequestedBy = request.RequestedBy;
            // The activity's saved bundle is not passed on and ReloadState is never called, unlike
            // MvvmCross, which reloads saved state between Init and Start.
            vm.Init(new MvxBundle(request.ParameterValues ?? new Dictionary<string, string>()));
            vm.Start();
            return vm;
        }
    }

    /// <summary>The splash activity: it runs the setup once, then starts the app's registered start.</summary>
    public abstract class MvxSplashScreenActivity : MvxActivity
    {
        private readonly int layout;
        protected MvxSplashScreenActivity(int resourceId) { layout = resourceId; }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(layout);
        }
        protected override void OnResume()
        {
            base.OnResume();
            Mvx.Resolve<IMvxAppStart>().Start();
        }
    }

}

namespace Cirrious.MvvmCross.Droid.Platform
{
    using Cirrious.MvvmCross.Binding.Bindings.Target.Construction;
    using Cirrious.MvvmCross.Droid.Views;

    public class MvxAndroidSetupSingleton
    {
        private static MvxAndroidSetup setup;
        private static Context setupFor;
        /// <summary>Runs the app's Setup (the class deriving from MvxAndroidSetup) once per start of the app.</summary>
        public static void EnsureInitialized(Context context)
        {
            if (setup != null && setupFor == Android.App.Application.Context) return;
            setupFor = Android.App.Application.Context;
            var type = Android.App.Platform.AppAssembly.GetTypes().First(t => typeof(MvxAndroidSetup).IsAssignableFrom(t) && !t.IsAbstract);
            setup = (MvxAndroidSetup)Activator.CreateInstance(type, context.ApplicationContext ?? context);
            setup.Initialize();
        }
    }

    public abstract class MvxAndroidSetup : IMvxAndroidCurrentTopActivity, IMvxViewDispatcher
    {
        private IMvxAndroidViewPresenter presenter;
        protected MvxAndroidSetup(Context applicationContext) { ApplicationContext = applicationContext; }
        public Context ApplicationContext { get; }
        public Activity Activity => Android.App.Platform.Top;

        public virtual void Initialize()
        {
            Mvx.Reset();
            MvxTrace.Sink = CreateDebugTrace();
            Mvx.RegisterSingleton(typeof(IMvxAndroidCurrentTopActivity), this);
            Mvx.RegisterSingleton(typeof(IMvxMainThreadDispatcher), this);
            Mvx.RegisterSingleton(typeof(IMvxViewDispatcher), this);
            Mvx.RegisterSingleton(typeof(Plugins.Messenger.IMvxMessenger), new Plugins.Messenger.MvxMessengerHub());
            Mvx.RegisterSingleton(typeof(IMvxJsonConverter), new JsonConverter());
            foreach (var bootstrap in GetType().Assembly.GetTypes().Where(t => !t.IsAbstract && t.BaseType is { IsGenericType: true } b && b.GetGenericTypeDefinition() == typeof(CrossCore.Plugins.MvxPluginBootstrapAction<>)))
                bootstrap.GetMethod("Run").Invoke(Activator.CreateInstance(bootstrap), null);
            presenter = CreateViewPresenter();
            FillTargetFactories(Cirrious.MvvmCross.Binding.Droid.BindingContext.Binding.Registry);
            var app = CreateApp();
            app.Initialize();
        }
        protected abstract IMvxApplication CreateApp();
        protected virtual IMvxTrace CreateDebugTrace() => null;
        protected virtual IMvxAndroidViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter();
        /// <summary>The bindings MvvmCross registers itself: a spinner's selected item.</summary>
        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry) =>
            registry.RegisterFactory(new MvxCustomBindingFactory<Binding.Droid.Views.MvxSpinner>("SelectedItem", spinner => new Binding.Droid.Target.MvxSpinnerSelectedItemBinding(spinner)));

        public bool RequestMainThreadAction(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread) action(); else new Handler(Looper.MainLooper).Post(action);
            return true;
        }
        public bool ShowViewModel(MvxViewModelRequest request) => RequestMainThreadAction(() => presenter.Show(request));
        public bool ChangePresentation(MvxPresentationHint hint) => RequestMainThreadAction(() => presenter.ChangePresentation(hint));

        private sealed class JsonConverter : IMvxJsonConverter
        {
            public T DeserializeObject<T>(string input) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(input);
            public string SerializeObject(object toSerialise) => Newtonsoft.Json.JsonConvert.SerializeObject(toSerialise);
            public object DeserializeObject(Type type, string input) => Newtonsoft.Json.JsonConvert.DeserializeObject(input, type);
        }
    }
}

