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

   public class EventEntry
   {
      public DateTime Timestamp { get; set; }
      public ushort Id { get; set; }
      public string Description { get; set; }
   }

   public class StateLog
   {
      public DateTime FromTime { get; set; }
      public DateTime ToTime { get; set; }
   }
}
