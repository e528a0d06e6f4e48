/*
 * Generates the C# source of a connector class that wraps a WCF service contract. LoadParameters
 * must run first, because it fills the contract type, namespace, default address and default
 * binding from a dictionary. TransformText then writes the usings, a class with a constructor and
 * a CreateClient factory, and one [ApiMethod] wrapper for each operation declared directly on the
 * contract. Each operation is read through a ServiceOperationInfo, which uses reflection to choose
 * the wrapper's shape: pass the parameters straight through, or fill a request object and unwrap
 * the response member marked MessageBodyMember Order 0. ReferencedAssemblies names the assemblies
 * the generated code needs in order to compile.
 */
#pragma warning disable 1591

namespace ElbeRix.Flow.ApiConnector.WebServiceApi.CodeGen.Template {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    
    
    /// <summary>
    /// Class to produce the template output
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.TextTemplating", "16.0.0.0")]
    public class WcfConnectorTemplate : WcfConnectorTemplateBase {
        /// <summary>
        /// These are the dictionary keys that LoadParameters reads; the value stored under Contract
        /// must be a Type.
        /// </summary>
        public const string Parameter_NamespaceName = "Namespace";

        public const string Parameter_DefaultAddress = "DefaultAddress";

        public const string Parameter_DefaultBinding = "DefaultBinding";

        public const string Parameter_Contract = "Contract";

        public const string Parameter_ServiceName = "ServiceName";

        /// <summary>
        /// Stays null until LoadParameters runs; GetContractTypeName and
        /// GetOperationsInServiceContract dereference it, so TransformText called earlier throws
        /// NullReferenceException.
        /// </summary>
        private global::System.Type serviceContractType;

        private string namespaceName;

        private string serviceName;

        private string defaultAddress;

        private string defaultBinding;


        /// <summary>
        /// Create the template output
        /// </summary>
        public virtual string TransformText() {

	// Each Write and WriteLine appends to GenerationEnvironment, whose contents TransformText
	// returns at the end.
	WriteLine("using System;");
	WriteLine("using System.Reflection;");
    WriteLine("using System.ComponentModel;");
    WriteLine("using ElbeRix.Flow.ApiConnector;");
	WriteLine("using ElbeRix.Flow.ApiConnector.AssemblyApi;");
	WriteLine("using ElbeRix.Flow.ApiConnector.WebServiceApi;");
	WriteLine("using ElbeRix.Flow.ApiConnector.WebServiceApi;");
	WriteLine("using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;");
	WriteLine("");
	WriteLine("namespace " + GetNamespace() + "");
	WriteLine("{");
	WriteLine("\t[DisplayName(\"" + GetDisplayName() + "\")]");
	this.WriteLine("\tpublic partial class " + this.GetClassName() + "  ");
	WriteLine("\t{");
	WriteLine("\t\tprivate string pathToConfigFile = string.Empty;");
	WriteLine("\t\tprivate string endpoint = string.Empty;");
	WriteLine("\t\tprivate IChannelFactoryBuilder factoryBuilder;");
	WriteLine("\t\t");
	WriteLine("\t\t//ctor");
	// The generated constructor copies config.Config and config.Endpoint, and the generated
	// CreateClient uses them to pick how the client is built.
	this.WriteLine("\t\tpublic " + this.GetClassName() + "(WebServiceConnectorConfiguration config, IChannelFactoryBuilder factoryBuilder)");
	WriteLine("\t\t{");
	WriteLine("\t\t\tpathToConfigFile = config.Config;");
	WriteLine("\t\t\tendpoint = config.Endpoint;");
	WriteLine("\t\t\tthis.factoryBuilder = factoryBuilder;");
	WriteLine("\t\t}");
	WriteLine("");
    this.WriteLine("\t\tprivate IWcfClient<" + this.GetContractTypeName() + "> CreateClient()");
	WriteLine("\t\t{");
	// When the generated code receives a config file path, the client is built from the endpoint
	// name alone; otherwise it uses the binding expression and address fixed at generation time.
	WriteLine("\t\t\tif(!string.IsNullOrEmpty(pathToConfigFile))");
	WriteLine("\t\t\t{");
	WriteLine("\t\t\t\treturn new WcfClient<" + GetContractTypeName() + ">(factoryBuilder, endpoint);");
	WriteLine("\t\t\t}");
	WriteLine("\t\t\telse");
	WriteLine("\t\t\t{");
	// The binding is emitted as a constructor call from GetDefaultBinding, and the address is
	// emitted as a quoted string literal.
	WriteLine("\t\t\t\treturn new WcfClient<" + GetContractTypeName() + ">(factoryBuilder, " + GetDefaultBinding() + ", \"" + GetDefaultAddress() + "\");");

	WriteLine("\t\t\t}");
	WriteLine("\t\t}");
	WriteLine("");
	Write("\t    ");

// GetOperationsInServiceContract throws when the contract has no operations, so generation fails
// instead of producing a class with no methods.
foreach (var operation in GetOperationsInServiceContract()){

	WriteLine("\t\t ");
	WriteLine("\t\t[ApiMethod]");
	WriteLine("\t\tpublic " + operation.MethodSignature()  + "");
	WriteLine("\t\t{");Write("\t\t");

    // HasOutOrRefParameter counts the members of the return type; when there are more than one,
    // the wrapper forwards its own parameters and returns the whole result object unchanged.
    if (operation.HasOutOrRefParameter) { 
    WriteLine("\t\t\tusing(var client = CreateClient())");
					WriteLine("\t\t\t{");
					Write("\t\t\t\t");
    if (operation.ReturnType == "void"){
    // ParameterNames already contains the out and ref keywords, but only the first name receives
    // the "@" prefix emitted here.
    WriteLine("\t\t\t\tclient.Call(proxy => proxy.@"+ operation.Name + "(@" + operation.ParameterNames + "));");
					Write("\t\t\t");
    }else{
    WriteLine("\t\t\t\treturn client.Call(proxy => proxy.@"+ operation.Name + "(@" + operation.ParameterNames + "));");
					Write("\t\t\t   ");
	 
    }
					WriteLine("\t\t\t} ");
			Write("\t\t\r\n\t\t");
         }else{ 
					WriteLine("\t\t\tusing(var client = CreateClient())");
					WriteLine("\t\t\t{");

// The request variable has a long fixed name, so a clash with the wrapper parameters, which are
// named after the request members, is unlikely.
WriteLine("\t\t\t\tvar req917AB0C27A06447D84C344643D2AC966 = new @" + operation.GetRequestType() + "();");
                    // Each request member is assigned from the wrapper parameter of the same name;
                    // MethodSignature declared those parameters using the same property and field
                    // filters.
                    foreach (var member in operation.GetRequestTypeMembers()) {

WriteLine("\t\t\t\treq917AB0C27A06447D84C344643D2AC966.@" + member + " = @"+ member + ";" );
}
WriteLine("");
Write("\t\t\t\t");
    // IsVoidReturn is also true when the response type has no Order 0 body member; in that case
    // the call result is discarded.
    if (operation.IsVoidReturn){
    WriteLine("\t\t\t\tclient.Call(proxy => proxy.@"+ operation.Name + "(req917AB0C27A06447D84C344643D2AC966));");
					Write("\t\t\t\t");
    }else{
    WriteLine("\t\t\t\tvar result = client.Call(proxy => proxy.@"+ operation.Name + "(req917AB0C27A06447D84C344643D2AC966));");
					WriteLine("\t\t\t");
					// Example: a response with a field AddResult marked MessageBodyMember(Order =
					// 0) produces "return result.@AddResult;".
					WriteLine("\t\t\t\treturn result.@" + operation.GetResponseMember() +";");
                    WriteLine("");

					Write("\t\t\t   ");
    }
					WriteLine("\t\t\t} ");
			Write("\t\t\t");
    }

	WriteLine("\t\t}");
    WriteLine("");

}
	WriteLine("\t}");
	Write("} //end namespace");

            return this.GenerationEnvironment.ToString();
        }
 
        /// <summary>
        /// "ICalculator" gives "Calculator operations". "Item" keeps its "I" because its second
        /// letter is lowercase, and "I" alone stays "I".
        /// </summary>
        public string GetDisplayName() {
            string type =GetContractTypeName();
            if(type.StartsWith("I") && type.Length > 1 && Char.IsUpper(type[1]))
                return type.Substring(1) + " operations";
            return type + " operations";
        }

        public string GetClassName() {
            string type = GetContractTypeName();
            // Uses the same prefix rule as GetDisplayName, so "ICalculator" gives
            // "CalculatorElbeRixOperations".
            if(type.StartsWith("I") && type.Length > 1 && Char.IsUpper(type[1]))
                return type.Substring(1) + "ElbeRixOperations";
            return type + "ElbeRixOperations";
        }

        public string GetContractTypeName() {
            return serviceContractType.Name;
        }

        public string GetNamespace() {
            return namespaceName;
        }

        public string GetConnectorName() {
            return "WCFService";
        }

        public string GetDefaultAddress() {
            return defaultAddress;
        }

        /// <summary>
        /// Returns a constructor expression; for example, "BasicHttpBinding" becomes "new
        /// BasicHttpBinding()". The binding type must therefore have a parameterless constructor
        /// that the generated code can resolve.
        /// </summary>
        public string GetDefaultBinding() {
            return "new " + defaultBinding + "()";
        }

        /// <summary>
        /// The iterator yields the assemblies lazily: framework assemblies by name only, then three
        /// connector assemblies whose CodeBase holds an unexpanded %CURRENTDIR% token.
        /// </summary>
        public IEnumerable<System.Reflection.AssemblyName> ReferencedAssemblies {
            get {
                yield return new System.Reflection.AssemblyName("System.ServiceModel");
                yield return new System.Reflection.AssemblyName("System.Runtime.Serialization");
                yield return new System.Reflection.AssemblyName("System.Data");
                yield return new System.Reflection.AssemblyName("System.ServiceModel.Web");
                yield return new System.Reflection.AssemblyName("System.Xml");
                yield return new System.Reflection.AssemblyName("System.Drawing");
                yield return new System.Reflection.AssemblyName("System");
                yield return new System.Reflection.AssemblyName("System.Core");

                var asmbly = new System.Reflection.AssemblyName("ElbeRix.Flow.ApiConnector");
                asmbly.CodeBase = @"%CURRENTDIR%\ElbeRix.Flow.ApiConnector.dll" ;
                yield return asmbly;

                asmbly = new System.Reflection.AssemblyName("ElbeRix.Flow.Connector");
                asmbly.CodeBase = @"%CURRENTDIR%\ElbeRix.Flow.Connector.dll" ;
                yield return asmbly;


                asmbly = new System.Reflection.AssemblyName("ElbeRix.Flow.Connector.WebService");
                asmbly.CodeBase = @"%CURRENTDIR%\ElbeRix.Flow.Connector.WebService.dll" ;
                yield return asmbly;
            }
        }

        private IList<ServiceOperationInfo> GetOperationsInServiceContract() {
            // GetMethods returns public methods, and the DeclaringType == ReflectedType filter
            // drops any inherited from a base type.
            var operations = this.serviceContractType.GetMethods().Where(m=> m.DeclaringType == m.ReflectedType).ToArray();
            if(operations == null || operations.Length == 0)
                throw new InvalidOperationException("\"" + serviceContractType.Name + "\" contains no operations.");
            return operations.Select(mi => new ServiceOperationInfo(mi)).ToArray();
        }

        /// <summary>
        /// Each value is converted with ToString, so a null value throws; a Contract value that is
        /// not a Type becomes null through "as".
        /// </summary>
        public void LoadParameters(IDictionary<string, object> inParameters) {
            this.namespaceName = inParameters[WcfConnectorTemplate.Parameter_NamespaceName].ToString();
            this.serviceContractType = inParameters[WcfConnectorTemplate.Parameter_Contract] as Type;
            this.serviceName = inParameters[WcfConnectorTemplate.Parameter_ServiceName].ToString(); 
            this.defaultAddress = inParameters[WcfConnectorTemplate.Parameter_DefaultAddress].ToString(); 
            this.defaultBinding = inParameters[WcfConnectorTemplate.Parameter_DefaultBinding].ToString(); 
        }
 
        #region Class for printing the interface info

        /// <summary>
        /// Wraps one contract method and turns its reflection data into the text fragments the
        /// template inserts into each generated wrapper.
        /// </summary>
        public class ServiceOperationInfo {
            private readonly global::System.Reflection.MethodInfo operationMethod;
            private readonly global::System.Type returnType;

            public ServiceOperationInfo(global::System.Reflection.MethodInfo operationMethod) {
                if(operationMethod == null)
                    throw new ArgumentNullException("operationMethod", "operationMethod is null.");
                this.operationMethod = operationMethod;
                this.returnType = operationMethod.ReturnType;

                
            }

            public string MethodSignature()
            {
                // First() throws InvalidOperationException for an operation with no parameters;
                // GetRequestType and GetRequestTypeMembers also require one.
                System.Reflection.ParameterInfo parameter = operationMethod.GetParameters().First();
                
                // The pass-through form uses the raw return type and only the first parameter,
                // typed by its FullName. A void return gives an empty signature.
                if (HasOutOrRefParameter) {
                    if(ReturnType == "void")
                        return "";
                    return "@" + ReturnType + " " + operationMethod.Name  + "(" + parameter.ParameterType.FullName + " " + parameter.Name + ")";
                }
                

                // The wrapper parameters are the request type's public read/write instance
                // properties followed by its public instance fields, and Union drops identical
                // strings. A property int A and a field int B give "System.Int32 @A,System.Int32
                // @B".
                var properties =
                    parameter.ParameterType.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)
                        .Where(p => p.CanRead && p.CanWrite)
                        .Select(p => TypeToString(p.PropertyType) + " @" + p.Name).ToArray();
                var fields = parameter.ParameterType.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)
                        .Select(f => TypeToString(f.FieldType) + " @" + f.Name).ToArray();

                var all = properties.Union(fields).ToArray();

                var response = GetResponseType() + " " + operationMethod.Name + "(" + string.Join(",", all) + ")";

                if(GetResponseType() == "void")
                    return response;

                // The "@" lets a return type whose name is a C# keyword still compile, and it is
                // left off "void".
                return "@" + response;
            }

            public string GetRequestType() {
                System.Reflection.ParameterInfo parameter = operationMethod.GetParameters().First();
                return parameter.ParameterType.FullName;
            }

            public string GetResponseMember() {
                // The null-conditional makes a member without the attribute compare null against
                // 0, which is false. When no member matches, the fallback name "response" is
                // returned.
                var part = operationMethod.ReturnType.GetMembers(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).FirstOrDefault(s=> s.GetCustomAttribute<System.ServiceModel.MessageBodyMemberAttribute>()?.Order == 0);
                if(part != null) {
                    return part.Name;
                }
                
                return "response";
            }

            public string GetResponseType() {
                Type part = null;
                // Fields are searched before properties, so an Order 0 field wins over an Order 0
                // property. The result is "void" when neither exists.
                var field = operationMethod.ReturnType.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).FirstOrDefault(s=> s.GetCustomAttribute<System.ServiceModel.MessageBodyMemberAttribute>()?.Order == 0);
                if(field != null) {
                   part = field.FieldType;
                } else {
                    var prop = operationMethod.ReturnType.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).FirstOrDefault(s=> s.GetCustomAttribute<System.ServiceModel.MessageBodyMemberAttribute>()?.Order == 0);
                    if(prop != null) {
                        part = prop.PropertyType;
                    }
                }

                if(part == null) {
                    return "void";
                }

                return TypeToString(part);
            }

            /// <summary>
            /// Recurses into generic arguments. For example,
            /// List&lt;Dictionary&lt;string,int&gt;&gt; gives
            /// "System.Collections.Generic.List&lt;System.Collections.Generic.Dictionary&lt;System.String,System.Int32&gt;&gt;".
            /// Splitting on '`' removes the arity suffix, and '+' for nested types becomes '.'.
            /// </summary>
            private string TypeToString(Type genericType) {
                if(!genericType.IsGenericType)
                    return genericType.FullName.Replace("+", ".");

                var prefix = genericType.FullName.Split('`')[0];
                var inner = genericType.GetGenericArguments().Select(s => {
                    return TypeToString(s);
                });

                return prefix + "<" + string.Join(",", inner) + ">";
            }

            /// <summary>
            /// Uses the same filters and the same property-then-field order as MethodSignature, so
            /// these names line up with the wrapper parameters. The sequence is evaluated lazily on
            /// each enumeration.
            /// </summary>
            public IEnumerable<string> GetRequestTypeMembers() {
                System.Reflection.ParameterInfo parameter = operationMethod.GetParameters().First();
                var properties =
                    parameter.ParameterType.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)
                        .Where(p => p.CanRead && p.CanWrite)
                        .Select(p => p.Name);
                var fields = parameter.ParameterType.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)
                        .Select(f => f.Name);

                return properties.Union(fields);
            }

            public string Name { 
                get {
                    return operationMethod.Name;
                }
            }

            public string ParameterNames {
                get {
                    // IsOut is checked first, so out parameters, which are also by-ref, do not get
                    // "ref". For example, (int a, out int b, ref int c) gives "a, out b, ref c".
                    return string.Join(", ", operationMethod.GetParameters().Select(p => (p.IsOut ? "out " : "") + (p.ParameterType.IsByRef && !p.IsOut ? "ref " : "") + p.Name)).TrimEnd(',', ' '); 
                }
            }

            public string ReturnType {
                get {
                    if (this.returnType == typeof(void))
                        return "void";
                    // Non-void types are written with FullName, so nested types keep their '+'
                    // here, unlike in TypeToString.
                    return returnType.FullName;
                }
            }

            public bool IsVoidReturn {
                get {
                    // Calls GetResponseType, so each read repeats the reflection search for an
                    // Order 0 body member.
                    return operationMethod.ReturnType == typeof(void) || GetResponseType() == "void";
                }
            }

            public bool HasOutOrRefParameter {
                get {
                    // True when the return type's public read/write instance properties plus its
                    // public instance fields number more than one. A void return type has none, so
                    // it yields false and takes the request-object branch.
                    return this.returnType.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)
                            .Where(p => p.CanRead && p.CanWrite).Count() + this.returnType.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).Length > 1;
                }
            }

        }

        #endregion
    }
}

#pragma warning restore 1591
