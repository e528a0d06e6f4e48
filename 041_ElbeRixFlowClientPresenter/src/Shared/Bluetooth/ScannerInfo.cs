/*
 * Immutable description of a scanner by name, serial number and address, as given at construction.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Bluetooth
{
    public class ScannerInfo
    {
        public string Name { get; }
        public string SerialNo { get; }
        public string Address { get; }

        public ScannerInfo(string name, string serialNo, string address)
        {
            Name = name;
            SerialNo = serialNo;
            Address = address;
        }
    }
}
