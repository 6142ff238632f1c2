// Stand-in for the device library wDevicePortable: adjustment state of one channel of one value type.
using System;
using System.Collections.Generic;
using wDevicePortable.Driver.Enums;

namespace wDevicePortable.Driver.AdjustInfo
{
   /// <summary>
   /// Request with Index = channel (probe); the answer fills AcquiredPoints. A device supports one
   /// subclass per value type it can adjust; the subclass fixes ValueType.
   /// </summary>
   public class AdjustInfoData
   {
      public AdjustInfoData()
      {
         ValueType = MeasurePointType.TYPE_NONE;
      }

      public MeasurePointType ValueType { get; set; }
      public byte Index { get; set; }
      public List<AcquiredPoint> AcquiredPoints { get; set; } = new List<AcquiredPoint>();

      /// <summary>
      /// When the user adjustment in force was made; DateTime.MinValue while the factory adjustment is in force.
      /// </summary>
      public DateTime AdjustDate { get; set; }

      /// <summary>
      /// The user adjustment in force: value = measured * Gain + Offset (1 and 0 for the factory adjustment).
      /// </summary>
      public float Gain { get; set; } = 1f;
      public float Offset { get; set; }
   }

   /// <summary>
   /// A reference point acquired for the next adjustment.
   /// </summary>
   public class AcquiredPoint
   {
      public byte Index { get; set; }
      public DateTime AcquireDate { get; set; }
      public float RefValue { get; set; }
      public float MeasureValue { get; set; }
   }

   public class AdjustInfoData_Temp : AdjustInfoData
   {
      public AdjustInfoData_Temp()
      {
         ValueType = MeasurePointType.Temperature;
      }
   }

   public class AdjustInfoData_RH : AdjustInfoData
   {
      public AdjustInfoData_RH()
      {
         ValueType = MeasurePointType.RH;
      }
   }
}
