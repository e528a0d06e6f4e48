using System;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    internal static class OperationProgressInfoExtensions
    {
        /// <summary>Runs the delegate under the progress form, with no callback.</summary>
        internal static void Run<T>(this IOperationProgressInfo operationProgressInfo, Func<T> runMethodDelegate) where T : class =>
            operationProgressInfo.Run(() => runMethodDelegate(), null);
    }
}
