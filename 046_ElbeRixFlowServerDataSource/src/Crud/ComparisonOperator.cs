/*
 * A closed set of six order-comparison operators, each exposed as a static singleton built through
 * the private constructor. Equality and hashing go by the private Kind, so two references to the
 * same operator always compare equal. Callers cannot read Kind directly and branch on it through
 * Match instead, supplying one callback per operator.
 */
using System;


namespace ElbeRix.Flow.Server.DataSource.Crud
{
    /// <summary>
    /// An order comparison operator between a field name and a value
    /// </summary>
    public class ComparisonOperator
    {
        /// <summary>
        /// Private, so the six static properties are the only instances that can exist.
        /// </summary>
        private ComparisonOperator(OperatorKind kind)
        {
            Kind = kind;
        }

        public static ComparisonOperator Equal { get; } = new ComparisonOperator(OperatorKind.Equals);

        public static ComparisonOperator NotEqual { get; } = new ComparisonOperator(OperatorKind.NotEquals);

        public static ComparisonOperator GreaterThan { get; } = new ComparisonOperator(OperatorKind.GreaterThan);

        public static ComparisonOperator LessThan { get; } = new ComparisonOperator(OperatorKind.LessThan);

        public static ComparisonOperator GreaterThanOrEqual { get; } = new ComparisonOperator(OperatorKind.GreaterThanOrEquals);

        public static ComparisonOperator LessThanOrEqual { get; } = new ComparisonOperator(OperatorKind.LessThanOrEquals);


        private OperatorKind Kind { get; }


        /// <summary>
        /// Compares by Kind, so this gives the same result as comparing the singletons by
        /// reference.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ComparisonOperator op && op.Kind == Kind;
        }

        public static bool operator ==(ComparisonOperator lhs, ComparisonOperator rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(ComparisonOperator lhs, ComparisonOperator rhs)
        {
            return !lhs.Equals(rhs);
        }

        public override int GetHashCode()
        {
            return Kind.GetHashCode();
        }

        /// <summary>
        /// The last two callbacks run LessThanOrEquals first, then GreaterThanOrEquals, which
        /// differs from the order of the static properties, so match them by name. Only the
        /// callback for this operator's kind is invoked. For example, GreaterThan.Match(...) runs
        /// only onGreaterThan.
        /// </summary>
        public T Match<T>(Func<T> onEquals, Func<T> onNotEquals, Func<T> onGreaterThan, Func<T> onLessThan, Func<T> onLessThanOrEquals, Func<T> onGreaterThanOrEquals)
        {
            switch (Kind)
            {
                case OperatorKind.Equals:
                    return onEquals();
                case OperatorKind.NotEquals:
                    return onNotEquals();
                case OperatorKind.GreaterThan:
                    return onGreaterThan();
                case OperatorKind.LessThan:
                    return onLessThan();
                case OperatorKind.GreaterThanOrEquals:
                    return onGreaterThanOrEquals();
                case OperatorKind.LessThanOrEquals:
                    return onLessThanOrEquals();
                default:
                    // Reached only if an OperatorKind value is added without a matching case here.
                    throw new NotImplementedException("Forgot to implement an operator kind.");
            }
        }

        /// <summary>
        /// Private, so code outside this class can tell operators apart only through Match or
        /// Equals.
        /// </summary>
        private enum OperatorKind
        {
            Equals,
            NotEquals,
            GreaterThan,
            LessThan,
            LessThanOrEquals,
            GreaterThanOrEquals
        }
    }
}
