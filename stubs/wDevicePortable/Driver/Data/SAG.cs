// Stand-in for the device library wDevicePortable: the standalone gateway (SAG) and the devices behind it.
using System;
using System.Collections.Generic;
using wDevicePortable.Driver.Enums;

namespace wDevicePortable.Driver.SAG
{
   public class _SAGData
   {
      /// <summary>
      /// A device the gateway found in a search.
      /// </summary>
      public class SearchResult
      {
         /// <summary>
         /// A measure point of a found device.
         /// </summary>
         public class MeasurePoint
         {
            public MeasurePointType PointType { get; set; } = MeasurePointType.TYPE_NONE;
            public byte ProbeIndex { get; set; }
            public byte PointIndex { get; set; }
         }

         public SAG_SaveDeviceType Type { get; set; }
         public uint Serial { get; set; }

         /// <summary>
         /// The device's own name, offered as its description.
         /// </summary>
         public string Description { get; set; }

         public string Host { get; set; }
         public byte Address { get; set; }
         public bool Slave { get; set; }
         public List<MeasurePoint> MeasurePoints { get; set; } = new List<MeasurePoint>();
      }
   }

   public class DeviceSerialData
   {
      public static class DeviceType
      {
         /// <summary>
         /// The device kind whose interval cannot be changed: the wired sensors on the gateway's bus.
         /// </summary>
         public const SAG_SaveDeviceType Basic = SAG_SaveDeviceType.Wired;
      }
   }

   /// <summary>
   /// Let the gateway search devices of DeviceType (AC3000 ones in AC3000SearchMode) at Host /
   /// Address; the answer fills Results.
   /// </summary>
   public class SearchDeviceData
   {
      public SAG_SaveDeviceType DeviceType { get; set; }
      public SAG_AC3000SearchMode AC3000SearchMode { get; set; }
      public string Host { get; set; }
      public byte Address { get; set; }
      public List<_SAGData.SearchResult> Results { get; set; } = new List<_SAGData.SearchResult>();
   }

   /// <summary>
   /// Request with DeviceIndex (0 .. StatusData_SAG.DeviceCount - 1); the answer describes that
   /// device.
   /// </summary>
   public class DeviceInfoData
   {
      public byte DeviceIndex { get; set; }
      public long Id { get; set; }
      public uint Serial { get; set; }
      public string Description { get; set; }
      public byte Address { get; set; }
      public string Host { get; set; }
      public bool Slave { get; set; }

      /// <summary>
      /// Measuring interval in seconds.
      /// </summary>
      public ushort Interval { get; set; }

      public SAG_SaveDeviceType Type { get; set; }
      public DateTime LastUpdate { get; set; }
      public ushort ModbusStartAddress { get; set; }
      public byte MeasurePointCount { get; set; }
   }

   /// <summary>
   /// Request with DeviceId and MeasurePointIndex; the answer describes that measure point.
   /// </summary>
   public class MeasurePointInfoData
   {
      public long DeviceId { get; set; }
      public byte MeasurePointIndex { get; set; }
      public long Id { get; set; }
      public MeasurePointType PointType { get; set; } = MeasurePointType.TYPE_NONE;
      public byte ProbeIndex { get; set; }
      public byte PointIndex { get; set; }

      /// <summary>
      /// NaN when the point has no value yet.
      /// </summary>
      public float LastValue { get; set; }

      public ushort ModbusStartAddress { get; set; }
   }

   /// <summary>
   /// Add a found device (as the search described it) with the chosen measure points to the
   /// gateway's device list.
   /// </summary>
   public class AddDeviceData
   {
      public SAG_SaveDeviceType Type { get; set; }
      public uint Serial { get; set; }
      public string Description { get; set; }
      public string Host { get; set; }
      public byte Address { get; set; }
      public bool Slave { get; set; }
      public List<_SAGData.SearchResult.MeasurePoint> Points { get; set; } = new List<_SAGData.SearchResult.MeasurePoint>();
   }

   public class DeletedDeviceData
   {
      public long DeleteDeviceId { get; set; }
   }

   public class ChangeDeviceDescriptionAndIntervalData
   {
      public long ChangeDeviceId { get; set; }
      public string DeviceDescription { get; set; }

      /// <summary>
      /// Seconds.
      /// </summary>
      public ushort DeviceInterval { get; set; }
   }
}
