/*
 * Success/failure result types: a base record holds only the outcome flag, one variant carries
 * either success or failure data, and another carries failure data only. Instances come from the
 * Success/Failure factories or from implicit conversions. Callers read them with the TryGet
 * methods or branch with Match and Switch, which invoke exactly one callback.
 */
using System.Diagnostics.CodeAnalysis;

namespace ElbeRix.Framework;

public record Result
{
    public bool IsSuccess { get; }
    public bool IsFailure => IsSuccess is false;

    protected Result(bool isSuccess)
    {
        IsSuccess = isSuccess;
    }
}

public record Result<TSuccessData, TFailureData> : Result
{
    /// <summary>
    /// Only the field matching IsSuccess is set; the other keeps its default value.
    /// </summary>
    private readonly TSuccessData? _success;
    private readonly TFailureData? _failure;

    protected Result(TSuccessData success) : base(true)
        => _success = success;

    protected Result(TFailureData failure) : base(false)
        => _failure = failure;
    
    public static Result<TSuccessData, TFailureData> Success(TSuccessData success)
    {
        return new Result<TSuccessData, TFailureData>(success);
    }

    public static Result<TSuccessData, TFailureData> Failure(TFailureData failure)
    {
        return new Result<TSuccessData, TFailureData>(failure);
    }

    /// <summary>
    /// Lets a method returning this type return a bare value, e.g. `return 42;` for Result&lt;int,
    /// string&gt; builds a success.
    /// </summary>
    public static implicit operator Result<TSuccessData, TFailureData>(TSuccessData result)
    {
        return new Result<TSuccessData, TFailureData>(result);
    }

    public static implicit operator Result<TSuccessData, TFailureData>(TFailureData failure)
    {
        return new Result<TSuccessData, TFailureData>(failure);
    }

    /// <summary>
    /// success is copied from the field even on failure, where it holds the default, so read it
    /// only when this returns true.
    /// </summary>
    public bool TryGetSuccess([NotNullWhen(true)] out TSuccessData? success)
    {
        success = _success;

        return IsSuccess;
    }

    public bool TryGetFailure([NotNullWhen(true)] out TFailureData? failure)
    {
        failure = _failure;

        return IsFailure;
    }

    /// <summary>
    /// Fills both outputs in one call: true means resultData is meaningful, false means failureData
    /// is.
    /// </summary>
    public bool TryGetSuccessOrFailure([NotNullWhen(true)] out TSuccessData? resultData, [NotNullWhen(false)] out TFailureData? failureData)
    {
        resultData = _success;
        failureData = _failure;

        return IsSuccess;
    }

    /// <summary>
    /// Exactly one delegate runs, chosen by IsSuccess, and its return value is passed straight
    /// back.
    /// </summary>
    public T Match<T>(Func<TSuccessData, T> onSuccess, Func<TFailureData, T> onFailure)
    {
        if (IsSuccess)
        {
            return onSuccess(_success);
        }
        else
        {
            return onFailure(_failure);
        }
    }

    public void Switch(Action<TSuccessData> onSuccess, Action<TFailureData> onFailure)
    {
        if (IsSuccess)
        {
            onSuccess(_success);
        }
        else
        {
            onFailure(_failure);
        }
    }
}

/// <summary>
/// Result for operations that produce nothing on success; the parameterless constructor marks
/// success and leaves _failure default.
/// </summary>
public record ResultWithFailure<TFailureData> : Result
{
    private readonly TFailureData? _failure;

    protected ResultWithFailure() : base(true)
    {
    }

    protected ResultWithFailure(TFailureData failure) : base(false)
        => _failure = failure;

    public static ResultWithFailure<TFailureData> Success()
    {
        return new ResultWithFailure<TFailureData>();
    }

    public static ResultWithFailure<TFailureData> Failure(TFailureData failure)
    {
        return new ResultWithFailure<TFailureData>(failure);
    }

    public static implicit operator ResultWithFailure<TFailureData>(TFailureData failure)
    {
        return new ResultWithFailure<TFailureData>(failure);
    }

    public bool TryGetFailure([NotNullWhen(true)] out TFailureData? failure)
    {
        failure = _failure;

        return IsSuccess is false;
    }

    /// <summary>
    /// Runs action only on failure and returns IsFailure, so it can guard an early return: if
    /// (r.IfFailure(log)) return;
    /// </summary>
    public bool IfFailure(Action<TFailureData> action)
    {
        if (IsFailure)
        {
            action(_failure);
        }

        return IsFailure;
    }

    public T Match<T>(Func<T> onSuccess, Func<TFailureData, T> onFailure)
    {
        if (IsSuccess)
        {
            return onSuccess();
        }
        else
        {
            return onFailure(_failure);
        }
    }

    public void Switch(Action onSuccess, Action<TFailureData> onFailure)
    {
        if (IsSuccess)
        {
            onSuccess();
        }
        else
        {
            onFailure(_failure);
        }
    }
}
