/*
 * Holds one device found during a search: its driver, identifiers, type name, a network flag and
 * the network discovery answer.
 */
using wDevicePortable.Driver;

namespace RMSCONFIG.Model
{
    public class FoundDevice
    {
        public wBaseDevice Driver { get; set; }
        public string RPC { get; set; }

        public uint Serial { get; set; }

        public string TypeName { get; set; }

        public bool NetNotAvailable { get; set; }

        public UdpDiscoveryAnswer NetDiscoveryData { get; set; }
    }
}
