// Stand-in for the device library wDevicePortable: current measured values.
using wDevicePortable.Driver.Enums;

namespace wDevicePortable.Driver.Measurement
{
   public class MeasurementData
   {
      public MeasurementValue[] Values { get; set; } = new MeasurementValue[0];
   }

   public class MeasurementValue
   {
      public MeasurePointType ValueType { get; set; } = MeasurePointType.TYPE_NONE;

      /// <summary>
      /// Metric value; NaN when the device has no value.
      /// </summary>
      public float Value { get; set; }
   }

   /// <summary>
   /// Measurement data of a device whose probe has its own serial number.
   /// </summary>
   public interface IMeasurementData_ProbeSerial
   {
      uint ProbeSerial { get; }
   }
}
