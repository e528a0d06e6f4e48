/*
 * Represents one outcome of a diagnostic run as a tagged value. The four factories create it as
 * the end of the run, an error at a step, a breakpoint, or a script breakpoint that carries script
 * text. Consumers either call Match to branch on the kind or use the TryGet methods to get the
 * details. The breakpoint branch of Match gets no data, so its name, type and script come from
 * TryGetBreakPointName and TryGetScript.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public readonly record struct DiagnosticBreakPointInfo(string BreakpointName, BreakPointType Type);
    public readonly record struct DiagnosticErrorInfo(string ErrorMessage, string StepName);

    public class DiagnosticEvent
    {
        private readonly bool _isError;
        private readonly bool _isBreakPoint;
        private readonly DiagnosticErrorInfo? _errorInfo;
        private readonly DiagnosticBreakPointInfo? _breakpointInfo;
        private readonly string _script;

        public static DiagnosticEvent End() => new(false, "", false, "", "", BreakPointType.UserStep);
        public static DiagnosticEvent Error(string errorMessage, string stepName) => new(true, errorMessage, false, stepName, "", BreakPointType.UserStep);
        public static DiagnosticEvent BreakPoint(string stepName, BreakPointType type) => new(false, "", true, stepName, "", type);
        public static DiagnosticEvent ScriptBreakPoint(string stepName, string script) => new(false, "", true, stepName, script, BreakPointType.Script);

        public bool TryGetError([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out DiagnosticErrorInfo? info)
        {
            if (!_isError)
            {
                info = null;
                return false;
            }
            else
            {
                // The constructor fills both info fields for every kind, so this is never null
                // here; only the flag decides whether it is reported.
                info = _errorInfo;
                return true;
            }
        }

        public bool TryGetBreakPointName([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out string stepName, out BreakPointType type)
        {
            if (!_isBreakPoint)
            {
                stepName = null!;
                type = BreakPointType.UserStep;
                return false;
            }
            else
            {
                // Script breakpoints also pass here and report type Script.
                stepName = _breakpointInfo?.BreakpointName ?? string.Empty;
                type = _breakpointInfo?.Type ?? BreakPointType.UserStep;
                return true;
            }
        }

        public bool TryGetScript([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out string stepName ,[System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out string script)
        {
            // True for any breakpoint of type Script, so BreakPoint(name, BreakPointType.Script)
            // also succeeds, with an empty script.
            if(_isBreakPoint && _breakpointInfo?.Type == BreakPointType.Script)
            {
                stepName = _breakpointInfo.Value.BreakpointName;
                script = _script;
                return true;
            }
            else
            {
                stepName = null;
                script = null;
                return false;
            }
        }

        private DiagnosticEvent(bool isError, string errorMessage, bool isBreakPoint, string stepName, string script, BreakPointType breakPointType)
        {
            _isError = isError;
            _errorInfo = new(errorMessage, stepName);
            _isBreakPoint = isBreakPoint;
            _script = script;
            _breakpointInfo = new(stepName, breakPointType);
        }

        /// <summary>
        /// Errors are checked first, then breakpoints; End sets neither flag and so falls through
        /// to onEnd.
        /// </summary>
        public T Match<T>(Func<T> onEnd, Func<DiagnosticErrorInfo, T> onError, Func<T> onBreakpoint) =>
            _isError ? onError(_errorInfo!.Value) : _isBreakPoint ? onBreakpoint() : onEnd();
    }
}
