// Stand-in for the device library wDevicePortable: identify data (which firmware and data layouts a device has).
using wDevicePortable.Driver.Enums;

namespace wDevicePortable.Driver.Identify
{
   public class IdentifyData
   {
      public byte IdentifyFormat { get; set; }
      public FirmwareID FirmwareId { get; set; }
      public ushort PropertyId { get; set; }
      public ushort FactoryId { get; set; }
      public ushort StatusId { get; set; }
   }
}
