// Stand-in for the device library wDevicePortable: write protection, radio unpairing, deleting the log.
namespace wDevicePortable.Driver.WriteProtection
{
   /// <summary>
   /// A protected device refuses writes of its settings.
   /// </summary>
   public class WriteProtectionData
   {
      public bool EnableWriteProtection { get; set; }
   }
}

namespace wDevicePortable.Driver.RfUnpair
{
   /// <summary>
   /// Tell a radio device to leave its dongle.
   /// </summary>
   public class RfUnpairData
   {
   }
}

namespace wDevicePortable.Driver.DeleteLogData
{
   /// <summary>
   /// Delete the logged data of a radio device.
   /// </summary>
   public class DeleteLogDataData
   {
   }
}
