// Stand-in for the device library wDevicePortable: device status data.
using System;

namespace wDevicePortable.Driver.Status
{
   public class StatusData
   {
      /// <summary>
      /// The device's clock (UTC).
      /// </summary>
      public DateTime DeviceTime { get; set; }

      public bool WriteProtected { get; set; }

      /// <summary>
      /// Number of entries in the data log.
      /// </summary>
      public uint LogCount { get; set; }

      /// <summary>
      /// Error bits; 0 when the device has no error.
      /// </summary>
      public ushort Errors { get; set; }
   }

   /// <summary>
   /// Status of the standalone gateway.
   /// </summary>
   public class StatusData_SAG : StatusData
   {
      /// <summary>
      /// Number of devices configured behind the gateway.
      /// </summary>
      public byte DeviceCount { get; set; }
   }
}
