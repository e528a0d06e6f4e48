/*
 * Converts a script runtime Value into a DiagnosticVariable tree. Value.Accept calls back the
 * Visit overload that matches the value's kind. Scalars become a SimpleVariable holding a display
 * string. Records and sequences become a CollectionComplexVariable, and each child is built by a
 * new visitor whose ValueToVariableContext carries the child's name and this node as its parent.
 * Record children are named by their key, sequence children by position, as "[i]". Binary data and
 * functions appear only as fixed placeholder text, never as their content.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Engine.Scripting2;
using Engine.Scripting2.Runtime;
using Engine.Scripting2.Typing;
using ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Diagnostic;

/// <summary>
/// Each visitor builds exactly one node, and the context supplies that node's name and parent.
/// </summary>
internal class DiagnosticVariableVisitor(ValueToVariableContext context)
    : ITopDownValueVisitor<ValueTask<DiagnosticVariable>>
{
    public ValueTask<DiagnosticVariable> VisitNull()
    {
        return ValueTask.FromResult<DiagnosticVariable>(
            new SimpleVariable
            (
                Name: context.Name,
                Type: DiagnosticVariableType.Null,
                Value: NullValue,
                context.Parent
            )
        );
    }

    /// <summary>
    /// InvariantCulture keeps the display culture-independent, so 1234.5 shows as "1234.5" even
    /// where the machine culture uses a decimal comma.
    /// </summary>
    public ValueTask<DiagnosticVariable> Visit(decimal numeric)
    {
        return ValueTask.FromResult<DiagnosticVariable>(
            new SimpleVariable
            (
                Name: context.Name,
                Type: DiagnosticVariableType.Number,
                Value: numeric.ToString(CultureInfo.InvariantCulture),
                context.Parent
            )
        );
    }

    public ValueTask<DiagnosticVariable> Visit(string text)
    {
        return ValueTask.FromResult<DiagnosticVariable>(
            new SimpleVariable
            (
                Name: context.Name,
                Type: DiagnosticVariableType.Text,
                Value: text,
                context.Parent
            )
        );
    }

    /// <summary>
    /// bool.ToString() gives "True" or "False", with a capital first letter.
    /// </summary>
    public ValueTask<DiagnosticVariable> Visit(bool boolean)
    {
        return ValueTask.FromResult<DiagnosticVariable>(
            new SimpleVariable
            (
                Name: context.Name,
                Type: DiagnosticVariableType.Boolean,
                Value: boolean.ToString(),
                context.Parent
            )
        );
    }
    public ValueTask<DiagnosticVariable> Visit(DateTimeOffset dateTime)
    {
        return ValueTask.FromResult<DiagnosticVariable>(
            new SimpleVariable
            (
                Name: context.Name,
                Type: DiagnosticVariableType.Date,
                Value: DateTimeOffsetExtensions.ToIsoString(dateTime),
                context.Parent
            )
            
        );
    }

    /// <summary>
    /// The bytes are not rendered; the placeholder only tells in-memory binary apart from stored
    /// binary (see the overload below).
    /// </summary>
    public ValueTask<DiagnosticVariable> Visit(byte[] bytes)
    {
        return ValueTask.FromResult<DiagnosticVariable>(
            new SimpleVariable
            (
                Name: context.Name,
                Type: DiagnosticVariableType.Binary,
                Value: MemoryBinaryValue,
                context.Parent
            )
        );
    }

    /// <summary>
    /// The storage entry is not read, so showing a stored value costs no I/O; only the StoredBinary
    /// placeholder is displayed.
    /// </summary>
    public ValueTask<DiagnosticVariable> Visit(IStorageReader storageReader, StorageEntryId entryId, int length)
    {
        return ValueTask.FromResult<DiagnosticVariable>(
            new SimpleVariable
            (
                Name: context.Name,
                Type: DiagnosticVariableType.Binary,
                Value: StoredBinaryValue,
                context.Parent
            )
        );
    }

    /// <summary>
    /// The record variable is created before its children so each child's context can name it as
    /// Parent; the finished children are then appended to records.
    /// </summary>
    public async ValueTask<DiagnosticVariable> Visit(IReadOnlyDictionary<string, Value> record)
    {
        List<DiagnosticVariable> records = [];

        var variable = new CollectionComplexVariable(
            Name: context.Name,
            Type: DiagnosticVariableType.Record,
            Variables: records,
            Parent: context.Parent
        );

        // SelectAwaitWithoutCancellation awaits one child visit at a time in dictionary
        // enumeration order, and nested records or sequences recurse through new visitors.
        records.AddRange(
            await record
                .ToAsyncEnumerable()
                .SelectAwaitWithoutCancellation(kvp => kvp.Value.Accept(new DiagnosticVariableVisitor(new(kvp.Key, variable))))
                .ToListAsync()
        );

        return variable;
    }

    /// <summary>
    /// The projection's index names each element, so the third element becomes "[2]"; the elements
    /// are consumed as the async sequence yields them.
    /// </summary>
    public async ValueTask<DiagnosticVariable> Visit(IAsyncEnumerable<Value> sequence, Tau elementType)
    {
        List<DiagnosticVariable> records = [];

        var variable = new CollectionComplexVariable(
            Name: context.Name,
            Type: DiagnosticVariableType.Sequence,
            Variables: records,
            Parent: context.Parent
        );

        records.AddRange(
            await sequence
                .Select((v, i, _) => v.Accept(new DiagnosticVariableVisitor(new(NameFromIndex(i), variable))))
                .ToListAsync()
        );

        return variable;
    }


    /// <summary>
    /// The list is presized to the element count, and the list is turned into an async sequence so
    /// it can reuse the same indexed projection as the overload above.
    /// </summary>
    public async ValueTask<DiagnosticVariable> Visit(IReadOnlyList<Value> sequence, Tau elementType)
    {
        List<DiagnosticVariable> records = new(sequence.Count);

        var variable = new CollectionComplexVariable(
            Name: context.Name,
            Type: DiagnosticVariableType.Sequence,
            Variables: records,
            Parent: context.Parent
        );

        records.AddRange(
            await sequence
                .ToAsyncEnumerable()
                .Select((v, i, _) => v.Accept(new DiagnosticVariableVisitor(new(NameFromIndex(i), variable))))
                .ToListAsync()
        );

        return variable;
    }

    /// <summary>
    /// Only the placeholder "Function" is shown; the implementation is not inspected.
    /// </summary>
    public ValueTask<DiagnosticVariable> Visit(IFunctionImplementation function)
    {
        return ValueTask.FromResult<DiagnosticVariable>(
            new SimpleVariable
            (
                Name: context.Name,
                Type: DiagnosticVariableType.Function,
                Value: FunctionValue,
                context.Parent
            )
        );
    }

    /// <summary>
    /// NameFromIndex(0) returns "[0]".
    /// </summary>
    private static string NameFromIndex(int index) => $"[{index}]";

    /// <summary>
    /// These texts become the displayed Value of the variables they mark.
    /// </summary>
    private const string MemoryBinaryValue  = "MemoryBinary";
    private const string StoredBinaryValue  = "StoredBinary";
    private const string NullValue          = "null";
    private const string FunctionValue      = "Function";
}
