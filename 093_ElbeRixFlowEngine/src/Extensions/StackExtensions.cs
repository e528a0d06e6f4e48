/*
 * Non-throwing pop and peek for Stack: on an empty stack they return false, set value to the
 * type's default and leave the stack unchanged.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Extensions
{
	internal static class StackExtensions
	{
		public static bool TryPop<T>(this Stack<T> stack, out T value)
		{
			if (stack.Count > 0)
			{
				value = stack.Pop();
				return true;
			}
			value = default(T);
			return false;
		}

		public static bool TryPeek<T>(this Stack<T> stack, out T value)
		{
			if (stack.Count > 0)
			{
				value = stack.Peek();
				return true;
			}
			value = default(T);
			return false;
		}
	}
}
