// Stand-in for the device library wDevicePortable: factory data (serial number, product code).
using System;

namespace wDevicePortable.Driver.Factory
{
   public class FactoryData
   {
      public uint Serial { get; set; }

      /// <summary>
      /// Product code of the device.
      /// </summary>
      public string RPC { get; set; }

      public string HardwareVersion { get; set; }
      public string FirmwareVersion { get; set; }
      public DateTime ProductionDate { get; set; }
   }
}
