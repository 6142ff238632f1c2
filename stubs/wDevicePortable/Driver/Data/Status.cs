// Stand-in for the device library wDevicePortable: device status data.
namespace wDevicePortable.Driver.Status
{
   public class StatusData
   {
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
