/*
 * Converts DiagnosticRestingState to and from JSON under a version tag. ToJson always writes
 * version 5: six optional string properties (error message, failing step name, next step name,
 * next step type, script, next step id), then the parent resting-state block through
 * RestingStateConverter. FromJson reads the tag and picks one reader per version. Each reader
 * takes the properties its version had, then the parent, and sets the fields that version lacked
 * to none.
 */
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Runtime.State;
using ElbeRix.Flow.Engine.Runtime.State.TypeConverters;
using ElbeRix.Flow.Engine.Runtime.Step;

namespace ElbeRix.Flow.Engine.Runtime.State.TypeConverters;

class DiagnosticRestingStateTypeConverter : IJsonTypeConverter
{
    /// <summary>
    /// ToJson always writes this value, so it is read back by FromJsonV5, and cases 1 to 4 serve
    /// input carrying a lower tag. The same value is reported when a tag is not supported.
    /// </summary>
    private const int Version = 5;
    
    /// <summary>
    /// The readers look up these short names, so they have to stay stable: em and sn exist in every
    /// version, ns from version 2, nt from 3, sc from 4 and nsi from 5.
    /// </summary>
    const string StepName = "sn";
    const string ErrorMessageName = "em";
    const string NextStepName = "ns";
    const string NextStepType = "nt";
    const string Script = "sc";
    const string NextStepId = "nsi";

    public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
    {
        // The tag is read before any property, matching the first write in ToJson.
        int version = reader.ReadVersionTag();
        
        // Any tag outside 1 to 5, such as 0 or 6, throws and reports both Version and the tag that
        // was read.
        return version switch
        {
            1 => FromJsonV1(reader, context),
            2 => FromJsonV2(reader, context),
            3 => FromJsonV3(reader, context),
            4 => FromJsonV4(reader, context),
            5 => FromJsonV5(reader, context),
            _ => throw new UnsupportedContractVersionException(Version, version)
        };
    }

    static async ValueTask<ITypeConvertable> FromJsonV5(IJsonReader reader, PackingContext context)
    {
        string? errorMessage = reader.ReadStringProperty(ErrorMessageName);
        string? stepName = reader.ReadStringProperty(StepName);
        string? nextStepName = reader.ReadStringProperty(NextStepName);
        string? nextStepType = reader.ReadStringProperty(NextStepType);
        string? script = reader.ReadStringProperty(Script);
        string? stepId = reader.ReadStringProperty(NextStepId);

        // The parent block comes after the diagnostic properties and supplies the identifier,
        // execution identifier, values, trail and previous state.
        RestingStateContainer parent =
            await reader.ReadParentAsync(() => RestingStateConverter.FromJson(reader, context));

        var identifier = parent.Identifier;

        // A failure exists only when an error message is present. Its step name may still be null
        // and is passed on as it is, and if em is null then sn is ignored.
        IMaybe<DiagnosticErrorInfo> failure = errorMessage == null
            ? Actually.No<DiagnosticErrorInfo>()
            : new DiagnosticErrorInfo(errorMessage, stepName).ToSome();
        
        var executionIdentifier = parent.ExecutionIdentifier;
        var values = parent.Values;
        var history = parent.Trail.ToArray();
        var previousState = parent.PreviousOrNull;
        var name = nextStepName == null ? Actually.No<string>() : nextStepName.ToSome();
        // The step type is stored as integer text: "3" parses to 3 and is cast to StepType, while
        // null or non-numeric text gives none.
        var type = nextStepType is not null && int.TryParse(nextStepType, out var stepTypeId)
            ? ((StepType)stepTypeId).ToSome()
            : Actually.No<StepType>();
        
        // Only a null script becomes none, so an empty string stays a present value.
        var scriptMaybe = script?.ToSome() ?? (IMaybe<string>)Actually.No<string>();
        // Guid.TryParse returns false for null or malformed text, so a missing or unreadable step
        // id becomes none and the read does not fail.
        var stepIdMaybe = Guid.TryParse(stepId, out var guid)
            ? new Maybe<global::Client.Glossary.StepId>(new global::Client.Glossary.StepId(guid))
            : new None<global::Client.Glossary.StepId>();
        
        return new DiagnosticRestingState(identifier, failure, executionIdentifier, values, history, previousState, name, type, scriptMaybe, stepIdMaybe);
    }

    /// <summary>
    /// Layout of version 4: the same as version 5 without nsi, so the next step id is none.
    /// </summary>
    [ExcludeFromCodeCoverage]
    static async ValueTask<ITypeConvertable> FromJsonV4(IJsonReader reader, PackingContext context)
    {
        string? errorMessage = reader.ReadStringProperty(ErrorMessageName);
        string? stepName = reader.ReadStringProperty(StepName);
        string? nextStepName = reader.ReadStringProperty(NextStepName);
        string? nextStepType = reader.ReadStringProperty(NextStepType);
        string? script = reader.ReadStringProperty(Script);

        RestingStateContainer parent =
            await reader.ReadParentAsync(() => RestingStateConverter.FromJson(reader, context));

        var identifier = parent.Identifier;

        IMaybe<DiagnosticErrorInfo> failure = errorMessage == null
            ? Actually.No<DiagnosticErrorInfo>()
            : new DiagnosticErrorInfo(errorMessage, stepName).ToSome();
        
        var executionIdentifier = parent.ExecutionIdentifier;
        var values = parent.Values;
        var history = parent.Trail.ToArray();
        var previousState = parent.PreviousOrNull;
        var name = nextStepName == null ? Actually.No<string>() : nextStepName.ToSome();
        var type = nextStepType is not null && int.TryParse(nextStepType, out var stepTypeId)
            ? ((StepType)stepTypeId).ToSome()
            : Actually.No<StepType>();
        
        var scriptMaybe = script?.ToSome() ?? (IMaybe<string>)Actually.No<string>();
        return new DiagnosticRestingState(identifier, failure, executionIdentifier, values, history, previousState, name, type, scriptMaybe, Actually.No<global::Client.Glossary.StepId>());
    }
    
    /// <summary>
    /// Layout of version 3: it has no script and no step id, and both are set to none.
    /// </summary>
    [ExcludeFromCodeCoverage]
    static async ValueTask<ITypeConvertable> FromJsonV3(IJsonReader reader, PackingContext context)
    {
        string? errorMessage = reader.ReadStringProperty(ErrorMessageName);
        string? stepName = reader.ReadStringProperty(StepName);
        string? nextStepName = reader.ReadStringProperty(NextStepName);
        string? nextStepType = reader.ReadStringProperty(NextStepType);

        RestingStateContainer parent =
            await reader.ReadParentAsync(() => RestingStateConverter.FromJson(reader, context));

        var identifier = parent.Identifier;

        IMaybe<DiagnosticErrorInfo> failure = errorMessage == null
            ? Actually.No<DiagnosticErrorInfo>()
            : new DiagnosticErrorInfo(errorMessage, stepName).ToSome();
        
        var executionIdentifier = parent.ExecutionIdentifier;
        var values = parent.Values;
        var history = parent.Trail.ToArray();
        var previousState = parent.PreviousOrNull;
        var name = nextStepName == null ? Actually.No<string>() : nextStepName.ToSome();
        var type = nextStepType is not null && int.TryParse(nextStepType, out var stepTypeId)
            ? ((StepType)stepTypeId).ToSome()
            : Actually.No<StepType>();
        
        return new DiagnosticRestingState(identifier, failure, executionIdentifier, values, history, previousState, name, type, Actually.No<string>(), Actually.No<global::Client.Glossary.StepId>());
    }

    /// <summary>
    /// Layout of version 2: only the error message, step name and next step name are present; step
    /// type, script and step id are none.
    /// </summary>
    [ExcludeFromCodeCoverage]
    static async ValueTask<ITypeConvertable> FromJsonV2(IJsonReader reader, PackingContext context)
    {
        string? errorMessage = reader.ReadStringProperty(ErrorMessageName);
        string? stepName = reader.ReadStringProperty(StepName);
        string? nextStepName = reader.ReadStringProperty(NextStepName);

        RestingStateContainer parent =
            await reader.ReadParentAsync(() => RestingStateConverter.FromJson(reader, context));

        var identifier = parent.Identifier;

        IMaybe<DiagnosticErrorInfo> failure = errorMessage == null
            ? Actually.No<DiagnosticErrorInfo>()
            : new DiagnosticErrorInfo(errorMessage, stepName).ToSome();
        
        var executionIdentifier = parent.ExecutionIdentifier;
        var values = parent.Values;
        var history = parent.Trail.ToArray();
        var previousState = parent.PreviousOrNull;
        var name = nextStepName == null ? Actually.No<string>() : nextStepName.ToSome();

        return new DiagnosticRestingState(identifier, failure, executionIdentifier, values, history, previousState, name, Actually.No<StepType>(), Actually.No<string>(), Actually.No<global::Client.Glossary.StepId>());
    }

    /// <summary>
    /// Layout of version 1: only the failure fields are present, and every next-step field and the
    /// script are none.
    /// </summary>
    [ExcludeFromCodeCoverage]
    static async ValueTask<ITypeConvertable> FromJsonV1(IJsonReader reader, PackingContext context)
    {
        string? errorMessage = reader.ReadStringProperty(ErrorMessageName);
        string? stepName = reader.ReadStringProperty(StepName);

        RestingStateContainer parent =
            await reader.ReadParentAsync(() => RestingStateConverter.FromJson(reader, context));

        var identifier = parent.Identifier;

        IMaybe<DiagnosticErrorInfo> failure = errorMessage == null
            ? Actually.No<DiagnosticErrorInfo>()
            : new DiagnosticErrorInfo(errorMessage, stepName).ToSome();
        
        var executionIdentifier = parent.ExecutionIdentifier;
        var values = parent.Values;
        var history = parent.Trail.ToArray();
        var previousState = parent.PreviousOrNull;

        return new DiagnosticRestingState(identifier, failure, executionIdentifier, values, history, previousState, Actually.No<string>(), Actually.No<StepType>(), Actually.No<string>(), Actually.No<global::Client.Glossary.StepId>());
    }

    /// <summary>
    /// Every write uses the version 5 layout, so a state first read from an older tag is written
    /// back tagged 5.
    /// </summary>
    public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
    {
        // This is a direct cast, so a value of any other type throws InvalidCastException.
        DiagnosticRestingState restingState = (DiagnosticRestingState) canBeParsed;
        
        writer.WriteVersionTag(Version);
        // Without a failure, both em and sn are written as null, and the readers turn a null em
        // back into no failure.
        writer.WriteStringProperty(ErrorMessageName, restingState.Failure.Select(e => e.ErrorMessage).Otherwise(NullValue));
        writer.WriteStringProperty(StepName, restingState.Failure.Select(e => e.StepName).Otherwise(NullValue));
        writer.WriteStringProperty(NextStepName, restingState.NextStepName.Otherwise(NullValue));
        // The invariant culture keeps the digits the same under any current culture, so StepType
        // value 3 is written as "3".
        writer.WriteStringProperty(NextStepType, restingState.NextStepType.Select(x => ((int)x).ToString(CultureInfo.InvariantCulture)).Otherwise(NullValue));
        writer.WriteStringProperty(Script, restingState.Script.Otherwise(NullValue));
        // This writes the StepId's string form. A reader keeps it only if Guid.TryParse accepts
        // that text; otherwise the id comes back as none.
        writer.WriteStringProperty(NextStepId, restingState.NextStepId.Select(x => x.ToString()).Otherwise(NullValue));
        // The parent is written after all the diagnostic properties, in the same order the readers
        // read them.
        await writer.WriteParentAsync(() => RestingStateConverter.ToJson(restingState, writer, context));
    }

    /// <summary>
    /// Gives null as the fallback for absent optional values, and the null-forgiving operator lets
    /// it fit the non-nullable string return type.
    /// </summary>
    static string NullValue() => null!;
}
