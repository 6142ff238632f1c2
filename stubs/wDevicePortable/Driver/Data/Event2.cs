// Stand-in for the device library wDevicePortable: event log (audit trail) and state log.
using System;
using System.Collections.Generic;

namespace wDevicePortable.Driver.Event2
{
   /// <summary>
   /// Request the events between FromTime and ToTime; the answer fills Events.
   /// </summary>
   public class EventData2
   {
      public DateTime FromTime { get; set; }
      public DateTime ToTime { get; set; }
      public List<EventEntry> Events { get; set; } = new List<EventEntry>();
   }

   /// <summary>
   /// One entry of the event or state log; Id is an EventId, Timestamp is UTC.
   /// </summary>
   public class EventEntry
   {
      public DateTime Timestamp { get; set; }
      public ushort Id { get; set; }
      public string Description { get; set; }
   }

   /// <summary>
   /// What an event or state entry records.
   /// </summary>
   public enum EventId : ushort
   {
      PowerOn = 1,
      Reset = 2,
      PropertiesChanged = 3,
      WriteProtectionOn = 4,
      WriteProtectionOff = 5,
      AddressChanged = 6,
      FirmwareUpdated = 7,
      LogDeleted = 8,
      PointAcquired = 9,
      Adjusted = 10,
      FactoryAdjustRestored = 11,
      PointDeleted = 12,
      MeasurementDefinitionChanged = 13,
      ProbeOK = 21,
   }

   /// <summary>
   /// Request the state changes between FromTime and ToTime; the answer fills Entries.
   /// </summary>
   public class StateLog
   {
      public DateTime FromTime { get; set; }
      public DateTime ToTime { get; set; }
      public List<EventEntry> Entries { get; set; } = new List<EventEntry>();
   }
}
