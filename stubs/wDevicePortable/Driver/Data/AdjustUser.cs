// Stand-in for the device library wDevicePortable: adjust, restore the factory adjustment, delete an acquired point.
using System;
using wDevicePortable.Driver.Enums;

namespace wDevicePortable.Driver.AdjustUser
{
   /// <summary>
   /// Adjust channel Index from its acquired points. One subclass per value type fixes ValueType.
   /// </summary>
   public class AdjustDataUser
   {
      public AdjustDataUser()
      {
         ValueType = MeasurePointType.TYPE_NONE;
      }

      public MeasurePointType ValueType { get; set; }
      public byte Index { get; set; }
      public DateTime AdjustDate { get; set; }

      /// <summary>
      /// Delete the acquired points once the adjustment is done.
      /// </summary>
      public bool DeleteAcquired { get; set; }
   }

   public class AdjustDataUser_Temp : AdjustDataUser
   {
      public AdjustDataUser_Temp()
      {
         ValueType = MeasurePointType.Temperature;
      }
   }

   public class AdjustDataUser_RH : AdjustDataUser
   {
      public AdjustDataUser_RH()
      {
         ValueType = MeasurePointType.RH;
      }
   }
}

namespace wDevicePortable.Driver.ResetAdjustUser
{
   /// <summary>
   /// Restore the factory adjustment of channel Index. One subclass per value type fixes ValueType.
   /// </summary>
   public class ResetAdjustDataUser
   {
      public ResetAdjustDataUser()
      {
         ValueType = MeasurePointType.TYPE_NONE;
      }

      public MeasurePointType ValueType { get; set; }
      public byte Index { get; set; }
      public DateTime ResetDate { get; set; }
   }

   public class ResetAdjustDataUser_Temp : ResetAdjustDataUser
   {
      public ResetAdjustDataUser_Temp()
      {
         ValueType = MeasurePointType.Temperature;
      }
   }

   public class ResetAdjustDataUser_RH : ResetAdjustDataUser
   {
      public ResetAdjustDataUser_RH()
      {
         ValueType = MeasurePointType.RH;
      }
   }
}

namespace wDevicePortable.Driver.DeleteAcquiredUser
{
   /// <summary>
   /// Delete acquired point DeleteIndex of channel Index. One subclass per value type fixes ValueType.
   /// </summary>
   public class DeleteAcquiredDataUser
   {
      public DeleteAcquiredDataUser()
      {
         ValueType = MeasurePointType.TYPE_NONE;
      }

      public MeasurePointType ValueType { get; set; }
      public byte Index { get; set; }
      public byte DeleteIndex { get; set; }
   }

   public class DeleteAcquiredDataUser_Temp : DeleteAcquiredDataUser
   {
      public DeleteAcquiredDataUser_Temp()
      {
         ValueType = MeasurePointType.Temperature;
      }
   }

   public class DeleteAcquiredDataUser_RH : DeleteAcquiredDataUser
   {
      public DeleteAcquiredDataUser_RH()
      {
         ValueType = MeasurePointType.RH;
      }
   }
}
