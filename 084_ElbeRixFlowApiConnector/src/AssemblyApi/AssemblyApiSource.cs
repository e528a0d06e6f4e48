/*
 * Exposes the methods of a .NET assembly as callable API operations and runs them on request. The
 * assembly is either passed in already loaded, or loaded with its dependencies from resources
 * embedded in the assembly that calls the parameterless constructor. For each call, the parameter
 * types named in the operation description are first rebound to the wrapped assembly. The target
 * method is then found by name and parameter types, with several fallbacks, and an instance is
 * created when constructor arguments or a non-default selection predicate call for one before the
 * inputs go to the invoker. Triggers take the same path but run asynchronously and unwrap a
 * Task<T> result before conversion. Rebinding writes into the operation's parameter descriptions,
 * so later calls with the same description see the changed types.
 */
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.Assembly;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.ApiConnector.AssemblyApi
{
    // Implementation of assembly API sources.
    public class AssemblyApiSource :
        IApiSourceExtended
    {
        /// <summary>
        /// Two ready-made filters for MethodSelectionPredicate. The API predicate also requires
        /// DeclaringType == ReflectedType, so when methods are read through a derived type,
        /// attributed methods inherited from a base class are left out and only those declared on
        /// the type itself qualify.
        /// </summary>
        public static class MethodSelectionPredicates
        {
            /// Results in reading all methods marked as static
            public static Func<MethodInfo, bool> DefaultMethodSelectionPredicate { get; } = (info) => (info.IsStatic);

            /// Results in reading all methods marked as API methods using the attribute
            public static Func<MethodInfo, bool> ApiMethodSelectionPredicate { get; } = (info) => (info.GetCustomAttribute<ApiMethodAttribute>() != null && info.DeclaringType == info.ReflectedType);

        }

        /// <summary>
        /// The wrapped assembly, set once by either constructor; every type and method lookup in
        /// this class goes through it.
        /// </summary>
        readonly private Assembly assembly;

        // a set of depending assemblies that compile the wrapped assembly
        readonly List<Assembly> dependencies = new List<Assembly>();

        /// <summary>
        /// Created and cached by the MetadataService getter on first access.
        /// </summary>
        private IApiConnectorMetadataService metadataService = null;

        /// <summary>
        /// When non-empty, each call builds a fresh instance of the method's declaring type from
        /// these arguments. When null or empty, no instance is built unless the selection predicate
        /// differs from the default.
        /// </summary>
        public object[] CtorArguments { get; set; }

        /// <summary>
        /// Handed to the invoker only by Execute; ExecuteTrigger does not pass it.
        /// </summary>
        public object ReferencedObject { get; set; }

        /// <summary>
        /// Filters methods for the metadata service, and CreateInstance compares it with the
        /// default by delegate equality. A separately written lambda that also selects static
        /// methods is a different delegate and so counts as non-default.
        /// </summary>
        public Func<MethodInfo, bool> MethodSelectionPredicate { get; set; } =
            MethodSelectionPredicates.DefaultMethodSelectionPredicate;

        /// <summary>
        /// Wraps an assembly that is already loaded; no dependencies are loaded and no resolve
        /// handler is registered.
        /// </summary>
        public AssemblyApiSource(Assembly assembly)
        {
            this.assembly = assembly;
        }

        //Get invoked for the wrapper and has to load most of its content from the resources inside the wrapper
        public AssemblyApiSource()
        {
            // Resources are read from the assembly whose code calls this constructor, so that
            // assembly must embed them.
            var rm = new System.Resources.ResourceManager("AssemblyResources",
                System.Reflection.Assembly.GetCallingAssembly());

            //read the dependent assembly binaries
            var wrappedAssemblyBytes = rm.GetObject("WrappedAssembly") as byte[];
            var resourceSet = rm.GetResourceSet(CultureInfo.InvariantCulture, false, false);

            // Every entry whose key starts with "[DEPENDENCY]" is loaded as an assembly. Its value
            // must be a byte array, since the null from a failed cast makes Assembly.Load throw.
            foreach(System.Collections.DictionaryEntry res in resourceSet)
            {
                if(res.Key.ToString().StartsWith("[DEPENDENCY]"))
                {
                    dependencies.Add(Assembly.Load(res.Value as byte[]));
                }
            }

            // Dependencies are loaded before the wrapped assembly; a missing "WrappedAssembly"
            // resource gives a null array and this Load throws.
            assembly = System.Reflection.Assembly.Load(
                wrappedAssemblyBytes);

            // Resolves a requested assembly only when its full name, version and key token
            // included, matches a loaded dependency exactly; otherwise the handler returns null
            // and leaves the request unresolved.
            AppDomain.CurrentDomain.AssemblyResolve +=
                (s, e) => dependencies.Find(a => a.FullName.Equals(e.Name));
        }

        /// <summary>Assembly to wrap</summary>
        public Assembly Assembly
        {
            get
            {
                return assembly;
            }
        }

        /// <summary>
        /// Execute an api call against the assembly
        /// </summary>
        /// <param name="operation">Operation description of the api call</param>
        /// <param name="username">User performing the api call</param>
        /// <param name="password">In case that username is specified the password for the username</param>
        /// <param name="trinkets">Parameters for the API call provided by UPE</param>
        /// <returns>The result of the method invocation</returns>
        public Trinket Execute(OperationDescription operation, string username, string password, IEnumerable<ITaskAuthorization> taskAuthorizations, ITrinketSpace trinkets
            , ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableTrinketFactory)
        {
            // A trigger sent to this synchronous entry point runs on the thread pool while the
            // caller blocks. The token source is local and never canceled, so the trigger cannot
            // be stopped from here.
            if (operation is AssemblyTriggerDescription triggerDescription)
            {
                var cancellationTokenSource = new CancellationTokenSource();
                var task = Task.Run(async () =>
                {
                    return await ExecuteTrigger(triggerDescription, username, password, taskAuthorizations, trinkets, treasurer, packingKit, tableTrinketFactory, cancellationTokenSource.Token);
                });
                return task.GetAwaiter().GetResult();
            }

            // Parameter types must point into the wrapped assembly before GetMethodInfo compares
            // signatures.
            MakeSureDotNetTypesLoaded(operation);

            string declaringType = string.Empty;
            if (operation is AssemblyMethodDescription)
            {
                declaringType = (operation as AssemblyMethodDescription).DeclaringType;
            }
            else
            {
                // All Api sources (wrapped or not) should use AssemblyMethodDescription for OperationDescription.
                throw new ProgrammerSanityException("Wrong type of OperationDescription in AssemblyApiSource");
            }

            // Both steps depend on the rebinding above. The instance may be null, and the invoker
            // then gets no target object.
            MethodInfo mInfo = GetMethodInfo(operation, declaringType);
            object instance = CreateInstance(username, password, mInfo, treasurer);


            // The async conversion is wrapped in Task.Run and blocked on, so its continuations run
            // on the thread pool rather than on a synchronization context of the caller.
            var trinketDictionary = Task.Run(() => trinkets.ToTrinketDictionary().AsTask()).GetAwaiter().GetResult();
            object result = AssemblyCaller.Call(mInfo, operation, trinketDictionary, instance, null, ReferencedObject);

            // The method has already run at this point; with an omitted first output its result is
            // discarded and null is returned.
            if (operation.Outputs.Any() && operation.Outputs.First().Omitted)
                return null;

            // A null result for a Record-typed first output becomes the shared nil record trinket
            // instead of null.
            if (result is null && operation.Outputs.Any() &&
                operation.Outputs.FirstOrDefault()?.Type == WorkflowVariable.VariableType.Record)
                return NilRecordTrinket.Instance;

            // The converter receives the runtime type of the returned object, not the method's
            // declared return type, together with the first output description and public instance
            // binding flags.
            return result.Return(r =>
            {
                Type _ = r.GetType();

                return DLLConverter.ConvertToTrinket(_,
                    result,
                    operation.Outputs.FirstOrDefault(),
                    treasurer,
                    tableTrinketFactory,
                    BindingFlags.Public | BindingFlags.Instance);
            }, null);

        }


        /// <summary>
        /// Execute an API trigger (for assmebly APIs this is just a long runnin API call)
        /// </summary>
        /// <param name="operation">Operation to call - has to be an AssemblyTriggerDescription</param>
        /// <param name="username">Username of caller</param>
        /// <param name="password">Api user's password - may be ingnored in case of username is empty (provided by wellknown apis)</param>
        /// <param name="taskAuthorization">Task authorizations</param>
        /// <param name="trinkets">Input parameters for api trigger</param>
        /// <param name="treasurer">Treasurer to preserve transient data</param>
        /// <param name="packingKit">Packing kit to serialize I/O</param>
        /// <param name="tableTrinketFactory">Factory to create table trinkets</param>
        /// <param name="cancellationToken">which may be used by the APi trigger to stop executing</param>
        public async Task<Trinket> ExecuteTrigger(TriggerDescription operation, string username, string password, IEnumerable<ITaskAuthorization> taskAuthorization, ITrinketSpace trinkets, ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableTrinketFactory, CancellationToken cancellationToken)
        {
            // Execute returns for triggers before its own rebinding step, so this is the only
            // place trigger parameter types are rebound.
            MakeSureDotNetTypesLoaded(operation);

            string declaringType = string.Empty;
            if (operation is AssemblyTriggerDescription)
            {
                declaringType = (operation as AssemblyTriggerDescription).DeclaringType;
            }
            else
            {
                // All Api sources (wrapped or not) should use AssemblyTriggerDescription for TriggerDescription.
                throw new ProgrammerSanityException("Wrong type of OperationDescription in AssemblyApiSource.ExecuteTrigger");
            }

            MethodInfo mInfo = GetMethodInfo(operation, declaringType);
            object instance = CreateInstance(username, password, mInfo, treasurer);
            // The call runs on the thread pool under the token. If the token is already canceled
            // before the task starts, the await throws instead of invoking the method. The input
            // dictionary is built inside the task.
            var result = await Task.Run(async () =>
            {
                return AssemblyCaller.Call(mInfo, operation, await trinkets.ToTrinketDictionary(), instance, cancellationToken);
            }, cancellationToken).ConfigureAwait(false);

            if (operation.Outputs.Any() && operation.Outputs.First().Omitted)
                return null;

            return result.Return(r =>
            {
                // Once cancellation is requested, no result is produced and null is returned.
                if (cancellationToken.IsCancellationRequested)
                    return null;
                // The method must return Task<T>, where T is the first output's DotNetType;
                // without an output, or with that type unset, MakeGenericType gets null and
                // throws. Example: an int output waits through Task<int>.Wait(token) and reads
                // Task<int>.Result.
                Type retType = typeof(System.Threading.Tasks.Task<>).MakeGenericType(operation.Outputs.FirstOrDefault()?.DotNetType);
                // A cancellation during the wait throws OperationCanceledException, which reaches
                // the caller wrapped in a TargetInvocationException because the call goes through
                // reflection.
                retType.GetMethod("Wait", new Type[] { typeof(System.Threading.CancellationToken) })?.Invoke(r, new object[] { cancellationToken });
                var returnValue = retType.GetProperty("Result")?.GetValue(r);

                // A null task result skips conversion; otherwise the value's runtime type drives
                // it.
                return returnValue?.Return(rv =>
                {
                    return DLLConverter.ConvertToTrinket(rv.GetType(),
                        rv,
                        operation.Outputs.FirstOrDefault(),
                        treasurer,
                        tableTrinketFactory,
                        BindingFlags.Public | BindingFlags.Instance);
                }, null);
            }, null);
        }

        /// <summary>
        /// Returns null when no instance is needed or none can be built: empty constructor
        /// arguments with the default predicate, a null declaring type, or a non-default predicate
        /// on a type without a public parameterless constructor.
        /// </summary>
        private object CreateInstance(string username, string password, MethodInfo mInfo, ITreasurer treasure)
        {
            object instance = null;

            if (CtorArguments?.Length > 0)
            {
                // Credentials are written into this call's copies of the constructor arguments
                // before the instance is created, so the new object sees them while the shared
                // arguments keep no user for later or concurrent calls.
                var ctorArguments = CtorArguments;
                if (!string.IsNullOrWhiteSpace(username))
                {
                    ctorArguments = ApplyCredentialsToCtorArgument(username, password);
                }

                var type = mInfo.DeclaringType;

                if (type != null)
                {
                    // The treasurer is first tried as an extra trailing argument. Example:
                    // arguments of types Config and string look for a constructor (Config, string,
                    // treasurer type). If none exists, the object is built from (Config, string)
                    // alone, and Activator throws when that also has no match.
                    var ctorArgsTypes = new List<Type>(ctorArguments.Select(ca => ca.GetType())) { treasure.GetType() }.ToArray();

                    if (type.GetConstructor(ctorArgsTypes) is not null)
                    {
                        instance = Activator.CreateInstance(type, new List<object>(ctorArguments) { treasure }.ToArray());
                    }
                    else
                    {
                        instance = Activator.CreateInstance(type, ctorArguments);
                    }
                }
            }
            else if (MethodSelectionPredicate != MethodSelectionPredicates.DefaultMethodSelectionPredicate)
            {
                var type = mInfo.DeclaringType;

                if ((type != null && type.GetConstructor(Type.EmptyTypes) != null))
                {
                    instance = Activator.CreateInstance(type);
                }
            }

            return instance;

        }

        /// <summary>
        /// Tries four steps, each only if the previous found nothing: exact match on the current
        /// parameter types, rebinding parameters from another version of the wrapped assembly,
        /// rebinding parameters from a same-named assembly at another location, then a match by
        /// name alone. declaringType must name a type in the wrapped assembly, or GetType returns
        /// null and the lookups fail.
        /// </summary>
        private MethodInfo GetMethodInfo(OperationDescription operation, string declaringType)
        {
            var mInfo = assembly.GetType(declaringType).GetMethod(operation.Identifier,
                                                                            operation.Inputs.Select(i => i.DotNetType).ToArray());

            if (mInfo == null)
            {
                //retry with resolving the types
                foreach (var input in operation.Inputs)
                {
                    try
                    {
                        var targetAssemblyName = assembly.GetName();
                        var parameterAssemblyName = input.DotNetType.Assembly.GetName();

                        //for UPE always B version.. so if the compiled version is not the same then we need to use the A version
                        if (!input.DotNetTypeResolved || ((targetAssemblyName.Name.Replace(targetAssemblyName.Version.ToString(), "") ==
                            parameterAssemblyName.Name.Replace(parameterAssemblyName.Version.ToString(), "")
                            && assembly.GetName().Version != input.DotNetType.Assembly.GetName().Version)))
                        {
                            // Only the text before the first comma is used, so "Ns.Order, Lib"
                            // looks up "Ns.Order" in the wrapped assembly. The result is written
                            // into the operation's own input description.
                            input.DotNetType = assembly.GetType(input.DotNetTypeName.Split(',')[0]);
                        }
                    }
                    catch
                    {
                        // Any failure while comparing, such as a parameter type that is not set,
                        // falls back to the same by-name lookup.
                        input.DotNetType = assembly.GetType(input.DotNetTypeName.Split(',')[0]);
                    }
                }

                mInfo = assembly.GetType(declaringType).GetMethod(operation.Identifier, operation.Inputs.Select(i => i.DotNetType).ToArray());

                if (mInfo == null)
                {

                    //retry with version independed comp
                    foreach (var input in operation.Inputs)
                    {
                        try
                        {
                            var targetAssemblyName = assembly.GetName();
                            var parameterAssemblyName = input.DotNetType.Assembly.GetName();

                            //for UPE always B version.. so if the compiled version is not the same then we need to use the A version
                            if ((targetAssemblyName.Name == parameterAssemblyName.Name
                                && targetAssemblyName.EscapedCodeBase != parameterAssemblyName.EscapedCodeBase))
                            {
                                input.DotNetType = assembly.GetType(input.DotNetTypeName.Split(',')[0]);
                            }
                        }
                        catch
                        {
                            input.DotNetType = assembly.GetType(input.DotNetTypeName.Split(',')[0]);
                        }
                    }

                    mInfo = assembly.GetType(declaringType).GetMethod(operation.Identifier, operation.Inputs.Select(i => i.DotNetType).ToArray());

                    if (mInfo == null)
                    {
                        // Last resort: overloads are ignored and exactly one public method with
                        // the operation's name must exist; zero or several matches throw.
                        var mInfos = assembly.GetType(declaringType).GetMethods().Where(m => m.Name == operation.Identifier).ToList();

                        if (mInfos.Count != 1)
                            throw new Exception("Method " + operation.Identifier + " in " + declaringType +
                                                " could not be found or multiple possible methods exists.");

                        mInfo = mInfos[0];
                    }
                }
            }

            return mInfo;
        }

        /// <summary>
        /// Rebinds the types of all inputs, outputs and their nested contents wherever they are
        /// unresolved or come from another version of the wrapped assembly, so signature lookup and
        /// result conversion use the wrapped assembly's types.
        /// </summary>
        private void MakeSureDotNetTypesLoaded(OperationDescription operation)
        {
            var targetAssemblyName = assembly.GetName();
            // The wrapped assembly's simple name with its own version text removed; it serves as
            // the key for recognizing other versions of it.
            var assemblyNameWithoutVersionInfo = targetAssemblyName.Name.Replace(assembly.GetName().Version.ToString(), "");

            foreach (var input in operation.Inputs)
            {
                RecurseResolution(input);
            }

            foreach (var output in operation.Outputs)
            {
                RecurseResolution(output);
            }

            void RecurseResolution(MethodParameterDescription t)
            {
                try
                {
                    var parameterAssemblyName = t.DotNetType.Assembly.GetName();

                    //for UPE always B version.. so if the compiled version is not the same then we need to use the A version
                    if (!t.DotNetTypeResolved || ((assemblyNameWithoutVersionInfo ==
                        parameterAssemblyName.Name.Replace(parameterAssemblyName.Version.ToString(), "")
                        && assembly.GetName().Version != t.DotNetType.Assembly.GetName().Version)))
                    {
                        // The full type name is resolved again with custom resolvers. Any assembly
                        // whose version-stripped name matches is mapped to the wrapped assembly,
                        // others load normally, and a type name without an assembly part is looked
                        // up in the wrapped assembly. Generic arguments inside the name pass
                        // through the same resolvers.
                        t.DotNetType = System.Type.GetType(t.DotNetTypeName, name =>
                        {
                            if (name.Name.Replace(name.Version.ToString(), "") == assemblyNameWithoutVersionInfo)
                                return assembly;

                            return System.Reflection.Assembly.Load(name);
                        },
                        (pAssembly, typeName, ignoreCase) =>
                        {
                            if (pAssembly is null)
                                return assembly.GetType(typeName, false, ignoreCase);

                            return pAssembly.GetType(typeName, false, ignoreCase);
                        });

                        // If that yields nothing, the simple name before the first comma is tried
                        // in the wrapped assembly, which returns null rather than throwing when
                        // the type is absent.
                        if (t.DotNetType is null)
                            t.DotNetType = assembly.GetType(t.DotNetTypeName.Split(',')[0], false);
                    }
                }
                catch
                {
                    t.DotNetType = assembly.GetType(t.DotNetTypeName.Split(',')[0], false);
                }



                // Nested contents are visited after the parent's own rebinding, but only those
                // that are unresolved or come from another version of the wrapped assembly. A
                // resolved child with a matching version is skipped along with everything beneath
                // it.
                foreach (var cc in t.ComplexContents.Where(description =>
                {
                    if (!description.DotNetTypeResolved)
                        return true;

                    var parameterAssemblyName = description.DotNetType.Assembly.GetName();
                    return (assemblyNameWithoutVersionInfo ==
                        parameterAssemblyName.Name.Replace(parameterAssemblyName.Version.ToString(), "")
                        && assembly.GetName().Version != description.DotNetType.Assembly.GetName().Version);
                }))
                {
                    RecurseResolution(cc);
                }
            }
        }

        /// <summary>
        /// Returns shallow copies of CtorArguments with the credentials written into them, so the
        /// shared array and its objects stay unchanged. Reference-typed fields of a copy still
        /// point to the same objects as the original's.
        /// </summary>
        private object[] ApplyCredentialsToCtorArgument(string username, string password)
        {
            var ctorArguments = CtorArguments.Select(ca => typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ca, null)).ToArray();
            foreach (var ctorArg in ctorArguments)
            {
                var ctorArgType = ctorArg.GetType();
                // The username goes to the first property carrying ApiUsernameAttribute, otherwise
                // to one named BasicAuthenticationUser; an argument with neither is left
                // untouched. The password property is chosen the same way.
                var userNameProperty = ctorArgType.GetProperties().FirstOrDefault(p => p.GetCustomAttribute<ApiUsernameAttribute>() != null);
                userNameProperty ??= ctorArgType.GetProperties().FirstOrDefault(p => p.Name == "BasicAuthenticationUser");
                userNameProperty?.SetValue(ctorArg, username);

                var passwordProperty = ctorArgType.GetProperties().FirstOrDefault(p => p.GetCustomAttribute<ApiPasswordAttribute>() != null);
                passwordProperty ??= ctorArgType.GetProperties().FirstOrDefault(p => p.Name == "BasicAuthenticationPassword");
                if (passwordProperty != null)
                {
                    // A SecureString property gets a new SecureString filled character by
                    // character, so password must not be null here; any other property type
                    // receives the plain string.
                    if (passwordProperty.PropertyType == typeof(SecureString))
                    {
                        var securePassword = new SecureString();
                        foreach (char c in password)
                        {
                            securePassword.AppendChar(c);
                        }

                        passwordProperty.SetValue(ctorArg, securePassword);
                    }
                    else
                    {
                        passwordProperty.SetValue(ctorArg, password);
                    }
                }
            }

            return ctorArguments;
        }

        /// <summary>
        /// MetadataService to access metadata of assembly API
        /// </summary>
        public IApiConnectorMetadataService MetadataService
        {
            get
            {
                // Built once with the predicate in effect at first access; changing
                // MethodSelectionPredicate afterwards does not affect the cached service.
                if (metadataService == null)
                {
                    metadataService = new AssemblyMetadataService(assembly, MethodSelectionPredicate, BindingFlags.Public, null);
                }

                return metadataService;
            }
        }
    }
}
