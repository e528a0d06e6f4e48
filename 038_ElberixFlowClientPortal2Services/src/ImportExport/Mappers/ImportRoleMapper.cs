using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Elberix.Flow.Client.Portal2.Services.Access;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers
{
	/// <summary>Import Role Mapper for Portal App.</summary>
	public class ImportRoleMapper : IImportRoleMapper
	{
		/// <summary>Users access service.</summary>
		private readonly IUsersAccessService usersAccessService;

		/// <summary>Roles list.</summary>
		private List<string> roles = new ();

		/// <summary>Initializes a new instance of the <see cref="ImportRoleMapper"/> class.</summary>
		/// <param name="usersAccessService">The users access service.</param>
		public ImportRoleMapper(IUsersAccessService usersAccessService)
		{
			this.usersAccessService = usersAccessService ?? throw new ArgumentNullException(nameof(usersAccessService));
		}

		/// <summary>Initialize role mapper.</summary>
		/// <param name="sittingKey">The session key.</param>
		/// <returns>A task.</returns>
		public async Task Init(Guid sittingKey)
		{
			// Until Init completes the list is empty, so HasRole returns false for every role.
			this.roles = await this.usersAccessService.GetFlatRoles(sittingKey);
		}

		/// <summary>Find if the role is in the list of available role.</summary>
		/// <param name="role">Target role.</param>
		/// <returns>Role is here or not.</returns>
		public bool HasRole(string role)
		{
			// The match is an exact, case-sensitive string comparison.
			return this.roles.Contains(role);
		}
	}
}
