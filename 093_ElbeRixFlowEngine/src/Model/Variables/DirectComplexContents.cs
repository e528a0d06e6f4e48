/*
 * Holds an explicit, fixed map of member variables, with no functions and no default value for any
 * member.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public class DirectComplexContents : IComplexContents
    {
        private readonly MemberMap _members;

        public DirectComplexContents(IEnumerable<WorkflowVariable> members)
        {
            // ToDictionary throws on a repeated key, so the names are made distinct first.
            _members = new MemberMap(members.Distinct(v => v.Name).ToDictionary(m => m.Name, m => m));
        }

        public DirectComplexContents(MemberMap memberMap)
        {
            _members = memberMap;
        }

        /// <summary>
        /// Reads the async sequence to the end and keeps the first variable seen for each name. For
        /// example, members a, b and a second a give a map of the first a and b.
        /// </summary>
        public static async ValueTask<DirectComplexContents> Create(IAsyncEnumerable<WorkflowVariable> members)
        {
            var dict = new Dictionary<string, WorkflowVariable>();

            await foreach(WorkflowVariable v in members)
            {
                if(!dict.ContainsKey(v.Name))
                    dict.Add(v.Name, v);
            }

            return new DirectComplexContents(new MemberMap(dict));
        }

        public IMemberMap Members => _members;

        public IFunctionMap Functions => EmptyFunctionMap.Instance;

        public ValueTask<IValue?> GetDefaultValue(string member, IExpressionScope scope, ILiteralAdapter adapter) => new ValueTask<IValue?>((IValue?)null);

        public bool HasDefaultValue(string member) => false;
    }
}
