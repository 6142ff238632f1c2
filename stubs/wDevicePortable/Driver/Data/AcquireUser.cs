// Stand-in for the device library wDevicePortable: acquiring a reference point for an adjustment.
using System;
using wDevicePortable.Driver.Enums;

namespace wDevicePortable.Driver.AcquireUser
{
   /// <summary>
   /// Marks the data classes that acquire a reference point.
   /// </summary>
   public interface IAcquireDataUser_Base
   {
   }

   /// <summary>
   /// An acquire that carries the device value to use instead of the one the device measures.
   /// </summary>
   public interface IAcquireDataUserWithMeasure_Base
   {
      float MeasureValue { get; set; }
   }

   /// <summary>
   /// An acquire that also carries the temperature at the time of the measured value.
   /// </summary>
   public interface IAcquireDataUserWithTemp_Base
   {
      float TempMeasureValue { get; set; }
   }

   /// <summary>
   /// Acquire reference value RefValue on channel Index; the device takes its own current value.
   /// A device supports one subclass per value type; the subclass fixes ValueType.
   /// </summary>
   public class AcquireDataUser : IAcquireDataUser_Base
   {
      public AcquireDataUser()
      {
         ValueType = MeasurePointType.TYPE_NONE;
      }

      public MeasurePointType ValueType { get; set; }
      public byte Index { get; set; }
      public float RefValue { get; set; }
      public DateTime AcquireDate { get; set; }
   }

   public class AcquireDataUser_Temp : AcquireDataUser
   {
      public AcquireDataUser_Temp()
      {
         ValueType = MeasurePointType.Temperature;
      }
   }

   public class AcquireDataUser_RH : AcquireDataUser
   {
      public AcquireDataUser_RH()
      {
         ValueType = MeasurePointType.RH;
      }
   }

   public class AcquireDataUserWithMeasure_Temp : AcquireDataUser, IAcquireDataUserWithMeasure_Base
   {
      public AcquireDataUserWithMeasure_Temp()
      {
         ValueType = MeasurePointType.Temperature;
      }

      public float MeasureValue { get; set; }
   }

   public class AcquireDataUserWithMeasure_RH : AcquireDataUser, IAcquireDataUserWithMeasure_Base, IAcquireDataUserWithTemp_Base
   {
      public AcquireDataUserWithMeasure_RH()
      {
         ValueType = MeasurePointType.RH;
      }

      public float MeasureValue { get; set; }
      public float TempMeasureValue { get; set; }
   }
}
