/*
 * Value key pairing an execution id with a user step identity, used to start triggers for a user
 * step resting state. Two ids are equal exactly when both Guids match.
 */
using System;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.State
{
    /// <summary>
    /// A unique identifier that is used to identify a user step resting state when reloading it.
    /// </summary>
    public sealed class UserStepRestingStateId : IEquatable<UserStepRestingStateId>
    {
        public UserStepRestingStateId(Guid executionId, Guid userStepId)
        {
            ExecutionId = executionId;
            UserStepId = userStepId;
        }

        public Guid ExecutionId { get; }
        public Guid UserStepId { get; }

        public override bool Equals(object? obj)
        {
            // Any object that is not a UserStepRestingStateId, including null, compares unequal.
            if (!(obj is UserStepRestingStateId other))
                return false;

            return other.ExecutionId == ExecutionId &&
                   other.UserStepId == UserStepId;
        }

        public bool Equals(UserStepRestingStateId other)
        {
            return other.ExecutionId == ExecutionId &&
                   other.UserStepId == UserStepId;
        }

        public override int GetHashCode()
        {
            // Hashes the combination of both Guids, so ids that are equal produce equal hash
            // codes.
            return ExecutionId.CombineWith(UserStepId).GetHashCode();
        }
    }
}
