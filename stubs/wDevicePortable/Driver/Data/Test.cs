// Stand-in for the device library wDevicePortable: commands (reset, clear log, switch a digital output).
namespace wDevicePortable.Driver.Test
{
   /// <summary>
   /// Restart the device.
   /// </summary>
   public class TestDataReset
   {
   }

   /// <summary>
   /// Delete the logged data.
   /// </summary>
   public class TestDataClearDataLog
   {
   }

   /// <summary>
   /// Switch digital output number Output on (Enable) or off.
   /// </summary>
   public class TestDataSetDigitalOutput
   {
      public byte Output { get; set; }
      public bool Enable { get; set; }
   }
}
