/*
 * Holds a section's identifiers, title and portlet containers as settable properties, with no
 * logic or checks.
 */
using System;
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.PortletContainer;

namespace Elberix.Flow.Client.Portal2.Dto
{
	public class SectionDto
	{
		public int Id { get; set; }

		public Guid Code { get; set; }

		public int OrderId { get; set; }

		public string Title { get; set; }

		/// <summary>
		/// Not initialized here, so it stays null until a caller assigns it.
		/// </summary>
		public IList<PortletContainerDto> PortletContainers { get; set; }
	}
}
