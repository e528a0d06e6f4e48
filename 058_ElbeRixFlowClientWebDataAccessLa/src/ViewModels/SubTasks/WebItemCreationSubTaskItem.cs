/*
 * Item-creation entry that adds an icon string, a removable flag and an identity string to the
 * base sub-task item.
 */
using System;
using System.Web;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.SubTasks
{
    public class WebItemCreationSubTaskItem : WebSubTaskItem
    {
        public String IconString { get; set; }
        public bool IsRemovable { get; set; }
        public String Identity { get; set; }
    }
}
