/*
 * Holds either a designer variable usage or an expression string, with IsExpression deciding which
 * one counts while the other stays stored but ignored. The TryGet methods, IsEmpty, Match and
 * ToString all branch on that flag.
 */
using System;
using ElbeRix.Flow.Engine;

namespace ElbeRix.Flow.Designer.Util
{
	[Serializable]
	public class VariableOrExpression
	{
		public DesignerVariableUsage Variable { get; set; }
		public string Expression { get; set; } = "";
		public bool IsExpression { get; set; }

		public bool TryGetExpression(out string expression)
		{
			expression = this.Expression;
			return this.IsExpression;
		}

		public bool IsEmpty()
		{
			if (!this.IsExpression)
			{
				return this.Variable == null;
			}
			else
			{
				return string.IsNullOrEmpty(this.Expression);
			}
		}

		public bool TryGetVariableUsage(out DesignerVariableUsage variable)
		{
			variable = this.Variable;
			return !this.IsExpression;
		}

		/// <summary>
		/// The variable goes to onLeft when IsExpression is false, and the expression goes to
		/// onRight otherwise.
		/// </summary>
		public T Match<T>(Func<DesignerVariableUsage, T> onLeft, Func<string, T> onRight)
		{
			if (this.IsExpression)
			{
				return onRight(this.Expression);
			}
			else
			{
				return onLeft(this.Variable);
			}
		}


		public override string ToString()
		{
			// Checking IsEmpty first means a null Variable never reaches variable.ToString().
			return IsEmpty() ? "" : this.Match(variable => variable.ToString(), expr => expr);
		}
	}
}
