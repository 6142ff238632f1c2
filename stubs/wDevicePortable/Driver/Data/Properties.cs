// Stand-in for the device library wDevicePortable: device properties (settings).
namespace wDevicePortable.Driver.Properties
{
   public class PropertiesData
   {
      public string Name { get; set; }
      public string Location { get; set; }

      /// <summary>
      /// Seconds between two entries of the data log.
      /// </summary>
      public ushort LogInterval { get; set; }
   }

   /// <summary>
   /// Properties of a device on a Modbus RTU line, which has a bus address.
   /// </summary>
   public interface IPropertiesData_Modbus_RTU
   {
      byte Address { get; set; }
   }

   /// <summary>
   /// Properties of a serial (Modbus RTU) device.
   /// </summary>
   public class PropertiesData_Modbus_RTU : PropertiesData, IPropertiesData_Modbus_RTU
   {
      public byte Address { get; set; }
   }
}
