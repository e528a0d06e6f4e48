/*
 * Holds a list of commands that starts empty rather than null.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.Web.Models.Commanding
{
  public class SenderViewModel
  {
    public List<CommandViewModel> Commands { get; set; }

    public SenderViewModel()
    {
      Commands = new List<CommandViewModel>();
    }
  }
}
