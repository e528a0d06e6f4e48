using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
    //here we hold data
    public class RowViewModel : Dictionary<string, object>
    {
    }
}
