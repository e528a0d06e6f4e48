/*
 * Column header with a code, description, hidden flag and native type. The convenience constructor
 * sets everything except NativeType, and the parameterless one leaves all values at their
 * defaults.
 */
namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
    public class HeaderViewModel
    {
        public HeaderViewModel() { }
        public HeaderViewModel(string colCode, string desc, bool hidden = false)
        {
            ColumnCode = colCode;
            ColumnDescription = desc;
            Hidden = hidden;
        }

        public string ColumnCode { get; set; }
        public string ColumnDescription { get; set; }
        public bool Hidden { get; set; }
        public string NativeType { get; set; }
    }
}
