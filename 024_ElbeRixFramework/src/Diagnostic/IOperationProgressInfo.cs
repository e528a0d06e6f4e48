/*
 * Describes a progress reporter that combines a header message, progress with a settable maximum,
 * a leveled log, cancel and failure flags, and runners for work. Run takes a synchronous delegate
 * and RunTask an asynchronous one; each yields an object, takes a callback that may be null and an
 * optional exception predicate, and both default clearLog and closeWhenDone to true.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Framework.Diagnostic
{
    public interface IOperationProgressInfo
    {
        string HeaderMessage { get; set; }

        void AutoIncreaseProgress(int max, int interval, int step, bool reset = false);
        void IncreaseProgress(int increment);
        void IncreaseProgressToMax();
        int MaximumProgess { get; set; }
        void AddLog(OperationProgressSourceLevels level, string log);

        bool IsCancelOperationSupported { get; set; }
        bool IsOperationCanceled { get; }
        bool HasOperationFailed { get; set; }

        void Run(Func<object> runMethodDelegate, Action<object> callbackOrNull, Predicate<Exception> handleExceptionExternally = null, bool clearLog = true, bool closeWhenDone = true);
        void RunTask(Func<Task<object>> runMethodDelegate, Action<object> callbackOrNull, Predicate<Exception> handleExceptionExternally = null, bool clearLog = true, bool closeWhenDone = true);
        void ResetStatus();
    }
}
