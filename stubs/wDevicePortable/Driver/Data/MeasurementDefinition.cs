// Stand-in for the device library wDevicePortable: how a device derives its values.
using wDevicePortable.Driver.Enums;

namespace wDevicePortable.Driver.MeasurementDefinition
{
   public class MeasurementDefinitionData
   {
      /// <summary>
      /// Milliseconds between two measurements of the probe.
      /// </summary>
      public ushort MeasureInterval { get; set; }

      /// <summary>
      /// Number of measurements averaged into one value.
      /// </summary>
      public byte Averaging { get; set; }

      /// <summary>
      /// Value the probe derives from its raw values.
      /// </summary>
      public ProbeCalculation Calculation { get; set; }
   }
}
