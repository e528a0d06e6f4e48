/*
 * Internal compiler variant that also lists contract types and maps a contract interface type to
 * its client type.
 */
using ElbeRix.Flow.ApiConnector.Compiler;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.ApiConnector.WebServiceApi.Compile
{
    internal interface IWsCompiler : ICompiler
    {
        IEnumerable<Type> ContractTypes { get; }

        Type ClientType(Type contractInterfaceType);
    }
}
