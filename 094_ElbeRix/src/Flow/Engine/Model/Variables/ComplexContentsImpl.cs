using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine.Model.Variables
{
	/// <summary>
	/// Complex Contents that points to an external type definition in a type space
	/// </summary>
	/// <remarks>This class is immutable</remarks>
	public class DerivedComplexContents : IComplexContents
	{
		private readonly ITypeSpace _typeSpace;
		private readonly string _name;

		public DerivedComplexContents(ITypeSpace typeSpace, string name)
		{
			_typeSpace = typeSpace;
			_name = name;
		}

		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// The type is resolved on every call, so members and functions follow the current
		/// definition in the type space.
		/// </summary>
		public IComplexContents GetTypeDefinition()
		{
			return GetTypeDefinition(_typeSpace);
		}

		/// <summary>
		/// Resolves the same type name against a caller-supplied space instead of the one held
		/// here.
		/// </summary>
		public IComplexContents GetTypeDefinition(ITypeSpace typeSpace)
		{
			return typeSpace.ResolveType(_name);
		}

		public bool HasDefaultValue(string member)
		{
			return GetTypeDefinition().HasDefaultValue(member);
		}

		public IValue GetDefaultValue(string member, IExpressionScope scope, ILiteralAdapter adapter)
		{
			return GetTypeDefinition().GetDefaultValue(member, scope, adapter);
		}

		public IMemberMap Members
		{
			get
			{
				return GetTypeDefinition().Members;
			}
		}

		public IFunctionMap Functions
		{
			get
			{
				return GetTypeDefinition().Functions;
			}
		}
	}

	/// <summary>
	/// Complex Contents that consist of members that are not inherited from a type definition
	/// </summary>
	/// <remarks>This class is immutable</remarks>
	public class DirectComplexContents : IComplexContents
	{
		private readonly MemberMap _members;

		public DirectComplexContents(IEnumerable<WorkflowVariable> members)
		{
			// Member names must be unique; a duplicate name throws ArgumentException from
			// ToDictionary.
			_members = new MemberMap(members.ToDictionary(m => m.Name, m => m));
		}

		public IMemberMap Members
		{
			get
			{
				return _members;
			}
		}

		public IFunctionMap Functions
		{
			get
			{
				return EmptyFunctionMap.Instance;
			}
		}

        /// <summary>
        /// Direct contents have no defaults: always null, consistent with HasDefaultValue returning
        /// false.
        /// </summary>
        public IValue GetDefaultValue(string member, IExpressionScope scope, ILiteralAdapter adapter)
        {
            return null;
        }

		public bool HasDefaultValue(string member)
		{
			return false;
		}
	}
}
