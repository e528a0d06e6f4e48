/*
 * Holds a table result: a total, plus rows, headers and groups, all created empty by the
 * constructor; nothing ties Total to Rows.Count.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
	public class ResultViewModel
	{
		public Int32 Total { get; set; }

		public List<RowViewModel> Rows { get; set; }

		public List<HeaderViewModel> Headers { get; set; }

		public List<GroupViewModel> Groups { get; set; }

		public ResultViewModel()
		{
			Rows = new List<RowViewModel>();
			Headers = new List<HeaderViewModel>();
			Groups = new List<GroupViewModel>();
		}
	}
}
