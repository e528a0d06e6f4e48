#if NETFRAMEWORK
using System.Runtime.CompilerServices;

namespace System;

/// <summary>
/// Members of newer .NET that the framework's callers use and .NET Framework 4.8 lacks (net48 build only;
/// the C# attributes come from PolySharp, the interfaces from the Microsoft.Bcl.* packages).
/// </summary>
public static class Net48Polyfills
{
    extension(Task task)
    {
        public bool IsCompletedSuccessfully => task.Status == TaskStatus.RanToCompletion;
    }

    extension(ValueTask)
    {
        public static ValueTask CompletedTask => default;

        public static ValueTask<TResult> FromResult<TResult>(TResult result) => new(result);
    }

    extension(ArgumentNullException)
    {
        public static void ThrowIfNull(object argument, [CallerArgumentExpression(nameof(argument))] string paramName = null)
        {
            if (argument == null)
                throw new ArgumentNullException(paramName);
        }
    }

    extension(Enum)
    {
        public static TEnum Parse<TEnum>(string value) where TEnum : struct => (TEnum)Enum.Parse(typeof(TEnum), value);
    }

    extension(Math)
    {
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
    }

    public static bool TryAdd<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
    {
        if (dictionary.ContainsKey(key))
            return false;
        dictionary.Add(key, value);
        return true;
    }

    public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
    {
        key = pair.Key;
        value = pair.Value;
    }

    public static IEnumerable<(TFirst First, TSecond Second)> Zip<TFirst, TSecond>(this IEnumerable<TFirst> first, IEnumerable<TSecond> second)
        => first.Zip(second, (a, b) => (a, b));

    public static int Count<T>(this ReadOnlySpan<T> span, T value) where T : IEquatable<T>
    {
        var count = 0;
        foreach (var item in span)
            if (item.Equals(value))
                count++;
        return count;
    }

    public static void Write(this IO.Stream stream, ReadOnlySpan<byte> buffer) => stream.Write(buffer.ToArray(), 0, buffer.Length);

    public static IEnumerable<T> Reverse<T>(this T[] array) => Enumerable.Reverse(array);

    public static IEnumerable<TResult> Select<TResult>(this Text.RegularExpressions.MatchCollection matches, Func<Text.RegularExpressions.Match, TResult> selector)
        => matches.Cast<Text.RegularExpressions.Match>().Select(selector);

    public static ValueTask WriteAsync(this IO.Stream stream, ReadOnlyMemory<byte> buffer, CancellationToken cancellationToken = default)
        => new(stream.WriteAsync(buffer.ToArray(), 0, buffer.Length, cancellationToken));

    public static ValueTask DisposeAsync(this IO.Stream stream)
    {
        stream.Dispose();
        return default;
    }

    public static ValueTask DisposeAsync(this IO.BinaryWriter writer)
    {
        writer.Dispose();
        return default;
    }

    public static async Task<TResult> WaitAsync<TResult>(this Task<TResult> task, CancellationToken cancellationToken)
    {
        if (!cancellationToken.CanBeCanceled || task.IsCompleted)
            return await task;
        var cancelled = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        using (cancellationToken.Register(() => cancelled.TrySetResult(true)))
        {
            if (await Task.WhenAny(task, cancelled.Task) != task)
                throw new OperationCanceledException(cancellationToken);
        }
        return await task;
    }

    public static IEnumerable<TSource> UnionBy<TSource, TKey>(this IEnumerable<TSource> first, IEnumerable<TSource> second, Func<TSource, TKey> keySelector)
    {
        var seen = new HashSet<TKey>();
        foreach (var item in first.Concat(second))
            if (seen.Add(keySelector(item)))
                yield return item;
    }

    public static bool TryDequeue<T>(this Queue<T> queue, out T result)
    {
        if (queue.Count == 0)
        {
            result = default;
            return false;
        }
        result = queue.Dequeue();
        return true;
    }
}
#endif
