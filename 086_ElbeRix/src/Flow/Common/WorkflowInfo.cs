/*
 * Describes a workflow through its identity, title, description, category, function, offline and
 * anonymous-execution flags, auto-loop setting, path, start parameters, icon, background colour
 * and instance rule. All members are plain settable properties, and ExecutionInfo holds several of
 * the same flags alongside its WorkflowInfo reference.
 */
using System;

namespace ElbeRix.Flow.Common 
{
	public class WorkflowInfo
	{
		public Guid Guid
		{
			get;
			set;
		}	

		public String Title
		{
			get;
			set;
		}

		public String Description
		{
			get;
			set;
		}
			
		public String Category
		{
			get;
			set;
		}

		public String Function
		{
			get;
			set;
		}

        public Boolean SupportsOfflineMode
        {
            get;
            set;
        }

        public Boolean AllowAnonymousExecution
        {
            get;
            set;
        }

		public Boolean AutoLoop
		{
			get;
			set;
		}

		public String Path
		{
			get;
			set;
		}

		public String[] StartParameters
		{
			get;
			set;
		}

        public String IconStringName
        {
            get;
            set;
        }

        public String BackgroundColor
        {
            get;
            set;
        }

        public String InstanceRule
        {
            get;
            set;
        }
    }
}
