/*
 * Version 1 error payload carrying a single Error string. Both constructors call SetVersion, so
 * the version is set in one place whether or not an error text is given.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication
{
    public class FlowHomeFailure : BcObject
    {
        public string Error { get; set; }

        public FlowHomeFailure() => SetVersion();

        public FlowHomeFailure(string error)
        {
            SetVersion();

            Error = error;
        }

        private void SetVersion() => Version = 1;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
