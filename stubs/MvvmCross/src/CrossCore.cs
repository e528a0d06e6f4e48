// A plain stand-in for MvvmCross 3's CrossCore (Cirrious.CrossCore), which NuGet does not serve: the IoC
// container (singletons, lazy singletons, types made with their constructors' parameters resolved),
// the main-thread dispatcher singleton, tracing and value converters. Members the legacy app (086) calls only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Cirrious.CrossCore
{
    public static class Mvx
    {
        private static readonly Dictionary<Type, Func<object>> factories = new();
        private static readonly object gate = new();

        public static void RegisterSingleton(Type type, object instance) { lock (gate) factories[type] = () => instance; }
        public static void RegisterSingleton<T>(T instance) where T : class => RegisterSingleton(typeof(T), instance);
        public static void RegisterSingleton<T>(Func<T> make) where T : class => LazyConstructAndRegisterSingleton(typeof(T), () => make());
        public static void RegisterType(Type from, Type to) { lock (gate) factories[from] = () => IocConstruct(to); }
        public static void LazyConstructAndRegisterSingleton(Type from, Func<object> make)
        {
            var lazy = new Lazy<object>(make);
            lock (gate) factories[from] = () => lazy.Value;
        }
        public static bool CanResolve<T>() where T : class { lock (gate) return factories.ContainsKey(typeof(T)); }
        public static T Resolve<T>() where T : class => (T)Resolve(typeof(T));
        public static object Resolve(Type type)
        {
            Func<object> make;
            lock (gate) factories.TryGetValue(type, out make);
            // A type with no registration throws InvalidOperationException here, unlike MvvmCross,
            // whose IoC container throws MvxIoCResolveException.
            if (make == null) throw new InvalidOperationException("Nothing registered for " + type.FullName);
            return make();
        }
        public static bool TryResolve<T>(out T value) where T : class
        {
            value = CanResolve<T>() ? Resolve<T>() : null;
            return value != null;
        }
        /// <summary>Makes a type with its widest public constructor, each parameter resolved.</summary>
        public static object IocConstruct(Type type)
        {
            var ctor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            return ctor.Invoke(ctor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
        }
        public static void Reset() { lock (gate) factories.Clear(); }
        public static void Trace(string format, params object[] args) => Platform.MvxTrace.Trace(Platform.MvxTraceLevel.Diagnostic, "", format, args);
        public static void Warning(string format, params object[] args) => Platform.MvxTrace.Warning(format, args);
        public static void Error(string format, params object[] args) => Platform.MvxTrace.Error(format, args);
    }
}

namespace Cirrious.CrossCore.Core
{
    public interface IMvxDataConsumer { object DataContext { get; set; } }
    public abstract class MvxSingleton : IDisposable
    {
        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool isDisposing) { }
    }
    public abstract class MvxSingleton<T> : MvxSingleton where T : class
    {
        public static T Instance { get; private set; }
        /// <summary>
        /// A second instance silently replaces Instance here, and disposing never clears it;
        /// MvvmCross's MvxSingleton throws when a second instance is made and sets Instance back to
        /// null on dispose.
        /// </summary>
        protected MvxSingleton() { Instance = this as T; }
    }
    public interface IMvxMainThreadDispatcher { bool RequestMainThreadAction(Action action); }
    public class MvxValueEventArgs<T> : EventArgs { public MvxValueEventArgs(T value) { Value = value; } public T Value { get; } }
}

namespace Cirrious.CrossCore.IoC
{
    /// <summary>The registration helper App.Initialize uses: the assembly's concrete types filtered by name,
    /// registered under their interfaces as lazy singletons.</summary>
    public static class MvxIoCExtensions
    {
        public static IEnumerable<Type> CreatableTypes(this object caller) =>
            caller.GetType().Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && t.GetConstructors().Any());
        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string suffix) => types.Where(t => t.Name.EndsWith(suffix));
        public static IEnumerable<(Type Service, Type Impl)> AsInterfaces(this IEnumerable<Type> types) =>
            types.SelectMany(t => t.GetInterfaces().Select(i => (i, t)));
        public static void RegisterAsLazySingleton(this IEnumerable<(Type Service, Type Impl)> pairs)
        {
            foreach (var group in pairs.GroupBy(p => p.Impl))
            {
                var lazy = new Lazy<object>(() => Mvx.IocConstruct(group.Key));
                foreach (var p in group) Mvx.LazyConstructAndRegisterSingleton(p.Service, () => lazy.Value);
            }
        }
    }
}

namespace Cirrious.CrossCore.Platform
{
    public enum MvxTraceLevel { Diagnostic, Warning, Error }
    public interface IMvxTrace { void Trace(MvxTraceLevel level, string tag, Func<string> message); void Trace(MvxTraceLevel level, string tag, string message); void Trace(MvxTraceLevel level, string tag, string message, params object[] args); }
    public static class MvxTrace
    {
        public static IMvxTrace Sink { get; set; }
        public static void Trace(MvxTraceLevel level, string tag, string format, params object[] args) => Sink?.Trace(level, tag, args.Length == 0 ? format : string.Format(format, args));
        public static void Error(string format, params object[] args) => Trace(MvxTraceLevel.Error, "", format, args);
        public static void Warning(string format, params object[] args) => Trace(MvxTraceLevel.Warning, "", format, args);
    }
    public interface IMvxJsonConverter { T DeserializeObject<T>(string input); string SerializeObject(object toSerialise); object DeserializeObject(Type type, string input); }
    public interface IMvxTextSerializer { T DeserializeObject<T>(string input); string SerializeObject(object toSerialise); object DeserializeObject(Type type, string input); }
}

namespace Cirrious.CrossCore.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
    public abstract class MvxValueConverter : IMvxValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value;
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value;
    }
    public abstract class MvxValueConverter<TFrom> : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Convert((TFrom)value, targetType, parameter, culture);
        protected virtual object Convert(TFrom value, Type targetType, object parameter, CultureInfo culture) => value;
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value;
    }
    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Convert(value is TFrom f ? f : default, targetType, parameter, culture);
        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture) => default;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => ConvertBack(value is TTo t ? t : default, targetType, parameter, culture);
        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture) => default;
    }
}

namespace Cirrious.CrossCore.Exceptions
{
    public class MvxException : Exception
    {
        public MvxException(string message) : base(message) { }
        public MvxException(string message, params object[] args) : base(string.Format(message, args)) { }
        public MvxException(Exception inner, string message, params object[] args) : base(string.Format(message, args), inner) { }
    }
}
